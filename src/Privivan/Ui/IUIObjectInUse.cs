using System;

namespace Privivan.Ui
{
    /// <summary>
    /// Объект пользовательского интерфейса, который может нахаодится на форме.
    /// </summary>
    public interface IUIObjectInUse : IUIObject
    {
        #region Properties

        /// <summary>
        /// Reports whether any owner is recorded, whereas IsInUseBy asks about one owner.
        /// </summary>
        bool IsInUseByAny { get; }

        #endregion

        /// <summary>
        /// Owners are typed as UIObject, not IUIObject. One owner can be recorded several times,
        /// for instance through different properties, and AddInUseBy and RemoveInUseBy return that
        /// per-owner count.
        /// </summary>
        bool IsInUseBy(UIObject objOwner);

        /// <summary>
        /// Adds information about object that uses the current object
        /// </summary>
        /// <param name="objOwner">User object</param>
        /// <param name="intState">Action with object that owner does</param>
        /// <param name="strOwnerPropertyName">The name of property that uses the current object</param>
        /// <returns>The number of the times that the current object refers with the user object</returns>
        int AddInUseBy(UIObject objOwner, EUIObjectInUseAddState intState, string strOwnerPropertyName = null);

        /// <summary>
        /// Removes the user object from the list of objects that use the current object
        /// </summary>
        /// <param name="objOwner">User object</param>
        /// <param name="intState">Removing action with object that owner does</param>
        /// <returns>The number of the times that the current object refers with the user object</returns>
        int RemoveInUseBy(UIObject objOwner, EUIObjectInUseRemoveState intState);

        /// <summary>
        /// Clears the list of the objects that use the current object
        /// </summary>
        void ClearInUseBy();

        /// <summary>
        /// Gets information about the objects that use the current object
        /// </summary>
        /// <returns>An array of <see cref="UIObjectInUseDescriptor"/></returns>
        UIObjectInUseDescriptor[] GetInUseBy();
    }
}
