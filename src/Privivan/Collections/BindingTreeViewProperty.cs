/*
 * Pairs a data property name with a read-only flag; both are set only at construction, since the
 * setters are private.
 */
namespace Privivan.Collections
{
  public class BindingTreeViewProperty
  {
    private const bool DefaultIsReadOnly = false;

    /// <summary>
    /// Passes false for the flag, so the property is writable unless marked read-only.
    /// </summary>
    public BindingTreeViewProperty(string strDataPropertyName)
      : this(strDataPropertyName, false)
    {}

    public BindingTreeViewProperty(string strDataPropertyName, bool bIsReadOnly)
    {
      this.DataPropertyName = strDataPropertyName;
      this.IsReadOnly = bIsReadOnly;
    }

    public string DataPropertyName
    {
      get;
      private set;
    }
    public bool IsReadOnly
    {
      get;
      private set;
    }
  }
}
