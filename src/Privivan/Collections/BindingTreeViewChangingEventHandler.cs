namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public delegate void BindingTreeViewChangingEventHandler(object sender, BindingTreeViewChangingEventArgs e);
}
