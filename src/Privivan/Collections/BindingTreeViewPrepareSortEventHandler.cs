namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public delegate void BindingTreeViewPrepareSortEventHandler(object sender, BindingTreeViewPrepareSortEventArgs e);
}
