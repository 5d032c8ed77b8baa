using Privivan.ComponentModel;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a component object that is parented by another Windows Forms control, and that provides
    /// clipboard data changes notifications.
    /// </summary>
    [DefaultEvent("ClipboardDataChanged")]
    public class ClipboardViewerComponent : ChildComponent<Control>
    {
        /// <summary>
        /// Default value for the <see cref="Enabled"/> property.
        /// </summary>
        public const bool DefaultEnabled = false;

        /// <summary>
        /// The enabled flag is kept apart from the attachment state: it may be true while no window
        /// is registered, because the parent is missing or has no handle yet. Attaching then
        /// happens later, in Parent_HandleCreated or OnParentComponentChanged.
        /// </summary>
        private bool m_bIsEnabled = DefaultEnabled;
        /// <summary>
        /// Holds the registered window only while attached; null means nothing is registered, and
        /// DetachInternal relies on that to run more than once without effect.
        /// </summary>
        private ClipboardViewerWindow m_objWindow = null;

        /// <summary>
        /// Occurs when windows clipboard data changes.
        /// </summary>
        [field: NonSerialized()]
        public event ClipboardDataChangedEventHandler ClipboardDataChanged = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardViewerComponent"/> class.
        /// </summary>
        public ClipboardViewerComponent()
            : base()
        {
            // Does nothing.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardViewerComponent"/> class.
        /// </summary>
        /// <param name="objContainer">An <see cref="IContainer"/> that represents the container of the component.</param>
        public ClipboardViewerComponent(IContainer objContainer)
            : base(objContainer)
        {
            // Does nothing.
        }

        /// <summary>
        /// Gets or sets a value indicating whether this component is enabled and providing notifications or not.<br/>
        /// The default value is <see langword="false"/>.
        /// </summary>
        /// <value><see langword="true"/> for enabling this component and providing notifications or <see langword="false"/> for disabling it.</value>
        public bool Enabled
        {
            // Reports the requested state, not whether notifications are actually arriving; a
            // component that is enabled but has no parent handle returns true and raises nothing.
            get
            {
                // Return window state.
                return m_bIsEnabled;
            }
            // Setting the same value does nothing, so enabling twice never registers a second
            // window. Enabling only attaches when the parent already has a handle; otherwise the
            // attach waits for HandleCreated. Disabling always detaches, even when nothing was
            // attached.
            set
            {
                // If enabling changed...
                if (value != m_bIsEnabled)
                {
                    // Set the given state.
                    m_bIsEnabled = value;

                    // If enabling...
                    if (value)
                    {
                        // Get parent control.
                        Control objParent = ParentComponent;

                        // If parent control can be retrieved and it has created the handle...
                        if ((objParent != null) && objParent.IsHandleCreated)
                        {
                            // Attach the given control.
                            AttachInternal(objParent);
                        }
                    }
                    else  // If disabling...
                    {
                        // Detach any parented control.
                        DetachInternal();
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="ChildComponent{TParentComponent}.ParentComponent"/> property changes.
        /// </summary>
        /// <param name="e">Additional event data.</param>
        protected override void OnParentComponentChanged(ParentComponentChangedEventArgs e)
        {
            // Detach from previous parent.
            DetachInternal();

            // Set the given parent control.
            base.OnParentComponentChanged(e);

            // If parent control can be retrieved, it has created the handle and the component is enabled...
            if (((e.NewParent as Control) is Control objParent) && objParent.IsHandleCreated && Enabled)
            {
                // Attach the given control.
                AttachInternal(objParent);
            }
        }

        /// <summary>
        /// Called when subscribing parent component events.
        /// </summary>
        /// <param name="objParentComponent">The component to subscribe events to.</param>
        protected override void OnSubscribeParentComponentEvents(Control objParentComponent)
        {
            // Subscribe to parent control events.
            objParentComponent.HandleCreated += new EventHandler(Parent_HandleCreated);
            // Handle destruction must detach, because the registration is tied to the handle; when
            // the control recreates its handle, HandleCreated attaches again if the component is
            // still enabled.
            objParentComponent.HandleDestroyed += new EventHandler(Parent_HandleDestroyed);

            // Continue with the base operation.
            base.OnSubscribeParentComponentEvents(objParentComponent);
        }

        /// <summary>
        /// Called when unsubscribing parent component events.
        /// </summary>
        /// <param name="objParentComponent">The component to unsubscribe events from.</param>
        protected override void OnUnsubscribeParentComponentEvents(Control objParentComponent)
        {
            // Unsubscribe to parent control events.
            objParentComponent.HandleCreated -= new EventHandler(Parent_HandleCreated);
            // The removal uses a new delegate to the same method, which matches the one added on
            // subscribe, so this pairs with the HandleCreated and HandleDestroyed subscriptions
            // and leaves no handler behind on the old parent.
            objParentComponent.HandleDestroyed -= new EventHandler(Parent_HandleDestroyed);

            // Continue with the base operation.
            base.OnUnsubscribeParentComponentEvents(objParentComponent);
        }

        /// <summary>
        /// Occurs when the parent control handle has been destroyed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Additional event data.</param>
        private void Parent_HandleDestroyed(object sender, EventArgs e)
        {
            // Detach any parented control.
            DetachInternal();
        }

        /// <summary>
        /// Occurs when the parent control handle has been created.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Additional event data.</param>
        private void Parent_HandleCreated(object sender, EventArgs e)
        {
            // If parent control can be retrieved and this component is enabled...
            if ((sender as Control) is Control objParent && Enabled)
            {
                // Attach the given control.
                AttachInternal(objParent);
            }
        }

        /// <summary>
        /// Attaches the specified control.
        /// In other words, subscribes to clipboard data changes.
        /// </summary>
        /// <param name="objParent">The parent control.</param>
        private void AttachInternal(Control objParent)
        {
            // Register window.
            m_objWindow = ClipboardViewerWindow.Register(objParent);

            // Subscribe to window events.
            m_objWindow.ClipboardDataChanged += new ClipboardDataChangedEventHandler(Window_ClipboardDataChanged);
        }

        /// <summary>
        /// Detaches any control.
        /// In other words, unsubscribes from any clipboard data changes.
        /// </summary>
        private void DetachInternal()
        {
            // If a window has been created...
            if (m_objWindow != null)
            {
                // Unsubscribe to window events.
                m_objWindow.ClipboardDataChanged -= new ClipboardDataChangedEventHandler(Window_ClipboardDataChanged);

                // If window handle has been created...
                if (m_objWindow.Handle != IntPtr.Zero)
                {
                    // Unregister window.
                    ClipboardViewerWindow.Unregister(m_objWindow.Handle);
                }
                // Otherwise, it seems the window has not even been created...
                else if (ParentComponent != null)
                {
                    // Get parent control handle.
                    IntPtr nHandle = ControlUtility.GetSafeHandle(ParentComponent);

                    // If handle has been created...
                    if (nHandle != IntPtr.Zero)
                    {
                        // Unregister window.
                        ClipboardViewerWindow.Unregister(nHandle);
                    }
                }

                // Overwrite window.
                m_objWindow = null;
            }
        }

        /// <summary>
        /// Occurs when windows clipboard data changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Additional event data.</param>
        private void Window_ClipboardDataChanged(object sender, ClipboardDataChangedEventArgs e)
        {
            // Provide notifications.
            OnClipboardDataChanged(e);
        }

        /// <summary>
        /// Occurs when windows clipboard data changes.
        /// </summary>
        /// <param name="e">Additional event data.</param>
        protected virtual void OnClipboardDataChanged(ClipboardDataChangedEventArgs e)
        {
            // Provide notifications.
            ClipboardDataChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ClipboardViewerComponent"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="bIsDisposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // If not yet disposed...
            if (!IsDisposed)
            {
                // If disposing...
                if (bIsDisposing)
                {
                    // Detach any parented control.
                    DetachInternal();

                    // Delete all subscriptions to notifications.
                    ClipboardDataChanged = default;
                }
            }

            // Continue with the base operation.
            base.Dispose(bIsDisposing);
        }
    }
}
