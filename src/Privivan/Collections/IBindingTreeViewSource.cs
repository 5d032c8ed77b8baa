namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public interface IBindingTreeViewSource
    {
        //--------------------------------------------------------------------------------
        IBindingTreeView GetTreeView();
    }
}
