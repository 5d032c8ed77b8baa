/*
 * Names the kinds of change a binding tree view reports, from expand and collapse through sorting
 * to item edits. Reset stands apart at 99.
 */
namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public enum EBindingTreeViewChangeType : byte
    {
        Expand = 1,
        Collapse = 2,
        ApplySort = 3,
        RemoveSort = 4,
        ItemAdd = 5,
        ItemDelete = 6,
        ItemChange = 7,
        ItemMove = 8,
        Reset = 99,
    }
}
