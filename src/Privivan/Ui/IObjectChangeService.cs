using System;

namespace Privivan.Ui
{
    #region Public Interfaces

    /// <summary>
    /// Defines a service that will fire events before and after the add/remove/change actions take place on a collection.
    /// </summary>
    public interface IObjectChangeService : IUIService, IDisposable
    {
        /// <summary>
        /// Occurs when the element is added to the underlying collection, but before the UI is fully updated.
        /// </summary>
        event UIObjectAddingEventHandler ObjectAdding;

        /// <summary>
        /// Occurs after an element has been added to the underlying collection and the UI has been updated.
        /// </summary>
        event UIObjectAddedEventHandler ObjectAdded;

        /// <summary>
        /// Occurs when the end of an edit session.
        /// </summary>
        event UIObjectEndEditEventHandler ObjectEndEdit;

        /// <summary>
        /// Occurs before an element is going to change.
        /// </summary>
        event ObjectChangingEventHandler ObjectChanging;

        /// <summary>
        /// Occurs after an element has changed.
        /// </summary>
        event ObjectChangedEventHandler ObjectChanged;

        /// <summary>
        /// Occurs before an element is removed from the underlying collection, but before the UI is fully updated.
        /// </summary>
        event UIObjectRemovingEventHandler ObjectRemoving;

        /// <summary>
        /// Occurs after an element has been removed from the underlying collection and the UI has been updated.
        /// </summary>
        event UIObjectRemovedEventHandler ObjectRemoved;

        /// <summary>
        /// Occurs before an element is moving.
        /// </summary>
        event UIObjectMovingEventHandler ObjectMoving;

        /// <summary>
        /// Occurs after an element has moved.
        /// </summary>
        event UIObjectMovedEventHandler ObjectMoved;

        /// <summary>
        /// Occurs when a element operation is going to be executed.
        /// </summary>
        event UICommandExecutingEventHandler CommandExecuting;

        /// <summary>
        /// Occurs when a element operation is went to be executed.
        /// </summary>
        event UICommandExecutedEventHandler CommandExecuted;

        /// <summary>
        /// Notifies the UI that an element is going to be changed.
        /// </summary>
        void FireObjectChanging(ObjectChangingEventArgs e);

        /// <summary>
        /// Notifies the UI that an element has been changed.
        /// </summary>
        void FireObjectChanged(ObjectChangedEventArgs e);

        /// <summary>
        /// Notifies the UI that an element is going to be added to a collection.
        /// </summary>
        void FireObjectAdding(UIObjectAddingEventArgs e);

        /// <summary>
        /// Notifies the UI that an element has been added to a collection.
        /// </summary>
        void FireObjectAdded(UIObjectAddedEventArgs e);

        /// <summary>
        /// Notifies the UI that the end of an edit session.
        /// </summary>
        void FireObjectEndEdit(UIObjectEndEditEventArgs e);

        /// <summary>
        /// Notifies the UI that an element is going to be removed from a collection.
        /// </summary>
        void FireObjectRemoving(UIObjectRemovingEventArgs e);

        /// <summary>
        /// Notifies the UI that an element has been removed from a collection.
        /// </summary>
        void FireObjectRemoved(UIObjectRemovedEventArgs e);

        /// <summary>
        /// Notifies the UI that an element is going to be moved in a collection.
        /// </summary>
        void FireObjectMoving(UIObjectMovingEventArgs e);

        /// <summary>
        /// Notifies the UI that an element has been moved in a collection.
        /// </summary>
        void FireObjectMoved(UIObjectMovedEventArgs e);

        /// <summary>
        /// Notifies the UI that an element operation is going to execute.
        /// </summary>
        void FireCommandExecuting(UICommandExecutingEventArgs e);

        /// <summary>
        /// Notifies the UI that an element operation has executed.
        /// </summary>
        void FireCommandExecuted(UICommandExecutedEventArgs e);
    }

    #endregion
}
