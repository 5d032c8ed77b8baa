/*
 * Prints an IPrintDocument through a caller-supplied controller on a thread-pool task while a
 * borderless modal form shows progress. The static Print creates one dialog per job.
 * PrintAsyncInternal hooks the controller's document and page events and starts the task, so those
 * handlers run on the worker thread. The handlers post label and progress-bar updates through the
 * invoke manager and end the dialog by setting DialogResult. The cancel flag, the linked token
 * source and m_objTask (guarded by m_objTaskLock) are shared between worker and UI. Dispose waits
 * for the task before it releases the token source, the invoke manager and the event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Runtime;
using Privivan.Text;
using Privivan.Ui.Forms.Shadow;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A dialog for printing a <c>PrintDocument</c> with progress and more.
	/// </summary>
	/// <remarks>
	/// The document is printed in a worker task; <i>only</i> progress updates touch the UI.
	/// </remarks>
	public class __PrintDocumentProgressDialog : Form
	{
		#region Variables

		/// <summary>
		/// Guards reads and writes of m_objTask between PrintAsyncInternal, OnLoad and
		/// WaitInternal.
		/// </summary>
		private readonly object m_objTaskLock = new object();
		/// <summary>
		/// Upper bound for WaitInternal's wait on the print task; after 2000 ms it returns even if
		/// printing still runs.
		/// </summary>
		private const int DefaultWaitTimeoutInMilliseconds = 2000;
		/// <summary>
		/// BeginPage and EndPage post UI updates only when the page index is a multiple of 4 (pages
		/// 0, 4, 8, …), which limits cross-thread posts.
		/// </summary>
		private const int ProgressUpdateFrequency = 4;
		private IPrintDocumentController m_objPrintController;
		private IPrintDocument m_objPrintDocument;
		/// <summary>
		/// Set once through SafeSignal.TrySet and read through SafeSignal.Get from both the UI
		/// thread and the worker.
		/// </summary>
		private int m_bIsCancelled; // SafeSignal flag
		private Task m_objTask = null;
		private CancellationTokenSource m_objCancellationTokenSource = null;
		/// <summary>
		/// Template given to FormatWith in BeginPage, which fills the file_name and page_index
		/// keywords.
		/// </summary>
		private string m_strStatusTemplateText = null;
		/// <summary>
		/// Written in BeginDocument on the worker and read by the page handlers; clamped to 1..500.
		/// </summary>
		private int m_intTotalPages = 0;
		/// <summary>
		/// Copied from the EndDocument event arguments; Print shows its message after the dialog
		/// closes.
		/// </summary>
		private Exception m_objException;
		#endregion

		#region Construction

		/// <summary>
		/// Instances come only from the static Print, one per print job.
		/// </summary>
		private __PrintDocumentProgressDialog()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the current exception.
		/// </summary>
		public Exception Exception
		{
			get { return m_objException; }
			private set { m_objException = value; }
		}

		#endregion

		#region Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// A maximum of 0 keeps the bar empty until EndPage sets it from the page count. Cancel
			// stays disabled until BeginPage posts the first status text.
			this.objProgressBar.Minimum = 0;
			this.objProgressBar.Value = 0;
			this.objProgressBar.Maximum = 0;
			this.cmdCancel.Enabled = false;

			// If the task has already ended, setting DialogResult here ends ShowDialog right after
			// it starts.
			lock (m_objTaskLock)
			{
				if (m_objTask.IsCompleted)
				{
					this.DialogResult = DialogResult.OK;
					return;
				}
				else if (m_objTask.IsCanceled || m_objTask.IsFaulted)
				{
					this.DialogResult = DialogResult.Cancel;
					return;
				}
			}
		}

		/// <summary>
		/// Sets the form to the foreground, so that it'll be above the printer dialog.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// What if a window from another thread owns ours? Works only because we issue Print() from a worker thread.
			NativeMethods.SetForegroundWindow(this.Handle);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// The form has no border, so a 2px highlight frame is drawn inside the client area; it
			// is skipped when the deflated rectangle is empty.
			Rectangle rcBorder = this.ClientRectangle;
			RectangleUtility.Deflate(ref rcBorder, 1);
			if (rcBorder.Width > 0 && rcBorder.Height > 0)
			{
				Graphics g = e.Graphics;
				using (Pen pen = new Pen(SystemColors.Highlight, 2))
				{
					g.DrawRectangle(pen, rcBorder);
				}
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Because Print runs on a thread-pool task, every hooked event fires on that worker. The
		/// linked token source lets CancelPrintInternal cancel without touching the caller's token.
		/// </summary>
		private Task PrintAsyncInternal(IPrintDocument objPrintDocument, IPrintDocumentController objPrintController, string strStatusTemplateText, in CancellationToken objCancellationToken)
		{
			m_objPrintController = objPrintController;
			m_objPrintDocument = objPrintDocument;
			m_strStatusTemplateText = strStatusTemplateText;
			m_objCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(objCancellationToken);

			m_objPrintController.BeginDocument += new PrintDocumentControllerPrintEventHandler(PrintController_BeginDocument);
			m_objPrintController.EndDocument += new PrintDocumentControllerPrintEventHandler(PrintController_EndDocument);
			m_objPrintController.BeginPage += new PrintDocumentControllerPagePrintEventHandler(PrintController_BeginPage);
			m_objPrintController.EndPage += new PrintDocumentControllerPagePrintEventHandler(PrintController_EndPage);

			// Creates the form before the worker starts raising events that post to it.
			ControlUtility.EnsureCreated(this, false);

			lock (m_objTaskLock)
			{
				// The token only keeps the task from starting if it is already cancelled. Once
				// Print runs, it is stopped by the handlers setting e.Cancel.
				m_objTask = Task.Factory.StartNew(delegate ()
				{
					m_objPrintController.Print(
						m_objPrintDocument
					);
				}, objCancellationToken);
				return m_objTask;
			}
		}

		/// <summary>
		/// First drains pending invoke-manager work, then waits up to
		/// DefaultWaitTimeoutInMilliseconds for a task that has not ended. A fault raised during
		/// the wait surfaces as an AggregateException to the caller.
		/// </summary>
		private void WaitInternal()
		{
			if (m_objInvokeManager != null)
			{
				m_objInvokeManager.Wait();
			}

			// Copied under the lock so the state checks and Wait all use one reference.
			Task objTask = null; // m_objTask could get disposed during lock.
			lock (m_objTaskLock)
			{
				objTask = m_objTask;
			}

			if (objTask != null &&
				!objTask.IsCompleted &&
				!objTask.IsCanceled &&
				!objTask.IsFaulted
				)
			{
				objTask.Wait(DefaultWaitTimeoutInMilliseconds);
			}
		}

		private bool IsPrintCancelledInternal
		{
			get
			{
				// True after the caller's token is cancelled or after CancelPrintInternal runs;
				// every controller event handler checks it.
				return m_objCancellationTokenSource.IsCancellationRequested || SafeSignal.Get(ref m_bIsCancelled);
			}
		}

		private void CancelPrintInternal()
		{
			// TrySet returns true only for the first caller, so repeated Cancel clicks or a
			// Cancel(list) call cancel the token and set the result once.
			if (SafeSignal.TrySet(ref m_bIsCancelled, true)) // Flag once.
			{
				m_objCancellationTokenSource.Cancel();

				if (!m_objInvokeManager.IsCancelled)
				{
					// When visible, DialogResult is set through the invoke manager so it lands on
					// the UI thread. While Print is still polling before ShowDialog, it is set
					// directly so the polling loop sees it.
					if (this.Visible)
					{
						// Fast return for the Invoke() call of the worker.
						m_objInvokeManager.InvokeIfRequired(delegate ()
						{
							this.DialogResult = DialogResult.Cancel;
						});
					}
					else
					{
						this.DialogResult = DialogResult.Cancel;
					}

					// Stop further invokes. We are about to shut down!
					if (m_objInvokeManager != null)
					{
						// BeginPage and EndDocument test IsCancelled before posting, so they stop
						// sending work after this.
						m_objInvokeManager.Cancel();
					}
				}
			}
		}

		#endregion

		#region Worker Related

		// Executed within Print().
		private void PrintController_BeginDocument(object sender, PrintDocumentControllerPrintEventArgs e)
		{
			// OR-ing keeps a cancel already set by the controller or by another handler; the page
			// count is computed only when printing continues.
			e.Cancel |= this.IsPrintCancelledInternal;
			if (!e.Cancel)
			{
				m_intTotalPages = PrintDocumentUtility.GetPageRangeCount(m_objPrintDocument, e.PrinterDeviceContext);
				// Keeps the progress maximum positive and bounded: a count of 0 becomes 1, and a
				// count of 800 becomes 500.
				CompareUtility.Clamp(ref m_intTotalPages, 1, 500); // Sanity check
			}
		}

		// Executed within Print().
		private void PrintController_EndDocument(object sender, PrintDocumentControllerPrintEventArgs e)
		{
			// Stored before the cancel check, so an error is reported for finished and cancelled
			// jobs alike.
			this.Exception = e.Exception;

			e.Cancel |= this.IsPrintCancelledInternal;
			if (!e.Cancel)
			{
				if (!m_objInvokeManager.IsCancelled)
				{
					// Same pattern as CancelPrintInternal: marshal when visible, and set directly
					// while Print is still polling.
					if (this.Visible)
					{
						// Fast return for the Invoke() call of the worker.
						m_objInvokeManager.InvokeIfRequired(delegate ()
						{
							if (!e.Cancel)
							{
								lblProgress.Text = "Finalizing...";
							}
							// OK ends ShowDialog and makes Print return true.
							this.DialogResult = DialogResult.OK;
						});
					}
					else
					{
						this.DialogResult = DialogResult.OK;
					}
				}
			}
			else if (this.Visible)
			{
				// Fast return for the Invoke() call of the worker.
				if (!m_objInvokeManager.IsCancelled)
				{
					m_objInvokeManager.InvokeIfRequired(delegate ()
					{
						this.DialogResult = DialogResult.Cancel;
					});
				}
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		// Executed within Print().
		private void PrintController_BeginPage(object sender, PrintDocumentControllerPagePrintEventArgs e)
		{
			e.Cancel |= this.IsPrintCancelledInternal;
			// The status text is built on the worker. e.ProgressValue is zero-based, so page 0 of
			// 12 shows as "1 / 12".
			if (this.Visible && !e.Cancel && e.ProgressValue % ProgressUpdateFrequency == 0)
			{
				CultureInfo objCulture = CultureInfo.CurrentCulture;
				var formatter = new FormatKeywordResolver();
				formatter.Add<string>(file_name => m_objPrintDocument.Name);
				formatter.Add<string>(page_index => String.Format("{0} / {1}", (e.ProgressValue + 1).ToString(objCulture), m_intTotalPages.ToString(objCulture)));
				string strStatusText = KeywordResolverUtility.FormatWith(formatter, m_strStatusTemplateText, StringFormatterErrorFormatter.Default, false, objCulture);

				// Do not block (Worker's Invoke() is a blocking call).
				if (!m_objInvokeManager.IsCancelled)
				{
					// BeginInvoke does not wait, so the worker keeps printing. The delegate
					// rechecks cancellation because it runs later on the UI thread.
					m_objInvokeManager.BeginInvoke(delegate ()
					{
						try
						{
							if (!this.IsPrintCancelledInternal)
							{
								// Cancel becomes clickable only once the first status update
								// arrives.
								cmdCancel.Enabled = true;
								lblProgress.Text = strStatusText;
							}
						}
						catch
						{
							// It could happen that Print() was cancelled and lblProgress has been disposed after the MethodInvoker.Invoke() has passed.
						}
					});
				}
			}
		}

		// Executed within Print().
		private void PrintController_EndPage(object sender, PrintDocumentControllerPagePrintEventArgs e)
		{
			e.Cancel |= this.IsPrintCancelledInternal;
			if (this.Visible && !e.Cancel && e.ProgressValue % ProgressUpdateFrequency == 0)
			{
				// Do not block (Worker's Invoke() is a blocking call).
				m_objInvokeManager.BeginInvoke(delegate ()
				{
					if (!this.IsPrintCancelledInternal)
					{
						// Maximum never drops below Minimum, and Value is set only inside that
						// range, because ProgressBar.Value throws outside Minimum..Maximum.
						objProgressBar.Maximum = Math.Max(m_intTotalPages, objProgressBar.Minimum);
						objProgressBar.Style = ProgressBarStyle.Continuous;
						if (CompareUtility.IsBetween(e.ProgressValue, objProgressBar.Minimum, objProgressBar.Maximum))
						{
							objProgressBar.Value = e.ProgressValue;
						}
					}
				});
			}
		}

		#endregion

		#region Event Handlers

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			CancelPrintInternal();
		}

		#endregion

		#region Ui Related

		/// <summary>
		/// The task is waited for first (up to the timeout), before the token source and invoke
		/// manager it uses are disposed. The finally block still runs that cleanup if WaitInternal
		/// throws.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					try
					{
						if (m_objTask != null)
						{
							try
							{
								WaitInternal(); // Exception could be thrown here.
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
							// Lets posted UI delegates finish before the manager is disposed.
							m_objInvokeManager.Wait();
							m_objInvokeManager.Dispose();
							m_objInvokeManager = null;
						}

						if (components != null)
						{
							components.Dispose();
							components = null;
						}

						if (m_objPrintController != null)
						{
							// Removes all four handlers so the caller-owned controller no longer
							// references this dialog.
							m_objPrintController.BeginDocument -= new PrintDocumentControllerPrintEventHandler(PrintController_BeginDocument);
							m_objPrintController.EndDocument -= new PrintDocumentControllerPrintEventHandler(PrintController_EndDocument);
							m_objPrintController.BeginPage -= new PrintDocumentControllerPagePrintEventHandler(PrintController_BeginPage);
							m_objPrintController.EndPage -= new PrintDocumentControllerPagePrintEventHandler(PrintController_EndPage);
							m_objPrintController = null;
						}
						m_objPrintDocument = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Cancel all of the specified progress dialogs.
		/// </summary>
		public static void Cancel(IList<__PrintDocumentProgressDialog> objOpenProgressDialogs)
		{
			// Each dialog flags itself only once, so repeated calls or duplicate entries cancel
			// nothing twice.
			for (int i = 0; i < objOpenProgressDialogs.Count; ++i)
			{
				objOpenProgressDialogs[i].CancelPrintInternal();
			}
		}

		/// <summary>
		/// Show as dialog and automatically print when user accepts.
		/// </summary>
		[HandleProcessCorruptedStateExceptions, SecurityCritical] // for UnmanagedPrintController.Print
		public static bool Print(IWin32Window objOwner, IPrintDocument objPrintDocument, PrintDocumentController objPrintController, EPrintDocumentProgressOptions intOptions, string strStatusTemplateText, IList<__PrintDocumentProgressDialog> objOpenProgressDialogs = null)
		{
			// Exceptions from setup, showing, or Dispose's wait are shown in an error dialog, and
			// Print then returns false.
			try
			{
				using (__PrintDocumentProgressDialog objDialog = new __PrintDocumentProgressDialog()) // Create a new dialog for each print task, because it can't be restarted.
				{
					objDialog.StartPosition = FormStartPosition.CenterParent; // hack

					using (new ShadowForm(objDialog))
					{
						// With CancellationToken.None, this job is cancelled only through the
						// Cancel button or Cancel(list).
						objDialog.PrintAsyncInternal(objPrintDocument, objPrintController, strStatusTemplateText, CancellationToken.None);

						// The user likes printing multiple pages fast.
						// Only display a progress window when the pages don't get printed until the cancel event is processed below.
						if ((intOptions & EPrintDocumentProgressOptions.ForceShowProgressDialog) != EPrintDocumentProgressOptions.ForceShowProgressDialog)
						{
							// Unless ForceShowProgressDialog is set, messages are pumped for up to
							// 500 ms so short jobs finish without the dialog appearing. The loop
							// exits early on a result or a cancel.
							DateTime dtEnd = DateTime.Now.AddMilliseconds(500);
							while (DateTime.Now < dtEnd &&
								!objDialog.IsPrintCancelledInternal &&
								objDialog.DialogResult == DialogResult.None)
							{
								DialogUtility.DoEventsModal();
							}
						}
						if (!objDialog.IsPrintCancelledInternal &&
							objDialog.DialogResult == DialogResult.None
							)
						{
							if (objOpenProgressDialogs != null)
							{
								// The dialog is listed only while it may be on screen, so
								// Cancel(list) reaches shown dialogs.
								objOpenProgressDialogs.Add(objDialog);
							}
							// Maybe it has already returned in the meantime, worker, but we didn't get the event.
							if (objDialog.DialogResult == DialogResult.None)
							{
								objDialog.ShowDialog(objOwner);
								// After the modal loop ends, pending posts and the task are
								// awaited before the result and exception are read.
								objDialog.WaitInternal();
							}
							if (objOpenProgressDialogs != null)
							{
								objOpenProgressDialogs.Remove(objDialog);
							}
						}

						// Show errors (only if the Print() call was "physically" successful).
						if (objDialog.Exception != null)
						{
							MessageBox.Show(objOwner, objDialog.Exception.Message, "Printing Error",
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}

						// True only when EndDocument set OK; a cancel gives false.
						return objDialog.DialogResult == DialogResult.OK;
					}
				}
			}
			catch (Exception objException)
			{
				WindowsApplicationUtility.ShowExceptionDialog(null, objException, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return false;
		}

		#endregion

		#region Designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Marshals worker callbacks onto the UI thread and can be cancelled to stop further posts;
		/// Dispose waits on it and then disposes it.
		/// </summary>
		private InvokeManagerComponent m_objInvokeManager;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ProgressBar objProgressBar;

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
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
			// __PrintDocumentProgressDialog
			// 
			this.AcceptButton = this.cmdCancel;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(308, 159);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PrintDocumentProgressDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "StatusPrintControllerDialog";
			((System.ComponentModel.ISupportInitialize)(this.m_objInvokeManager)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
