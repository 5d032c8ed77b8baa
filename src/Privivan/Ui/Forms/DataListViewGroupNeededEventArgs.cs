/*
 * Carries a non-null data-bound item together with a ListViewGroup that handlers may assign; Group
 * stays null until set.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
  public class DataListViewGroupNeededEventArgs
    : EventArgs
  {

    private Object m_objDataBoundItem;

    private ListViewGroup m_objGroup;

    public DataListViewGroupNeededEventArgs( Object objDataBoundItem )
    {
      if( objDataBoundItem == null ) throw new ArgumentNullException( "objDataBoundItem" );

      m_objDataBoundItem = objDataBoundItem;
    }
    
    public Object DataBoundItem
    {
      get { return m_objDataBoundItem; }
    }

    public ListViewGroup Group
    {
      get { return m_objGroup; }
      set { m_objGroup = value; }
    }

    public void Validate( ListView objListView )
    {
      // Validate checks only that a ListView was passed and leaves Group unexamined.
      if( objListView == null ) throw new ArgumentNullException( "objListView" );
    }
  }
}
