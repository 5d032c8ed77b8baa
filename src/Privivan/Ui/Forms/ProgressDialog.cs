using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Runtime;
using Privivan.Ui.Forms.Shadow;
using Privivan.Windows;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// ProgressDialog
	/// </summary>
	public class ProgressDialog : Form, IProgressStateProvider
	{
		private readonly object m_objTaskLock = new object();
		private const int DefaultWaitTimeoutInMilliseconds = 2000;
		private const int ProgressUpdateFrequency = 5;
		private int m_bIsCancelled;
		private Task m_objTask;
		private CancellationTokenSource m_objCancellationTokenSource;
		private Exception m_objException;
		private IContainer components;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.Button cmdCancel;
		private InvokeManagerComponent m_objInvokeManager;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ProgressBar objProgressBar;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressDialog"/> class.
		/// </summary>
		private ProgressDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Gets the exception.
		/// </summary>
		public Exception Exception
		{
			get
			{
				return m_objException;
			}
			private set
			{
				m_objException = value;
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Load"></see> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"></see> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Maximum 0 keeps the bar empty until the first update sets the real range. The cancel
			// button stays disabled until that first update arrives.
			objProgressBar.Minimum = 0;
			objProgressBar.Value = 0;
			objProgressBar.Maximum = 0;
			objProgressBar.Style = ProgressBarStyle.Continuous;
			cmdCancel.Enabled = false;

			lock (m_objTaskLock)
			{
				// The task may already be finished by the time the form loads. A cancelled or
				// faulted task closes the dialog at once with Cancel.
				if (m_objTask.IsCanceled || m_objTask.IsFaulted)
				{
					DialogResult = DialogResult.Cancel;
					return;
				}

				if (m_objTask.IsCompleted)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread through ProgressDialogState.OnUpdate. The values are copied
		/// into locals before marshalling, so the UI thread applies the state as it was when the
		/// update was raised.
		/// </summary>
		private void UpdateProgressInternal(IProgressState objProgressState, ProgressStateUpdateEventArgs e)
		{
			if (this.Visible && this.IsCancelledInternal == false)
			{
				// Throttles value-only changes to every fifth value. A change of the description,
				// range or style is always let through, as is a change that reaches Maximum, so the
				// bar still ends full; with Maximum 103, value 103 is shown even though it is not a
				// multiple of 5.
				if ((e.Changed & ~EProgressStateChangedOptions.Value) != EProgressStateChangedOptions.None || (objProgressState.Value % ProgressDialog.ProgressUpdateFrequency) == 0 || ((e.Changed & EProgressStateChangedOptions.Value) == EProgressStateChangedOptions.Value && objProgressState.Value == objProgressState.Maximum))
				{
					int intProgressValue;
					int intProgressMinimum;
					int intProgressMaximum;
					EProgressStyle intProgressStyle;
					String strProgressDescription;

					strProgressDescription = objProgressState.Description;
					intProgressValue = objProgressState.Value;
					intProgressMinimum = objProgressState.Minimum;
					intProgressMaximum = objProgressState.Maximum;
					intProgressStyle = objProgressState.Style;

					void objAnonymousAction()
					{
						try
						{
							if (IsCancelledInternal == false)
							{
								cmdCancel.Enabled = true;

								// The Minimum, Maximum and Value changes are applied only when the
								// value lies within the new range. This avoids assigning a bar
								// value outside its limits.
								if (intProgressValue.IsBetween(intProgressMinimum, intProgressMaximum))
								{
									if ((e.Changed & EProgressStateChangedOptions.Minimum) == EProgressStateChangedOptions.Minimum)
									{
										this.objProgressBar.Minimum = intProgressMinimum;
									}

									if ((e.Changed & EProgressStateChangedOptions.Maximum) == EProgressStateChangedOptions.Maximum)
									{
										this.objProgressBar.Maximum = intProgressMaximum;
									}

									if ((e.Changed & EProgressStateChangedOptions.Value) == EProgressStateChangedOptions.Value)
									{
										this.objProgressBar.Value = intProgressValue;
									}
								}

								if ((e.Changed & EProgressStateChangedOptions.Description) == EProgressStateChangedOptions.Description)
								{
									this.lblProgress.Text = strProgressDescription;
								}
							}
						}
						catch
						{
							//I dont care :D
						}
					}
					// Skips queuing once the invoke manager has been cancelled, so no action is
					// posted to a dialog that is being torn down.
					if (m_objInvokeManager.IsCancelled == false)
					{
						m_objInvokeManager.BeginInvoke(new MethodInvoker(objAnonymousAction));
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Shown"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"></see> that contains the event data.</param>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// The dialog has no border and is not shown in the taskbar, so it is brought to the
			// front explicitly once it appears.
			NativeMethods.SetForegroundWindow(this.Handle);
		}

		/// <summary>
		/// Paints the background of the dialog and draws its border.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"></see> that contains the event data.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			Rectangle rectBorder = this.ClientRectangle;

			RectangleUtility.Deflate(ref rectBorder, 1);

			// Deflating by 1 can leave an empty rectangle on a very small client area; in that
			// case nothing is drawn.
			if (rectBorder.Width > 0 && rectBorder.Height > 0)
			{
				Graphics objGraphics;

				objGraphics = e.Graphics;

				using (Pen objPen = new Pen(SystemColors.Highlight, 2))
				{
					objGraphics.DrawRectangle(objPen, rectBorder);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Closing"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="CancelEventArgs"></see> that contains the event data.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.FormClosing"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="FormClosingEventArgs"></see> that contains the event data.</param>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Begins a new progress.
		/// </summary>
		public IProgressState BeginProgress()
		{
			return new ProgressDialogState(this);
		}

		void IProgressStateProvider.EndProgress(IProgressState objProgressState)
		{
		}

		private Task ExecuteAsyncInternal(ProgressDialogExecuteCallback objCallback, in CancellationToken objCancellationToken)
		{
			// Linked to the caller's token, so cancellation from either the caller or
			// CancelInternal reaches the callback through the same source.
			m_objCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(objCancellationToken);

			//Ensures that the UI-thread hanndle is created.
			this.EnsureCreated();

			lock (m_objTaskLock)
			{
				m_objTask = Task.Factory.StartNew(() =>
					{
						using (IProgressState objProgress = this.BeginProgress())
						{
							// A failure of the work is kept for Execute to show.
							try
							{
								objCallback(objProgress, m_objCancellationTokenSource);
							}
							catch (Exception ex)
							{
								Exception = ex;
							}
						}

						// Setting DialogResult on the UI thread closes the modal dialog, or it
						// makes the half-second wait loop in Execute stop.
						if (m_objInvokeManager.IsCancelled == false)
						{
							m_objInvokeManager.InvokeIfRequired(() =>
								{
									// The result reflects cancellation state after the callback
									// returns, so a cancelled run closes with Cancel even when the
									// callback completed normally.
									if (IsCancelledInternal)
									{
										DialogResult = DialogResult.Cancel;
									}
									else
									{
										DialogResult = DialogResult.OK;
									}
								});
						}
					}, objCancellationToken);

				return m_objTask;
			}
		}

		/// <summary>
		/// Drains pending invokes first, then waits at most two seconds for the task, so disposal
		/// cannot block indefinitely on a callback that ignores cancellation.
		/// </summary>
		private void WaitInternal()
		{
			if (m_objInvokeManager != null)
			{
				m_objInvokeManager.Wait();
			}

			Task objTask = null;
			lock (m_objTaskLock)
			{
				objTask = m_objTask;
			}
			if (objTask != null)
			{
				if (objTask.IsCompleted == false && objTask.IsCanceled == false && objTask.IsFaulted == false)
				{
					objTask.Wait(DefaultWaitTimeoutInMilliseconds);
				}
			}
		}

		/// <summary>
		/// Cancellation is signalled either through the token source (including the caller's linked
		/// token) or through the m_bIsCancelled flag.
		/// </summary>
		private Boolean IsCancelledInternal
		{
			get
			{
				return m_objCancellationTokenSource.IsCancellationRequested || SafeSignal.Get(ref this.m_bIsCancelled);
			}
		}

		private void CancelInternal()
		{
			// TrySet lets only the first caller go on to cancel the token source, so repeated
			// clicks or Cancel calls cancel only once.
			if (SafeSignal.TrySet(ref this.m_bIsCancelled, true))
			{
				m_objCancellationTokenSource.Cancel();
			}
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			this.cmdCancel.Enabled = false;

			CancelInternal();
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="bIsDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					try
					{
						// The task is waited for before the token source and invoke manager are
						// disposed, because the running callback still uses both.
						if (m_objTask != null)
						{
							try
							{
								WaitInternal();
							}
							finally
							{
								m_objTask = null;
							}
						}
					}
					finally
					{
						if (m_objCancellationTokenSource != null)
						{
							m_objCancellationTokenSource.Dispose();
							m_objCancellationTokenSource = null;
						}

						if (m_objInvokeManager != null)
						{
							m_objInvokeManager.Wait();
							m_objInvokeManager.Dispose();
							m_objInvokeManager = null;
						}

						if (components != null)
						{
							components.Dispose();
							components = null;
						}
					}
				}
			}


			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Cancels all <see cref="ProgressDialog"/>
		/// </summary>
		/// <param name="objOpenProgressDialogs">The current open dialogs to cancel.</param>
		public static void Cancel(IList<ProgressDialog> objOpenProgressDialogs)
		{
			// Cancels every listed dialog, which lets a new Execute call stop earlier progress
			// dialogs before it starts its own.
			for (int i = 0; i < objOpenProgressDialogs.Count; i++)
			{
				objOpenProgressDialogs[i].CancelInternal();
			}
		}

		/// <summary>
		/// Creates and invokes the <see cref="ProgressDialog"/> modal.
		/// </summary>
		/// <param name="objOwner">The owner.</param>
		/// <param name="objCallback">The callback.</param>
		/// <param name="intOptions">The options.</param>
		/// <param name="objOpenProgressDialogs">The current open dialogs for parallel usage.</param>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		public static bool Execute(IWin32Window objOwner, ProgressDialogExecuteCallback objCallback, EProgressDialogOptions intOptions, IList<ProgressDialog> objOpenProgressDialogs = null)
		{
			if (objOpenProgressDialogs != null)
			{
				Cancel(objOpenProgressDialogs);
			}

			try
			{
				using (ProgressDialog objDialog = new ProgressDialog() {StartPosition = FormStartPosition.CenterParent })
				using (ShadowForm objForm = new ShadowForm(objDialog))
				{
					objDialog.ExecuteAsyncInternal(objCallback, new CancellationToken());

					if ((intOptions & EProgressDialogOptions.ForceShowProgressDialog) != EProgressDialogOptions.ForceShowProgressDialog)
					{
						//The waitcycle might be a litle bit to long.
						DateTime dtWaitTimeout = DateTime.Now.AddMilliseconds(500);
						// Pumps messages for up to half a second so that short work finishes
						// without the dialog ever appearing. The loop stops early on cancellation
						// or once the worker has set a DialogResult.
						while (DateTime.Now < dtWaitTimeout && objDialog.IsCancelledInternal == false && objDialog.DialogResult == DialogResult.None)
						{
							DialogUtility.DoEventsModal();
						}
					}

					// The dialog is shown only when the work is still running and was not
					// cancelled. While it is shown it is listed in objOpenProgressDialogs, so a
					// later Execute call can cancel it.
					if (objDialog.IsCancelledInternal == false && objDialog.DialogResult == DialogResult.None)
					{
						if (objOpenProgressDialogs != null)
						{
							objOpenProgressDialogs.Add(objDialog);
						}

						if (objDialog.DialogResult == DialogResult.None)
						{
							objDialog.ShowDialog(objOwner);

							// ShowDialog returns as soon as DialogResult is set, which can be
							// before the task has finished. The wait here is bounded by
							// DefaultWaitTimeoutInMilliseconds.
							objDialog.WaitInternal();
						}

						if (objOpenProgressDialogs != null)
						{
							objOpenProgressDialogs.Remove(objDialog);
						}
					}

					if (objDialog.Exception != null)
					{
						//exception that happend outside the executing thread, therfore we need to get it and show it now.
						MessageBox.Show(objOwner, objDialog.Exception.Message, "Execute Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}

					// True only when neither the cancel button nor Cancel requested cancellation
					// and the work did not fail. Errors caught by the catch below also yield false.
					return (objDialog.IsCancelledInternal == false && objDialog.Exception == null);
				}
			}
			catch (Exception ex)
			{
				//Show dialog for error that occuerde during execution.
				WindowsApplicationUtility.ShowExceptionDialog(null, ex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return false;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblProgress = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.m_objInvokeManager = new InvokeManagerComponent(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.objProgressBar = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.m_objInvokeManager)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblProgress
			// 
			this.lblProgress.AutoEllipsis = true;
			this.lblProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblProgress.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblProgress.Location = new System.Drawing.Point(0, 0);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(308, 81);
			this.lblProgress.TabIndex = 0;
			this.lblProgress.Text = "Initializing...";
			this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblProgress.UseWaitCursor = true;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.Location = new System.Drawing.Point(114, 118);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 1;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// m_objInvokeManager
			// 
			this.m_objInvokeManager.ParentComponent = this;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.objProgressBar);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 81);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
			this.panel1.Size = new System.Drawing.Size(308, 22);
			this.panel1.TabIndex = 2;
			// 
			// objProgressBar
			// 
			this.objProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objProgressBar.Location = new System.Drawing.Point(20, 0);
			this.objProgressBar.Name = "objProgressBar";
			this.objProgressBar.Size = new System.Drawing.Size(268, 22);
			this.objProgressBar.TabIndex = 0;
			// 
			// ProgressDialog
			// 
			this.AcceptButton = this.cmdCancel;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(308, 159);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ProgressDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "StatusPrintControllerDialog";
			((System.ComponentModel.ISupportInitialize)(this.m_objInvokeManager)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#region Class ProgressDialogState

		/// <summary>
		/// ProgressDialog
		/// </summary>
		private sealed class ProgressDialogState : ProgressState
		{
			/// <summary>
			/// Initializes a new instance of the ProgressDialogState class.
			/// </summary>
			public ProgressDialogState(ProgressDialog objDialog) : base(objDialog)
			{
			}

			/// <summary>
			/// Gets the owner.
			/// </summary>
			private new ProgressDialog Owner
			{
				get
				{
					return ((ProgressDialog)(base.Owner));
				}
			}

			/// <summary>
			/// Raises the <see cref="E:ProgressState.Updated"></see> event.
			/// </summary>
			/// <param name="e">The values that describe what changed.</param>
			protected override void OnUpdate(ProgressStateUpdateEventArgs e)
			{
				this.Owner.UpdateProgressInternal(this, e);
			}
		}
		#endregion
	}
}
