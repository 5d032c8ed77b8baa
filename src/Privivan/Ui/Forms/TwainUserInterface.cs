using System;
using System.Windows.Forms;
using Privivan.Ui.Forms.Twain.Api;
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents the user interface portion of a TWAIN transaction.
    /// </summary>
    public class TwainUserInterface : global::Privivan.DisposableObject
    {
        #region Private Fields
        // Fields
        private TW_USERINTERFACE m_objUserInterface;
        /// <summary>
        /// Set once in the constructor and cleared only by Dispose; Close and Cancel check it for
        /// null because they may run after disposal.
        /// </summary>
        private TwainDataSource m_objDataSource;
        #endregion Private Fields

        #region Internal Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TwainUserInterface" />
        /// class.
        /// </summary>
        /// <param name="objDataSource">
        /// The <see cref="TwainDataSource" /> this
        /// <see cref="TwainUserInterface" /> instance belongs to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="objDataSource" /> is a <see langword="null" />
        /// .</exception>
        internal TwainUserInterface(TwainDataSource objDataSource)
        {
            // Validate Parameters
            if (objDataSource == null)
            {
                throw new ArgumentNullException("objDataSource");
            }

            // Init
            m_objDataSource = objDataSource;
        }
        #endregion Internal Constructors

        #region Private Methods
        /// <summary>
        /// Pumps all Windows messages until TWAIN processing is done.
        /// </summary>
        /// <param name="objParentWindow">
        /// The <see cref="IWin32Window" /> interface of the
        /// <see cref="Control" /> to manage windows messages for.
        /// </param>
        private void DoMessagePump(IWin32Window objParentWindow)
        {
            // Parse Windows messages
            while (true)
            {
                // Get next message
                User32.MSG objMessage = new User32.MSG();

                // GetMessage returns false when it takes a WM_QUIT message; that case is skipped,
                // so a quit message does not end the pump and only ProcessTwainEvent returning
                // Finished does.
                if (!User32.GetMessage(ref objMessage, IntPtr.Zero, 0, 0))
                {
                    continue;
                }

                // Let TWAIN process the message
                switch (ProcessTwainEvent(ref objMessage, objParentWindow))
                {
                    // Messages that do not belong to the data source still have to be translated
                    // and dispatched, or the rest of the application would stop responding while
                    // the pump runs.
                    case ProcessTwainEventType.DoDefault:
                    {
                        // Pass message to the default window procedure
                        User32.TranslateMessage(ref objMessage);
                        User32.DispatchMessage(ref objMessage);
                        break;
                    }

                    // Finished is the only way out of the loop; every TWAIN event other than Null
                    // and device events ends the pump.
                    case ProcessTwainEventType.Finished:
                    {
                        return;
                    }

                    case ProcessTwainEventType.Ignore:
                    {
                        // Message has been successfully processed by TWAIN, ignore it
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the specified Windows message is from TWAIN or not.
        /// </summary>
        /// <param name="objMessage">
        /// The Windows message to check.
        /// </param>
        /// <param name="objParentWindow">
        /// The <see cref="IWin32Window" /> interface of the
        /// <see cref="Control" /> to recieve the TWAIN events.
        /// </param>
        /// <seealso cref="ProcessTwainEventType" />
        private ProcessTwainEventType ProcessTwainEvent(
            ref User32.MSG objMessage, IWin32Window objParentWindow)
        {
            // Validate Parameters
            if (objParentWindow == null)
            {
                throw new ArgumentNullException("objParentWindow");
            }

            // Every queued message goes to the data source first, because the source reports its
            // events through the owner's message queue.
            TW_EVENT objEvent = new TW_EVENT(objMessage);
            TW_ReturnCode intReturnCode = m_objDataSource.Execute(TW_DataGroup.Control,
                TW_DataArgumentType.Event, TW_Message.ProcessEvent, objEvent);

            switch (intReturnCode)
            {
                case TW_ReturnCode.DSEvent:
                {
                    switch (objEvent.Message)
                    {
                        case TW_Message.Null:
                        {
                            // Ignore
                            return ProcessTwainEventType.Ignore;
                        }

                        // The handler for the transfer-ready event must leave the state at
                        // TransferReady. Anything else throws before the source is closed, so the
                        // pump ends with an exception.
                        case TW_Message.XferReady:
                        {
                            // Update state
                            m_objDataSource.DataSourceManager.State = TW_State.TransferReady;
                            m_objDataSource.DataSourceManager.RaiseOnTransferReady(
                                new TwainDataSourceTransferEventArgs(m_objDataSource.Transfer));

                            // Verify state
                            if (m_objDataSource.DataSourceManager.State != TW_State.TransferReady)
                            {
                                throw new TwainException
                                (
                                    "Invalid state!" +
                                    "\nExpected: '" + TW_State.TransferReady.ToString() + "'" +
                                    "\nActual: '" + m_objDataSource.DataSourceManager.State.ToString() + "'!"
                                );
                            }

                            // The state goes back to SourceEnabled before Close, so that the Close
                            // step can find the source still enabled.
                            m_objDataSource.DataSourceManager.State = TW_State.SourceEnabled;
                            m_objDataSource.Close();
                            return ProcessTwainEventType.Finished;
                        }

                        case TW_Message.CloseDSRequest:
                        {
                            // Data source wants to close down
                            m_objDataSource.DataSourceManager.RaiseOnCloseRequest(
                                new TwainDataSourceEventArgs(m_objDataSource));

                            m_objDataSource.Close();
                            return ProcessTwainEventType.Finished;
                        }

                        case TW_Message.CloseDSOK:
                        {
                            // Data source is safe to close
                            m_objDataSource.DataSourceManager.RaiseOnCloseOk(
                                new TwainDataSourceEventArgs(m_objDataSource));

                            m_objDataSource.Close();
                            return ProcessTwainEventType.Finished;
                        }

                        // The device event is passed on and the pump keeps running, because the
                        // source is still enabled.
                        case TW_Message.DeviceEvent:
                        {
                            // Don't know what these events are
                            m_objDataSource.DataSourceManager.RaiseOnDeviceEvent(
                                new TwainDataSourceEventArgs(m_objDataSource));

                            return ProcessTwainEventType.Ignore;
                        }

                        default:
                        {
                            // Any event code outside the cases handled above is treated as an
                            // error and not ignored.
                            throw new TwainException("Unknown event!");
                        }
                    }
                }

                // NotDSEvent is the normal answer for ordinary window messages, so it is the
                // common path through this method.
                case TW_ReturnCode.NotDSEvent:
                {
                    // This windows message is NOT associated with TWAIN
                    return ProcessTwainEventType.DoDefault;
                }

                // A return code other than DSEvent or NotDSEvent, including a failure, stops the
                // pump with an exception.
                default:
                {
                    throw new TwainException("Unknown message!");
                }
            }
        }
        #endregion Private Methods

        #region Internal Methods
        /// <summary>
        /// Disables the data source from sending any user interface events.
        /// </summary>
        /// <param name="objUserInterface">
        /// The <see cref="TW_USERINTERFACE" /> associated with the
        /// <see cref="TwainDataSource" />.
        /// </param>
        internal void DisableDataSource(TW_USERINTERFACE objUserInterface)
        {
            // Validate Parameters
            if (objUserInterface == null)
            {
                throw new ArgumentNullException("objUserInterface");
            }

            // Verify state
            if (m_objDataSource.DataSourceManager.State != TW_State.SourceEnabled)
            {
                throw new TwainException
                (
                    "Invalid state!" +
                    "\nExpected: '" + TW_State.SourceEnabled.ToString() + "'" +
                    "\nActual: '" + m_objDataSource.DataSourceManager.State.ToString() + "'!"
                );
            }

            // Execute
            TW_ReturnCode intReturnCode = m_objDataSource.Execute(TW_DataGroup.Control,
                TW_DataArgumentType.UserInterface, TW_Message.DisableDS, objUserInterface);

            // Only Success moves the state back to SourceOpen. On failure the state stays
            // SourceEnabled and the condition code is put into the exception.
            if (intReturnCode != TW_ReturnCode.Success)
            {
                // Failure
                TW_ConditionCode intConditionCode = m_objDataSource.GetConditionCode();
                throw new TwainException("Failed to disable datasource!",
                    intReturnCode, intConditionCode);
            }

            // Update state
            m_objDataSource.DataSourceManager.State = TW_State.SourceOpen;
        }
        #endregion Internal Methods

        #region Protected Methods
        /// <exclude />
        protected override void Dispose(bool bIsDisposing)
        {
            // Dispose may be called more than once; the IsDisposed guard keeps Close from running
            // a second time.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Close needs m_objDataSource, so it must run before the field is cleared.
                    Close();
                    m_objDataSource = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Acquires with user intervention.
        /// </summary>
        public void ShowDialog()
        {
            Acquire(true);
        }

        /// <summary>
        /// Acquires without user intervention.
        /// </summary>
        public void Acquire()
        {
            Acquire(false);
        }

        /// <summary>
        /// Runs the whole session in a modal way: the owner window is disabled, the source is
        /// enabled, and messages are pumped on this thread until the source finishes.
        /// </summary>
        private void Acquire(bool bShowUi)
        {
            // This doesn't work for devices that do not
            // support user interface editing
            if (!bShowUi && m_objDataSource.SupportsIsUiControllable && !m_objDataSource.IsUiControllable)
            {
                // This should not happen because the current user interface
                // of the data source is not controllable - use show ui = true instead
                bShowUi = true;
            }

            // Get parent window
            IWin32Window objParentWindow = m_objDataSource.DataSourceManager.ParentWindow;

            // Create user interface block
            IntPtr hwndOwner = ControlUtility.GetSafeHandle(objParentWindow);
            // The block is kept in a field so that Close and Cancel can disable the source later
            // with the same block.
            m_objUserInterface = new TW_USERINTERFACE(bShowUi, true, hwndOwner);

            // Disable parent
            if (User32.IsWindowEnabled(hwndOwner))
            {
                // The owner is disabled so the user cannot work with it while the source has
                // control, much as a modal dialog behaves.
                User32.EnableWindow(hwndOwner, false);
            }
            else
            {
                // Flag the fact that we should NOT reenable the parent window because it was originally disabled
                hwndOwner = IntPtr.Zero;
            }
            // The finally block restores the owner window even when enabling the source, the modal
            // check or the pump throws.
            try
            {
                // A false result means the user cancelled while the source was being enabled; in
                // that case no message pump is started.
                if (EnableDataSource(m_objUserInterface))
                {
                    if (bShowUi)
                    {
                        // This doesn't work for devices that do not
                        // support user interface editing
                        if (!m_objUserInterface.ModalUi)
                        {
                            // The check comes after EnableDS because the source can report whether
                            // it honoured the modal request only after that call.
                            throw new TwainException("Modal UI not supported!");
                        }
                    }

                    // Pump messages
                    DoMessagePump(objParentWindow);
                }
            }
            finally
            {
                // Re-enable parent
                if (hwndOwner != IntPtr.Zero)
                {
                    User32.EnableWindow(hwndOwner, true);
                }
            }
        }

        /// <summary>
        /// Cancels the transfers.
        /// </summary>
        public void Cancel()
        {
            // Close runs first so the source is disabled, if it is enabled, before it is closed.
            Close();

            if (m_objDataSource != null)
            {
                m_objDataSource.Close();
            }
        }

        /// <summary>
        /// Closes the user interface.
        /// </summary>
        public void Close()
        {
            // Disable user intreface
            if (m_objUserInterface != null)
            {
                // Disabling is only valid in the SourceEnabled state. In any other state,
                // DisableDataSource would throw instead of just releasing the block.
                if (m_objDataSource.DataSourceManager.State == TW_State.SourceEnabled)
                {
                    DisableDataSource(m_objUserInterface);
                }

                m_objUserInterface.Dispose();
                m_objUserInterface = null;
            }

            // Abort transfer
            if (m_objDataSource != null)
            {
                // The transfer is aborted every time, even when no interface block was active.
                m_objDataSource.Transfer.Abort();
            }
        }

        /// <summary>
        /// Enables the data source to send user interface events.
        /// </summary>
        /// <param name="objUserInterface">The user interface block to use.</param>
        /// <returns>
        /// <para>
        /// <see langword="true" /> if operation succeeded; otherwise
        /// <see langword="false" />.
        /// </para>
        /// <para>
        /// If the operation failed the transfers are also cancelled.
        /// </para>
        /// </returns>
        private bool EnableDataSource(TW_USERINTERFACE objUserInterface)
        {
            // Validate Parameters
            if (objUserInterface == null)
            {
                throw new ArgumentNullException("objUserInterface");
            }

            // Verify state
            if (m_objDataSource.DataSourceManager.State != TW_State.SourceOpen)
            {
                throw new TwainException
                (
                    "Invalid state!" +
                    "\nExpected: '" + TW_State.SourceOpen.ToString() + "'" +
                    "\nActual: '" + m_objDataSource.DataSourceManager.State.ToString() + "'!"
                );
            }

            // Execute
            TW_ReturnCode intReturnCode = m_objDataSource.Execute(TW_DataGroup.Control,
                TW_DataArgumentType.UserInterface, TW_Message.EnableDS, objUserInterface);

            // Cancel is an expected result, the user dismissing the source. It aborts the transfer
            // and returns false; it does not throw.
            switch (intReturnCode)
            {
                case TW_ReturnCode.Success:
                {
                    // Successful
                    break;
                }

                case TW_ReturnCode.Cancel:
                {
                    // Cancelled
                    m_objDataSource.Transfer.Abort();
                    return false;
                }

                default:
                {
                    // Failure
                    TW_ConditionCode intConditionCode = m_objDataSource.GetConditionCode();
                    throw new TwainException("Failed to enable datasource!", intReturnCode,
                        intConditionCode);
                }
            }

            // Update state
            m_objDataSource.DataSourceManager.State = TW_State.SourceEnabled;

            return true;
        }
        #endregion Public Methods

        #region Private Enums
        /// <summary>
        /// Tells the message pump what to do with each message after the data source has seen it.
        /// </summary>
        private enum ProcessTwainEventType
        {
            DoDefault,
            Finished,
            Ignore
        }
        #endregion Private Enums
    }
}
