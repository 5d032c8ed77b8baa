namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public delegate void BindingTreeViewChangedEventHandler(object sender, BindingTreeViewChangedEventArgs e);
}
