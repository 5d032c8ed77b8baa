namespace Privivan.Ui
{
    /// <summary>
    /// Describes the parts of UI objects that the views and the undo engine edit.
    /// </summary>
    public static class UIObjectTypeDescriptor
    {
        /// <summary>
        /// Gets the descriptor through which the child list is edited as a user edit.
        /// </summary>
        public static UIObjectListDescriptor GetListDescriptor(IUIObjectChildCollection objList)
        {
            return new UIObjectListDescriptor(objList);
        }
    }
}
