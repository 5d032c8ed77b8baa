/*
 * Connects a day view control to a UIManager. The control's UI transaction hooks are served by
 * transactions created on the manager, and the manager's culture changes are forwarded as the
 * control's system culture change. Setting UIManager detaches from the previous manager before
 * attaching to the new one, and Dispose detaches and clears it.
 */
using System;
using System.ComponentModel;
using Privivan;
using Privivan.Drawing;
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using Privivan.Globalization;
using Privivan.Undo;
using Privivan.Ui.EntityModel;
using Privivan.Ui.Forms;
using Privivan.Calendar;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoDayViewControl : Privivan.Ui.Forms.DayViewControl, IUIManagerProviderComponent
    {
        private UIManager m_objUIManager;

        public RendazoDayViewControl()
        {
        }

        /// <summary>
        /// Requires UIManager to be set. The returned UITransaction is the object that
        /// OnEndUiTransactionCore later receives.
        /// </summary>
        protected override IDisposable OnBeginUiTransactionCore(string strTransactionName) {
        	 return this.UIManager.CreateTransaction(strTransactionName);
        }

        protected override void OnEndUiTransactionCore(IDisposable objTransaction, bool bCommit) {
        	// The cast assumes the transaction came from OnBeginUiTransactionCore. The transaction
        	// is applied with bCommit and disposed before the base class finishes its own end
        	// handling.
        	UITransaction objTransactionCast = (UITransaction) objTransaction;
        	objTransactionCast.Apply(bCommit);
        	objTransactionCast.Dispose();

          base.OnEndUiTransactionCore(objTransaction, bCommit);
        }
  
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIManager UIManager {
            get {
                return this.m_objUIManager;
            }
            set {
                if (this.m_objUIManager != null) {
                    this.DetachCultureManager(this.m_objUIManager.CultureManager);
                    this.DetachUndoController(this.m_objUIManager.UndoController);
                }
                
                this.m_objUIManager = value;

                if (this.m_objUIManager != null) {
                    this.AttachCultureManager(this.m_objUIManager.CultureManager);
                    this.AttachUndoController(this.m_objUIManager.UndoController);
                }
            }
        }
        
        UIManager IUIManagerProvider.GetUIManager() {
            return this.UIManager;
        }
        
        private void AttachCultureManager(ICultureManager objManager) {
            objManager.CurrentCultureChanged += new CultureChangedEventHandler(this.CultureManager_CurrentCultureChanged);
        }

        private void DetachCultureManager(ICultureManager objManager) {
            objManager.CurrentCultureChanged -= new CultureChangedEventHandler(this.CultureManager_CurrentCultureChanged);
        }
        
        private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e) {
            // The manager's culture change is not handled here directly; it is re-raised as the
            // control's own system culture change.
            this.RaiseSystemCultureChanged(EventArgs.Empty);
        }
        
        /// <summary>
        /// A manager whose UndoController is null is rejected here with ArgumentNullException. By
        /// that point, the setter has already stored the manager and attached the culture handler.
        /// </summary>
        private void AttachUndoController(UndoController objUndoController) {
            if (objUndoController == null) throw new ArgumentNullException("objUndoController");
        }

        private void DetachUndoController(UndoController objUndoController) {
            if (objUndoController == null) throw new ArgumentNullException("objUndoController");
        }

        /// <summary>
        /// Detaches only on the first explicit dispose, then always defers to the base class.
        /// </summary>
        protected override void Dispose(bool bIsDisposing) {
            if (!this.IsDisposed) {
                if (bIsDisposing) {
                    if (this.m_objUIManager != null) {
                        this.DetachCultureManager(this.m_objUIManager.CultureManager);
                        this.DetachUndoController(this.m_objUIManager.UndoController);
                        this.m_objUIManager = null;
                    }
                }
            }
    
            base.Dispose(bIsDisposing);
        }
    }
}
