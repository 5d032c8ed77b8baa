/*
 * Extension helpers for WinForms controls: focus and design-mode checks that walk the
 * ActiveControl or Parent chain, debug-only checks that drop out of callers built without DEBUG,
 * and marshaling helpers that send a delegate through ISynchronizeInvoke. Any marshaling call can
 * be redirected to an IInvokeManagerProvider's InvokeManager when the options ask for it. Both
 * Invoke overloads share one exception policy: two exception types are swallowed and the rest are
 * rethrown. Enable, Disable and the Children variants return a ControlEnabledState that changes
 * Enabled at once. Callers must dispose that object to get the previous value back, which happens
 * unless other code changed Enabled meanwhile.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    public static class ControlUtility
    {
        /// <summary>
        /// Follows the focus chain downward from the form: the form, its ActiveControl, then that
        /// control's ActiveControl if it is itself a ContainerControl, and so on. The control
        /// counts as active if it appears anywhere on that chain. For Form, then UserControl, then
        /// TextBox, both the UserControl and the TextBox return true. The walk stops at the first
        /// link that is not a container, and a control with no form returns false.
        /// </summary>
        public static Boolean IsActiveControl(this Control objControl)
        {
            Control objForm = objControl.FindForm();
            while (objForm != null)
            {
                if (objForm == objControl)
                    return true;
                if (objForm is ContainerControl objContainerControl)
                    objForm = objContainerControl.ActiveControl;
                else
                    break;
            }
            return false;
        }

        /// <summary>
        /// Checks the control itself and then each ancestor. A control counts as in design mode if
        /// any control on that path has a design-mode Site, even when its own Site is null.
        /// </summary>
        public static Boolean IsParentDesignMode(this Control objControl)
        {
            while (objControl != null)
            {
                if (IsDesignMode(objControl))
                    return true;
                objControl = objControl.Parent;
            }
            return false;
        }

        /// <summary>
        /// A control without a Site is reported as not in design mode.
        /// </summary>
        public static Boolean IsDesignMode(Control objControl)
        {
            var objSite = objControl.Site;
            return objSite != null && objSite.DesignMode;
        }

        // WinFormsController: <Debug>
        public static Int32 GetThreadId(this Control objControl)
        {
            Int32 intProcessId;
            // GetWindowThreadProcessId returns the ID of the thread that created the window and
            // fills in the process ID, which is discarded here. Reading the handle creates it if
            // the control has none yet.
            return NativeMethods.GetWindowThreadProcessId(objControl.GetSafeHandle(), out intProcessId);
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from callers compiled without the
        /// DEBUG symbol, so none of its work, handle lookups included, runs in those builds; the
        /// same holds for the other methods marked this way below.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ValidateThread(this Control objControl)
        {
            // Only a control that already has a handle is examined, because GetThreadId reads
            // Handle and would otherwise create one.
            if (objControl.IsHandleCreated)
            {
                Int32 intControlThreadId = objControl.GetThreadId();
                Int32 intCurrentThreadId = NativeMethods.GetCurrentThreadId();
                // Walks from the control up through every parent and queries the thread of each
                // one that has a handle.
                for (Control objParentControl = objControl; objParentControl != null; objParentControl = objParentControl.Parent)
                {
                    if (objParentControl.IsHandleCreated)
                        objParentControl.GetThreadId();
                }
            }
        }

        [Conditional("DEBUG")]
        public static void ValidateThreads(params Control[] arrControls)
        {
            // Index 0 is read before the loop, so an empty array throws IndexOutOfRangeException
            // in DEBUG callers. Unlike ValidateThread, no IsHandleCreated check is made, so
            // reading each Handle may create it.
            Int32 intThreadId = arrControls[0].GetThreadId();
            for (Int32 intIndex = 0; intIndex < arrControls.Length; intIndex++)
                arrControls[intIndex].GetThreadId();
        }

        [Conditional("DEBUG")]
        public static void ValidateNotDisposed(this Control objControl)
        {
            // The control is named by Name, falling back to its type name when Name is null.
            if (objControl.IsDisposed)
                throw new ObjectDisposedException(objControl.Name ?? objControl.GetType().Name, "The control is disposed!");
        }

        [Conditional("DEBUG")]
        public static void ValidateNoListeners(this Control objControl, MulticastDelegate objDelegate)
        {
            // Returns at once for a control that is in design mode or sits under a design-mode
            // ancestor.
            if (IsParentDesignMode(objControl))
                return;
        }

        [Conditional("DEBUG")]
        public static void ValidateEventListeners(this Control objControl, MulticastDelegate objDelegate)
        {
            // Same design-mode early return as ValidateNoListeners.
            if (IsParentDesignMode(objControl))
                return;
        }
        // WinFormsController: </Debug>

        // WinFormsController: <IsRequired>
        public static void InvokeIfRequired(this ISynchronizeInvoke objInvokeTarget, MethodInvoker objMethod, EInvokeOptions intOptions = EInvokeOptions.Default)
        {
            EnsureControlCreatedInternal(objInvokeTarget);
            // InvokeRequired is asked of the target as passed in. Any InvokeManager redirection
            // requested by intOptions is applied only inside Invoke, after this choice is made.
            if (objInvokeTarget.InvokeRequired)
            {
                Invoke(objInvokeTarget, objMethod, intOptions);
                return;
            }
            // On the owning thread the delegate runs inline and synchronously, and intOptions
            // plays no part.
            objMethod.Invoke();
        }

        private static void EnsureControlCreatedInternal(ISynchronizeInvoke objInvokeTarget)
        {
            // Only Control targets are inspected; any other ISynchronizeInvoke passes straight
            // through.
            if (objInvokeTarget is Control objControl)
            {
                DisposeUtility.IsDisposingOrDisposed(objControl);
                return;
            }
        }

        private static ISynchronizeInvoke GetInvokeTargetInternal(ISynchronizeInvoke objInvokeTarget, EInvokeOptions intOptions)
        {
            // Redirection needs both conditions: the target implements IInvokeManagerProvider, and
            // intOptions contains the InvokeManager bit. The masked compare also accepts combined
            // flags such as InvokeManager | Asynchronous. Otherwise the original target is
            // returned.
            if (objInvokeTarget is IInvokeManagerProvider objInvokeManagerProvider)
            {
                if ((intOptions & EInvokeOptions.InvokeManager) == EInvokeOptions.InvokeManager)
                    objInvokeTarget = objInvokeManagerProvider.InvokeManager;
            }
            return objInvokeTarget;
        }

        public static void Invoke(this ISynchronizeInvoke objInvokeTarget, MethodInvoker objMethod, EInvokeOptions intOptions = EInvokeOptions.Default)
        {
            EnsureControlCreatedInternal(objInvokeTarget);
            objInvokeTarget = GetInvokeTargetInternal(objInvokeTarget, intOptions);
            // Exceptions from the call are sorted by type. ObjectDisposedException and any
            // unlisted exception, including one thrown by objMethod itself, are rethrown through
            // ExceptionUtility.PreserveStackTrace. InvalidAsynchronousStateException and
            // InvokeManagerCancelledException are swallowed, so the caller sees a normal return
            // even though the delegate may not have run.
            try
            {
                objInvokeTarget.Invoke(objMethod, null);
            }
            catch (ObjectDisposedException objException)
            {
                throw ExceptionUtility.PreserveStackTrace(objException);
            }
            catch (InvalidAsynchronousStateException)
            {
            }
            catch (InvokeManagerCancelledException)
            {
            }
            catch (Exception objException)
            {
                throw ExceptionUtility.PreserveStackTrace(objException);
            }
        }

        public static void Invoke(ISynchronizeInvoke objInvokeTarget, EInvokeOptions intOptions, Delegate objMethod, params Object[] arrArguments)
        {
            // Not an extension method: the options come before the delegate so that arrArguments
            // can be a params list, handed unchanged to the target. Exception handling matches the
            // MethodInvoker overload.
            EnsureControlCreatedInternal(objInvokeTarget);
            objInvokeTarget = GetInvokeTargetInternal(objInvokeTarget, intOptions);
            try
            {
                objInvokeTarget.Invoke(objMethod, arrArguments);
            }
            catch (ObjectDisposedException objException)
            {
                throw ExceptionUtility.PreserveStackTrace(objException);
            }
            catch (InvalidAsynchronousStateException)
            {
            }
            catch (InvokeManagerCancelledException)
            {
            }
            catch (Exception objException)
            {
                throw ExceptionUtility.PreserveStackTrace(objException);
            }
        }

        public static IAsyncResult BeginInvoke(this ISynchronizeInvoke objInvokeTarget, MethodInvoker objMethod, EInvokeOptions intOptions = EInvokeOptions.Default)
        {
            EnsureControlCreatedInternal(objInvokeTarget);
            objInvokeTarget = GetInvokeTargetInternal(objInvokeTarget, intOptions);
            // There is no exception handling here, so failures from BeginInvoke reach the caller.
            // The IAsyncResult comes from the possibly redirected target, which may be the
            // InvokeManager rather than the object passed in.
            return objInvokeTarget.BeginInvoke(objMethod, null);
        }

        public static IAsyncResult BeginInvoke(this ISynchronizeInvoke objInvokeTarget, EInvokeOptions intOptions, Delegate objMethod, params Object[] arrArguments)
        {
            EnsureControlCreatedInternal(objInvokeTarget);
            objInvokeTarget = GetInvokeTargetInternal(objInvokeTarget, intOptions);
            // Same as the MethodInvoker overload, but arrArguments are forwarded to the delegate.
            return objInvokeTarget.BeginInvoke(objMethod, arrArguments);
        }

        public static IAsyncResult BeginInvokeIfRequired(this ISynchronizeInvoke objInvokeTarget, MethodInvoker objMethod, EInvokeOptions intOptions = EInvokeOptions.Default)
        {
            EnsureControlCreatedInternal(objInvokeTarget);
            objInvokeTarget = GetInvokeTargetInternal(objInvokeTarget, intOptions);
            // Unlike InvokeIfRequired, the thread test is made against the redirected target.
            if (objInvokeTarget.InvokeRequired)
                return objInvokeTarget.BeginInvoke(objMethod, null);
            // When no marshaling is needed, the delegate runs inline and null is returned, so
            // callers must check for null before waiting on or ending the result.
            objMethod.Invoke();
            return null;
        }

        public static IntPtr GetSafeHandle(this IWin32Window objWindow)
        {
            // For a Control, reading Handle creates the window handle if it does not exist yet, so
            // this call can force handle creation.
            return objWindow.Handle;
        }

        public static IntPtr GetSafeHandle(this Control objControl)
        {
            // The cast selects the IWin32Window overload; calling GetSafeHandle on the Control
            // directly would bind back to this overload and recurse.
            return ((IWin32Window)objControl).GetSafeHandle();
        }

        [Conditional("DEBUG")]
        public static void ValidateCreated(this Control objControl)
        {
            // In DEBUG callers this throws when no handle exists yet, naming the control by Name
            // or, when Name is null, by its type.
            if (!objControl.IsHandleCreated)
                throw new ApplicationException("The handle has not been created for the control '" + (objControl.Name ?? objControl.GetType().Name) + "'!");
        }

        public static void EnsureCreated(this Control objControl, Boolean bPropagateToParent = false)
        {
            if (!objControl.IsHandleCreated)
            {
                // CreateControl alone may skip handle creation, for instance for a control that is
                // not visible, so Handle is read afterwards to force it. The ToString result is
                // discarded.
                try { objControl.CreateControl(); objControl.Handle.ToString(); }
                catch (Exception objException) { throw ExceptionUtility.PreserveStackTrace(objException); }
                // Parents are visited only when this control lacked a handle. If it already had
                // one, the method returns without looking upward.
                if (bPropagateToParent)
                {
                    Control objParent = objControl.Parent;
                    if (objParent != null)
                        objParent.EnsureCreated(bPropagateToParent);
                }
            }
        }
        // WinFormsController: </IsRequired>

        // WinFormsController: <Enable>
        public static IDisposableObject Enable(Control objControl)
        {
            // Returns a scope that sets the control's own Enabled to true; disposing it puts the
            // previous value back.
            return Enable(objControl, true);
        }

        public static IDisposableObject Disable(Control objControl)
        {
            // The same scope with false, for example wrapped around a long operation in a using
            // block.
            return Enable(objControl, false);
        }

        public static IDisposableObject Enable(Control objControl, Boolean bIsEnabled)
        {
            // The third argument, true, makes the state object act on this control itself rather
            // than on its children.
            return new ControlEnabledState(objControl, bIsEnabled, true);
        }

        public static IDisposableObject EnableChildren(Control objControl)
        {
            return EnableChildren(objControl, true);
        }

        public static IDisposableObject DisableChildren(Control objControl)
        {
            return EnableChildren(objControl, false);
        }

        public static IDisposableObject EnableChildren(Control objControl, Boolean bIsEnabled)
        {
            // false makes the state object leave objControl alone and create one applied state for
            // each direct child. Grandchildren get no state of their own.
            return new ControlEnabledState(objControl, bIsEnabled, false);
        }

        /// <summary>
        /// Holds one control's Enabled change for the life of the object. In child mode it holds
        /// only a list of per-child states, each in applied mode.
        /// </summary>
        private class ControlEnabledState : DisposableObject
        {
            private Control m_objControl;
            private Boolean m_bNewEnabledState;
            private Boolean m_bOldEnabledState;
            /// <summary>
            /// Set by the EnabledChanged handler when anything changes Enabled after the
            /// constructor subscribed; once true, Dispose does not restore.
            /// </summary>
            private Boolean m_bEnabledStateChanged;
            private Boolean m_bApplyToControl;
            /// <summary>
            /// Created on first use through Children, so it stays null in applied mode.
            /// </summary>
            private Collections.ListBaseImpl<ControlEnabledState> m_objChildren;

            /// <summary>
            /// The two-argument form builds a child-mode state.
            /// </summary>
            public ControlEnabledState(Control objControl, Boolean bNewEnabledState)
                : this(objControl, bNewEnabledState, false)
            {
            }

            public ControlEnabledState(Control objControl, Boolean bNewEnabledState, Boolean bApplyToControl)
            {
                m_objControl = objControl;
                m_bNewEnabledState = bNewEnabledState;
                // Captured before any change so that Dispose knows what to return to. Enabled
                // reads the effective state, which is false whenever a parent is disabled.
                m_bOldEnabledState = objControl.Enabled;
                m_bApplyToControl = bApplyToControl;
                if (ApplyToControl)
                {
                    // Enabled is written only when it differs, inside a layout suspension that is
                    // resumed without forcing a layout pass.
                    if (Control.Enabled != NewEnabledState)
                    {
                        Control.SuspendLayout();
                        try
                        {
                            Control.Enabled = NewEnabledState;
                        }
                        finally
                        {
                            Control.ResumeLayout(false);
                        }
                    }
                    // Subscribing after the write keeps this object's own change from setting
                    // m_bEnabledStateChanged. Subscribing earlier would make every Dispose skip
                    // the restore.
                    Control.EnabledChanged += Control_EnabledChanged;
                }
                else
                {
                    Control.SuspendLayout();
                    try
                    {
                        // Covers only the entries in Controls at this moment; controls added later
                        // get no state, and the parent's own Enabled is never touched.
                        for (Int32 intIndex = 0; intIndex < Control.Controls.Count; intIndex++)
                        {
                            var objChildControl = Control.Controls[intIndex];
                            Children.Add(new ControlEnabledState(objChildControl, NewEnabledState, true));
                        }
                    }
                    finally
                    {
                        Control.ResumeLayout(false);
                    }
                }
            }

            private void Control_EnabledChanged(Object sender, EventArgs e)
            {
                // Any change counts, even one back to the original value.
                m_bEnabledStateChanged = true;
            }

            private Collections.ListBaseImpl<ControlEnabledState> Children
            {
                get
                {
                    if (m_objChildren == null)
                        m_objChildren = new Collections.ListBaseImpl<ControlEnabledState>(true);
                    return m_objChildren;
                }
            }

            private Boolean ApplyToControl
            {
                get { return m_bApplyToControl; }
            }

            public Boolean OldEnabledState
            {
                get { return m_bOldEnabledState; }
            }

            public Boolean NewEnabledState
            {
                get { return m_bNewEnabledState; }
            }

            public Control Control
            {
                get { return m_objControl; }
            }

            protected override void Dispose(Boolean bIsDisposing)
            {
                // Work happens once: after the first pass m_objControl is null, and when
                // bIsDisposing is false no control is touched.
                if (!IsDisposed)
                {
                    if (bIsDisposing && m_objControl != null)
                    {
                        // Removing the handler has no effect in child mode, where it was never
                        // added.
                        m_objControl.EnabledChanged -= Control_EnabledChanged;
                        // Restores only in applied mode, only if no other code changed Enabled
                        // during the scope, and only if the value now differs. Example: a button
                        // enabled at true is disabled by the scope; on Dispose Enabled is false
                        // and old is true, so it is set back to true. If other code toggled it
                        // meanwhile, it stays as that code left it.
                        if (m_bApplyToControl && !m_bEnabledStateChanged && m_objControl.Enabled != m_bOldEnabledState)
                        {
                            m_objControl.SuspendLayout();
                            try
                            {
                                m_objControl.Enabled = m_bOldEnabledState;
                            }
                            finally
                            {
                                m_objControl.ResumeLayout(false);
                            }
                        }
                        // do childs
                        if (m_objChildren != null)
                        {
                            // Disposing the child list inside one layout suspension on the parent
                            // groups all the children's restores under a single suspend and
                            // resume.
                            m_objControl.SuspendLayout();
                            try
                            {
                                m_objChildren.Dispose();
                            }
                            finally
                            {
                                m_objControl.ResumeLayout(false);
                            }
                            m_objChildren = null;
                        }
                        // Dropping the reference makes any later pass skip all control work.
                        m_objControl = null;
                    }
                }

                // call base
                base.Dispose(bIsDisposing);
            }
        }
        // WinFormsController: </Enable>
    }
}
