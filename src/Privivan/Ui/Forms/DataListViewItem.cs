using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
  /// <summary>
  /// Klasse, die die Anzeige von Datenlisten im DataListView ermöglicht
  /// </summary>
  public class DataListViewItem
    : ListViewItem
  {

    private Object m_objDataBoundItem;

    /// <summary>
    /// The bound item must not be null. It cannot be replaced for the lifetime of the list item.
    /// </summary>
    public DataListViewItem( Object objDataBoundItem )
    {
      if( objDataBoundItem == null ) throw new ArgumentNullException( "objDataBoundItem" );

      m_objDataBoundItem = objDataBoundItem;
    }

    public Object DataBoundItem
    {
      get { return m_objDataBoundItem; }
    }

  }
}
