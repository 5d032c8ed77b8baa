namespace Privivan.Collections
{
    /// <summary>
    /// A bound list that tells, item by item, whether an item may be removed.
    /// </summary>
    public interface IBindingListEx
    {
        bool CanRemove(int intIndex);
    }
}
