/*
 * Relays the change notices of UI objects to whoever listens. A caller reports each stage of an
 * edit through the matching Fire method: adding and added, changing and changed, removing and
 * removed, moving and moved, end edit, and command executing and executed. That method raises the
 * matching event with the service as sender and the caller's args passed on unchanged. The service
 * keeps no state besides the eleven handler lists. The callers, not this class, keep the order in
 * which the before and after notices arrive.
 */
using System;

namespace Privivan.Ui
{
    /// <summary>
    /// The change service of a <see cref="UIManager"/>: objects report their adds, removes, moves,
    /// property changes and commands through the Fire methods, and each one raises the matching
    /// event to its listeners (the manager's undo engines, property grids, views). Disposing it
    /// drops every listener.
    /// </summary>
    public class ObjectChangeService : DisposableObject, IObjectChangeService
    {
        #region Events

        /// <summary>
        /// Putting NonSerialized on the field of the event keeps the handler delegates, and the
        /// listeners they point to, out of any binary serialization of the service.
        /// </summary>
        [field: NonSerialized]
        public event UIObjectAddingEventHandler ObjectAdding;
        [field: NonSerialized]
        public event UIObjectAddedEventHandler ObjectAdded;
        [field: NonSerialized]
        public event UIObjectEndEditEventHandler ObjectEndEdit;
        [field: NonSerialized]
        public event ObjectChangingEventHandler ObjectChanging;
        [field: NonSerialized]
        public event ObjectChangedEventHandler ObjectChanged;
        [field: NonSerialized]
        public event UIObjectRemovingEventHandler ObjectRemoving;
        [field: NonSerialized]
        public event UIObjectRemovedEventHandler ObjectRemoved;
        [field: NonSerialized]
        public event UIObjectMovingEventHandler ObjectMoving;
        [field: NonSerialized]
        public event UIObjectMovedEventHandler ObjectMoved;
        [field: NonSerialized]
        public event UICommandExecutingEventHandler CommandExecuting;
        [field: NonSerialized]
        public event UICommandExecutedEventHandler CommandExecuted;

        #endregion Events
        #region Fire Methods

        /// <summary>
        /// Handlers run one after another, in the order they were added, on the caller's thread. An
        /// exception in one handler skips the handlers after it and reaches the caller.
        /// </summary>
        public void FireObjectAdding(UIObjectAddingEventArgs e)
        {
            // Copying the delegate to a local first means that a handler removed on another thread
            // between the null check and the call cannot make the call hit null. Handlers added or
            // removed while the event is being raised do not change the current raise.
            UIObjectAddingEventHandler objHandler = ObjectAdding;

            // With no handlers attached, nothing happens and e is left exactly as the caller built
            // it.
            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectAdded(UIObjectAddedEventArgs e)
        {
            UIObjectAddedEventHandler objHandler = ObjectAdded;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectEndEdit(UIObjectEndEditEventArgs e)
        {
            UIObjectEndEditEventHandler objHandler = ObjectEndEdit;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectChanging(ObjectChangingEventArgs e)
        {
            ObjectChangingEventHandler objHandler = ObjectChanging;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectChanged(ObjectChangedEventArgs e)
        {
            ObjectChangedEventHandler objHandler = ObjectChanged;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectRemoving(UIObjectRemovingEventArgs e)
        {
            UIObjectRemovingEventHandler objHandler = ObjectRemoving;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectRemoved(UIObjectRemovedEventArgs e)
        {
            UIObjectRemovedEventHandler objHandler = ObjectRemoved;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectMoving(UIObjectMovingEventArgs e)
        {
            UIObjectMovingEventHandler objHandler = ObjectMoving;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireObjectMoved(UIObjectMovedEventArgs e)
        {
            UIObjectMovedEventHandler objHandler = ObjectMoved;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireCommandExecuting(UICommandExecutingEventArgs e)
        {
            UICommandExecutingEventHandler objHandler = CommandExecuting;

            if (objHandler != null)
                objHandler(this, e);
        }

        public void FireCommandExecuted(UICommandExecutedEventArgs e)
        {
            UICommandExecutedEventHandler objHandler = CommandExecuted;

            if (objHandler != null)
                objHandler(this, e);
        }

        #endregion Fire Methods
        #region Dispose

        /// <summary>
        /// The handler lists are cleared only on an explicit Dispose, not on the finalizer path,
        /// and only on the first call because of the IsDisposed check.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    ObjectAdding = null;
                    ObjectAdded = null;
                    ObjectEndEdit = null;
                    ObjectChanging = null;
                    ObjectChanged = null;
                    ObjectRemoving = null;
                    ObjectRemoved = null;
                    ObjectMoving = null;
                    ObjectMoved = null;
                    CommandExecuting = null;
                    CommandExecuted = null;
                }
            }

            // This line runs on every call, outside the IsDisposed check, so handling repeated
            // calls is left to the base class.
            base.Dispose(bIsDisposing);
        }

        #endregion Dispose
    }
}
