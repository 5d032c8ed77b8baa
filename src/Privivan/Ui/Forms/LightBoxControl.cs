/*
 * Dims its client area with a translucent fill of BackColor and shows one control in front of it
 * like a modal dialog. ShowDialog adds the control hidden and optionally fades the overlay in on a
 * timer. When the fade ends, the control is centred, shown with a shadow and focused. ShowDialog
 * then pumps messages until the control's DialogResult is no longer None, a value that Close, the
 * hooked accept and cancel buttons, Enter and Escape, or the owning form's closing can set. While
 * it waits, an application message filter swallows keystrokes meant for other controls of the same
 * form and limits the form's system commands. Once a result is set, the control returns to its
 * previous parent and the overlay fades out or closes at once.
 */
using System;

using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public class LightBoxControl : LayerControl
	{
		#region LightBoxInputHook

		/// <summary>
		/// A filter for the whole application, installed only while ShowDialog runs, and removed in
		/// its finally block.
		/// </summary>
		private class InputHook : IMessageFilter
		{
			#region Constants

			private const int WM_KEYDOWN = 0x0100;
			private const int WM_KEYUP = 0x0101;
			private const int WM_CHAR = 0x0102;
			private const int WM_DEADCHAR = 0x0103;
			private const int WM_SYSKEYDOWN = 0x0104;
			private const int WM_SYSKEYUP = 0x0105;
			private const int WM_SYSCHAR = 0x0106;
			private const int WM_SYSDEADCHAR = 0x0107;
			private const int WM_KEYLAST = 0x0108;
			private const int WM_LBUTTONDBLCLK = 0x0203;
			private const int WM_LBUTTONDOWN = 0x0201;
			private const int WM_LBUTTONUP = 0x0202;
			private const int WM_MBUTTONDBLCLK = 0x0209;
			private const int WM_MBUTTONDOWN = 0x0207;
			private const int WM_MBUTTONUP = 0x0208;
			private const int WM_RBUTTONDBLCLK = 0x0206;
			private const int WM_RBUTTONDOWN = 0x0204;
			private const int WM_RBUTTONUP = 0x0205;
			private const int WM_MOUSEACTIVATE = 0x21;
			private const int WM_MOUSEHOVER = 0x2A1;
			private const int WM_MOUSELEAVE = 0x2A3;
			private const int WM_MOUSEMOVE = 0x0200;
			private const int WM_MOUSEWHEEL = 0x020A;
			private const int WM_SYSCOMMAND = 0x0112;
			private const int SC_CLOSE = 0xF060;
			private const int SC_CONTEXTHELP = 0xF180;
			private const int SC_KEYMENU = 0xF100;
			private const int SC_MAXIMIZE = 0xF030;
			private const int SC_MINIMIZE = 0xF020;
			private const int SC_MOVE = 0xF010;
			private const int SC_RESTORE = 0xF120;
			private const int SC_SIZE = 0xF000;

			#endregion

			#region Fields

			private readonly LightBoxControl m_objOwner;

			#endregion

			#region Constructor

			public InputHook(LightBoxControl objOwner)
			{
				if (objOwner == null)
				{
					throw new ArgumentNullException(nameof(objOwner));
				}

				m_objOwner = objOwner;
			}

			private LightBoxControl Owner
			{
				[DebuggerStepThrough()]
				get { return m_objOwner; }
			}

			#endregion

			#region IMessageFilter Members

			/// <summary>
			/// Filter out Windows messages.
			/// </summary>
			/// <param name="m">The <see cref="Message"/> to filter.</param>
			/// <returns>
			/// <c>true</c> to filter the message and stop it from being dispatched; false to allow the message to continue on to the
			/// next filter or control.
			/// </returns>
			/// <remarks>
			/// Returns true to filter keyboard messages sent to controls of the form outside the owner.
			/// </remarks>
			public bool PreFilterMessage(ref Message m)
			{
				int intMessage = m.Msg;

				switch (intMessage)
				{
					case WM_KEYDOWN:
					case WM_KEYUP:
					case WM_CHAR:
					case WM_DEADCHAR:
					case WM_SYSKEYDOWN:
					case WM_SYSKEYUP:
					case WM_SYSCHAR:
					case WM_SYSDEADCHAR:
					case WM_KEYLAST:
					{
						// A key message is swallowed only if its target belongs to the owner's
						// form but lies outside the lightbox; keys for the lightbox's children and
						// for other forms pass through.
						System.Windows.Forms.Control objControl = System.Windows.Forms.Control.FromChildHandle(m.HWnd);
						if (objControl != null)
						{
							Form objOwnerForm = Form;
							if ((objOwnerForm != null) && IsChildOf(objControl, objOwnerForm) && (!IsChildOf(objControl, Owner)))
							{
								return true;
							}
						}
					}
					break;

					case WM_SYSCOMMAND:

						Form objForm = Form;
						if (objForm != null)
						{
							if (m.HWnd == objForm.Handle)
							{
								// The low four bits of a system command value are used by the
								// system, so they are masked off before comparing.
								int intSubMessage = m.WParam.ToInt32() & 0xFFF0;
								switch (intSubMessage)
								{
									case (SC_SIZE):
									case (SC_MOVE):
									case (SC_MINIMIZE):
									case (SC_MAXIMIZE):
									case (SC_RESTORE):
										// Sizing, moving, minimising, maximising and restoring the
										// form still work while the dialog is open.
										return false;

									case (SC_CLOSE):
										// The close command becomes a cancel of the dialog and is
										// swallowed, so the form itself stays open; any other
										// system command aimed at the form is swallowed as well.
										Owner.Close(DialogResult.Cancel);
										break;
								}

								return true;
							}
						}
						break;
				}

				return false;
			}

			private Form Form
			{
				get { return Owner.TopLevelControl as Form; }
			}

			#endregion

			#region Private members

			/// <summary>
			/// Walks up the parent chain; a control counts as its own child, so the owner control
			/// itself is exempt from key filtering.
			/// </summary>
			private static bool IsChildOf(System.Windows.Forms.Control objChild, System.Windows.Forms.Control objParent)
			{
				while (objChild != null && objChild != objParent)
				{
					objChild = objChild.Parent;
				}
				return (objChild == objParent);
			}

			#endregion
		}

		#endregion

		#region Constants

		/// <summary>
		/// Timer interval in milliseconds. With the defaults, a fade-in goes 70, 140, 210 and
		/// reaches FadeTo on the third tick, about 180 ms.
		/// </summary>
		public const int DefaultInterval = 60;
		public const byte DefaultFadeFrom = 0;
		public const byte DefaultFadeTo = 210;
		public const byte DefaultFadeStep = 70;
		public const LightBoxTransitionEffect DefaultEffect = LightBoxTransitionEffect.FadeIn;
		public const bool DefaultUseEffect = true;

		private const int SHADOW_SIZE = 20;

		#endregion

		#region Fields

		private byte m_intFadeFrom = DefaultFadeFrom;
		private byte m_intFadeTo = DefaultFadeTo;
		private byte m_intFadeStep = DefaultFadeStep;
		private LightBoxTransitionEffect m_intEffect = DefaultEffect;
		/// <summary>
		/// The current alpha of the overlay, 0 to 255. It is an int so that adding FadeStep can
		/// pass 255 before the tick clamps it.
		/// </summary>
		private int m_intFadeValue;
		private int m_intInterval = DefaultInterval;
		private bool m_bUseEffect = DefaultUseEffect;
		private Control m_objControl;
		private Control m_objAcceptButton;
		private Control m_objCancelButton;
		private bool m_bIsModal;
		private MethodInvoker m_objTransitionCompleteCallback;
		/// <summary>
		/// Set to UserClosing when the dialog starts and changed by CloseInternal; it decides
		/// whether the closing fade runs.
		/// </summary>
		private CloseReason m_intCloseReason;
		private RectangleShadow m_objControlShadow;
		private bool m_bIsShadowVisible;
		private IContainer components;
		private SafeTimer tmrEffect;

		#endregion

		#region Constructor

		public LightBoxControl()
		{
			InitializeComponent();
			SetStyle(ControlStyles.ContainerControl, true);
		}

		#endregion

		#region Properties

		[DefaultValue(DefaultInterval)]
		public int Interval
		{
			get { return m_intInterval; }
			// Takes effect at the next StartTransition, which copies it into the timer.
			set { m_intInterval = value; }
		}

		[DefaultValue(DefaultFadeFrom)]
		public byte FadeFrom
		{
			get { return m_intFadeFrom; }
			set
			{
				if (value != m_intFadeFrom)
				{
					m_intFadeFrom = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(DefaultFadeTo)]
		public byte FadeTo
		{
			get { return m_intFadeTo; }
			set
			{
				if (value != m_intFadeTo)
				{
					m_intFadeTo = value;
					Invalidate();
				}
			}
		}

		[DefaultValue(DefaultFadeStep)]
		public byte FadeStep
		{
			get { return m_intFadeStep; }
			set
			{
				if (value != m_intFadeStep)
				{
					m_intFadeStep = value;
				}
			}
		}

		public bool IsModal
		{
			[DebuggerStepThrough]
			get { return m_bIsModal; }
			private set { m_bIsModal = value; }
		}

		public void WaitWhileModal()
		{
			// Pumps messages until CloseControl clears IsModal.
			while (IsModal)
			{
				DialogUtility.DoEventsModal();
			}
		}

		#endregion

		#region Transitions

		private void StopTransition()
		{
			tmrEffect.Stop();
		}

		/// <summary>
		/// Any running fade is stopped first. When not starting from the beginning, the fade
		/// continues from the current FadeValue; ShowDialog always passes false.
		/// </summary>
		private void StartTransition(LightBoxTransitionEffect intEffect, bool bIsFromBeginning, MethodInvoker objTransitionCompleteCallback)
		{
			StopTransition();

			m_intEffect = intEffect;
			m_objTransitionCompleteCallback = objTransitionCompleteCallback;

			bool bStart = false;
			switch (intEffect)
			{
				case LightBoxTransitionEffect.FadeIn:

					if (bIsFromBeginning)
					{
						FadeValue = FadeFrom;
					}
					bStart = true;
					break;

				case LightBoxTransitionEffect.FadeOut:

					if (bIsFromBeginning)
					{
						FadeValue = FadeTo;
					}
					bStart = true;
					break;
			}

			if (bStart)
			{
				tmrEffect.IntervalInMilliseconds = Interval;
				tmrEffect.Start();
			}
		}

		protected int FadeValue
		{
			get { return m_intFadeValue; }
			private set { m_intFadeValue = value; }
		}

		[DefaultValue(DefaultEffect)]
		private LightBoxTransitionEffect Effect
		{
			get { return m_intEffect; }
		}

		[DefaultValue(DefaultUseEffect)]
		public bool UseEffect
		{
			get { return m_bUseEffect; }
			set
			{
				if (value != m_bUseEffect)
				{
					// A running fade is stopped, so its completion callback never fires for that
					// fade.
					StopTransition();
					m_bUseEffect = value;
				}
			}
		}

		protected bool IsRunning
		{
			[DebuggerStepThrough]
			get { return tmrEffect.IsRunning; }
		}

		private void tmrEffect_Tick(object sender, SafeTimerTickEventArgs e)
		{
			switch (Effect)
			{
				case LightBoxTransitionEffect.FadeIn:
					FadeValue += FadeStep;
					// The fade-in is clamped at FadeTo and then stops. The control is shown
					// through ControlUtility.BeginInvoke rather than inside this tick.
					if (FadeValue >= FadeTo)
					{
						FadeValue = FadeTo;

						Invalidate();
						StopTransition();

						if (m_objControl != null)
						{
							MethodInvoker objCallback = ShowControl;
							ControlUtility.BeginInvoke(this, objCallback, EInvokeOptions.WhenClosed | EInvokeOptions.WhenNotRunning);
						}
					}
					break;

				case LightBoxTransitionEffect.FadeOut:
					FadeValue -= FadeStep;
					// The fade-out is clamped at FadeFrom; the timer stops before the callback
					// runs, so ShowDialog's IsRunning loop ends once CloseControl has run.
					if (FadeValue <= FadeFrom)
					{
						FadeValue = FadeFrom;

						Invalidate();
						StopTransition();

						if (m_objTransitionCompleteCallback != null)
						{
							m_objTransitionCompleteCallback();
						}
					}
					break;
			}
			Invalidate();
		}

		private void ShowControl()
		{
			// The handle is created first so the layout and focus calls below act on a real
			// window.
			if (!m_objControl.IsHandleCreated)
			{
				m_objControl.CreateControl();
			}

			m_objControl.PerformLayout();
			PerformLayout();

			SuspendLayout();
			try
			{
				// Layout is suspended while the control is centred and made visible, so the
				// reposition and the show happen in one step.
				CenterControl();
				m_objControl.Visible = true;
			}
			finally
			{
				ResumeLayout(false);
			}

			PerformLayout();
			Invalidate();

			// The shadow is switched on only now, after the control is in place, and the layer is
			// rebuilt to draw it.
			IsShadowVisible = true;
			UpdateLayer();

			m_objControl.Focus();

			if (m_objTransitionCompleteCallback != null)
			{
				m_objTransitionCompleteCallback();
			}
		}

		private void CloseControl()
		{
			// Clearing IsModal here ends WaitWhileModal loops; the FormClosed notification goes to
			// the display control before the reference is dropped.
			IsModal = false;

			OnFormClosed(new FormClosedEventArgs(m_intCloseReason));

			m_objControl = null;
		}

		private Control Control
		{
			get { return m_objControl; }
		}

		private RectangleShadow ControlShadow
		{
			get
			{
				if (m_objControlShadow == null)
				{
					m_objControlShadow = new RectangleShadow(SHADOW_SIZE, Color.Black, 0, 120);
				}
				return m_objControlShadow;
			}
		}

		private ILightBoxDisplayControl DisplayControl
		{
			get { return (ILightBoxDisplayControl)Control; }
		}

		/// <summary>
		/// Gives the cancel button's DialogResult when that button is visible and has a result
		/// other than None, and Cancel otherwise.
		/// </summary>
		private DialogResult CurrentCancelDialogResult
		{
			get
			{
				ILightBoxDisplayControl objDisplayControl = DisplayControl;
				if (objDisplayControl != null)
				{
					IButtonControl objCancelButton = objDisplayControl.CancelButton;
					if ((objCancelButton != null) && IsButtonVisible(objCancelButton))
					{
						DialogResult intCloseDialogResult = objCancelButton.DialogResult;
						if (intCloseDialogResult != DialogResult.None)
						{
							return intCloseDialogResult;
						}
					}
				}

				return DialogResult.Cancel;
			}
		}

		/// <summary>
		/// A button that is not a Control has no visibility, so it is treated as visible.
		/// </summary>
		private static bool IsButtonVisible(IButtonControl objButton)
		{
			Control objButtonControl = objButton as Control;
			if ((objButtonControl == null) || objButtonControl.Visible)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region ShowDialog

		public DialogResult ShowDialog<T>(T objControl)
			where T : Control, ILightBoxDisplayControl
		{
			ILightBoxDisplayControl objLightBox = objControl;

			Control objParentControl = objControl.Parent;

			SuspendLayout();
			try
			{
				// Any dialog already shown here is closed first with its cancel result; Close does
				// nothing when no dialog is modal.
				Close(CurrentCancelDialogResult);

				IsShadowVisible = false;

				// DialogResult is reset to None because the wait loop below runs until it changes.
				objLightBox.DialogResult = DialogResult.None;
				m_objControl = objControl;
				m_objControl.Visible = false;
				Controls.Add(objControl);
			}
			finally
			{
				ResumeLayout(false);
			}

			IsModal = true;

			m_objAcceptButton = objLightBox.AcceptButton as Control;
			m_objCancelButton = objLightBox.CancelButton as Control;

			if (m_objAcceptButton != null)
			{
				// Only buttons that are Controls can be hooked here; ProcessCmdKey closes directly
				// for the others.
				m_objAcceptButton.Click += Button_Click;
			}
			if (m_objCancelButton != null)
			{
				m_objCancelButton.Click += Button_Click;
			}

			Form objForm = TopLevelControl as Form;
			if (objForm != null)
			{
				objForm.FormClosing += ParentForm_FormClosing;
				objForm.FormClosed += ParentForm_FormClosed;
			}

			if (UseEffect)
			{
				StartTransition(LightBoxTransitionEffect.FadeIn, false, null);
			}

			InputHook objFilter = new InputHook(this);
			Application.AddMessageFilter(objFilter);
			try
			{
				m_intCloseReason = CloseReason.UserClosing;

				if (!UseEffect)
				{
					// Without the effect there is no fade-in tick to show the control, so it is
					// shown right away.
					ShowControl();
				}

				while (objLightBox.DialogResult == DialogResult.None)
				{
					DialogUtility.DoEventsModal();
				}

				SuspendLayout();
				try
				{
					IsShadowVisible = false;
					UpdateLayer();

					m_objControl.Visible = false;
					// The control is handed back to the parent it had before the call; a null
					// parent just removes it from this container.
					m_objControl.Parent = objParentControl;
				}
				finally
				{
					ResumeLayout(false);
				}

				Invalidate();

				// The result is read before CloseInternal at the end, which runs after
				// CloseControl has cleared the control and so cannot change it.
				DialogResult intDialogResult = objLightBox.DialogResult;
				// A close caused by the owning form skips the fade-out and tears down at once.
				if ((m_intCloseReason == CloseReason.UserClosing) && (UseEffect))
				{
					StartTransition(LightBoxTransitionEffect.FadeOut, false, CloseControl);
					while (IsRunning)
					{
						DialogUtility.DoEventsModal();
					}
				}
				else
				{
					CloseControl();
				}

				// This only detaches any remaining button handlers and hides the shadow, because
				// the display control has already been released.
				CloseInternal(DialogResult.None, CloseReason.None);

				return intDialogResult;
			}
			finally
			{
				if (objForm != null)
				{
					objForm.FormClosing -= ParentForm_FormClosing;
					objForm.FormClosed -= ParentForm_FormClosed;
				}

				Application.RemoveMessageFilter(objFilter);
			}
		}

		#endregion

		#region Close Event/s

		private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			OnFormClosing(e);
		}

		protected virtual void OnFormClosing(FormClosingEventArgs e)
		{
			ILightBoxDisplayControl objBox = DisplayControl;
			if (objBox != null)
			{
				objBox.FireFormClosing(e);
			}
		}

		private void ParentForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The owning form's closing ends the dialog with its cancel result and skips the
			// closing fade.
			CloseInternal(CurrentCancelDialogResult, CloseReason.FormOwnerClosing);
		}

		protected virtual void OnFormClosed(FormClosedEventArgs e)
		{
			ILightBoxDisplayControl objBox = DisplayControl;
			if (objBox != null)
			{
				objBox.FireFormClosed(e);
			}
		}

		private void Button_Click(object sender, EventArgs e)
		{
			IButtonControl objButton = sender as IButtonControl;
			if (objButton != null)
			{
				Close(objButton.DialogResult);
			}
		}

		#endregion

		#region ProcessCmdKey

		/// <summary>
		/// Keys not handled here get the base command-key handling, so they reach the child
		/// controls.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			ILightBoxDisplayControl objBox = DisplayControl;
			if (objBox != null)
			{
				Keys intKey = (keyData & Keys.KeyCode);
				switch (intKey)
				{
					// Enter acts on the accept button, and Escape on the cancel button. A
					// hidden button still takes the key, but nothing happens.
					case Keys.Return:
					{
						IButtonControl objAcceptButton = objBox.AcceptButton;
						if (objAcceptButton != null)
						{
							if (IsButtonVisible(objAcceptButton))
							{
								objAcceptButton.PerformClick();
								// PerformClick on a button that is not a Control never reaches
								// Button_Click, so the dialog is closed here with that button's
								// result.
								if (!(objAcceptButton is Control))
								{
									Close(objAcceptButton.DialogResult);
								}
							}
							return true;
						}
					}
					break;

					case Keys.Escape:
					{
						IButtonControl objCancelButton = objBox.CancelButton;
						if (objCancelButton != null)
						{
							if (IsButtonVisible(objCancelButton))
							{
								objCancelButton.PerformClick();
								if (!(objCancelButton is Control))
								{
									Close(objCancelButton.DialogResult);
								}
							}
							return true;
						}
					}
					break;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion

		#region Close

		public void Close(DialogResult intDialogResult)
		{
			if (IsModal)
			{
				// The display control can veto the close by setting Cancel in its FormClosing
				// handler.
				FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
				OnFormClosing(e);
				if (!e.Cancel)
				{
					CloseInternal(intDialogResult, CloseReason.UserClosing);
				}
			}
		}

		private void CloseInternal(DialogResult intDialogResult, CloseReason intCloseReason)
		{
			IsShadowVisible = false;
			m_intCloseReason = intCloseReason;

			ILightBoxDisplayControl objBox = DisplayControl;
			if (objBox != null)
			{
				// A result other than None ends ShowDialog's wait loop.
				objBox.DialogResult = intDialogResult;
			}

			if (m_objAcceptButton != null)
			{
				m_objAcceptButton.Click -= Button_Click;
				m_objAcceptButton = null;
			}
			if (m_objCancelButton != null)
			{
				m_objCancelButton.Click -= Button_Click;
				m_objCancelButton = null;
			}

			// The control is hidden at once, but ShowDialog still moves it back to its old parent.
			if (m_objControl != null)
			{
				m_objControl.Visible = false;
			}
		}

		#endregion

		#region OnLayout

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			if (m_objControl != null)
			{
				// The control is re-centred only while a dialog is modal or visible, so resizing
				// keeps it in the middle.
				if (IsModal || m_objControl.Visible)
				{
					CenterControl();
				}
			}
		}

		#endregion

		#region CenterControl

		private void CenterControl()
		{
			Rectangle rctClientBounds = ClientRectangle;
			// Example: a client area of 800x600 and a control of 300x200 give (250,200); a control
			// larger than the client area gets negative coordinates.
			m_objControl.Location = new Point((rctClientBounds.Width - m_objControl.Width) / 2, (rctClientBounds.Height - m_objControl.Height) / 2);
			UpdateLayer();
		}

		#endregion

		#region IsShadowVisible

		protected bool IsShadowVisible
		{
			get { return m_bIsShadowVisible; }
			private set { m_bIsShadowVisible = value; }
		}

		#endregion

		#region OnPaintLayer

		protected override void OnPaintLayer(PaintEventArgs e)
		{
			base.OnPaintLayer(e);

			// When modal, the overlay uses the fade value, or FadeTo without the effect. When not
			// modal, it uses FadeFrom, by default 0 and so invisible, or FadeTo without the
			// effect.
			if (IsModal)
			{
				if (UseEffect)
				{
					PaintLayer(e, FadeValue);
				}
				else
				{
					PaintLayer(e, FadeTo);
				}
			}
			else
			{
				if (UseEffect)
				{
					PaintLayer(e, FadeFrom);
				}
				else
				{
					PaintLayer(e, FadeTo);
				}
			}

			if (m_objControl != null)
			{
				if (m_objControl.Visible)
				{
					if (IsShadowVisible)
					{
						RectangleF rctControlBounds = m_objControl.Bounds;
						// The shadow rectangle extends SHADOW_SIZE/2 = 10 past each side of the
						// control, adding 20 to its width and height.
						rctControlBounds.X -= SHADOW_SIZE / 2;
						rctControlBounds.Y -= SHADOW_SIZE / 2;
						rctControlBounds.Width += SHADOW_SIZE;
						rctControlBounds.Height += SHADOW_SIZE;
						ControlShadow.Paint(e.Graphics, rctControlBounds, EPaintShadowOptions.All);
					}
				}
			}
		}

		private void PaintLayer(PaintEventArgs e, int intFadeValue)
		{
			// BackColor is black from InitializeComponent, so the fade value sets how dark the
			// covered area becomes.
			using (Brush objBrush = new SolidBrush(Color.FromArgb(intFadeValue, this.BackColor)))
			{
				e.Graphics.FillRectangle(objBrush, e.ClipRectangle);
			}
		}

		#endregion

		#region OnScroll

		protected override void OnScroll(ScrollEventArgs e)
		{
			base.OnScroll(e);
			// Unlike LayerControl, which only repaints, scrolling rebuilds the layer here, because
			// the centred control and its shadow move with the content.
			UpdateLayer();
		}

		#endregion

		#region OnMouseWheel

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			UpdateLayer();
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// A result is set before teardown so a ShowDialog loop that is still waiting
					// can end.
					CloseInternal(CurrentCancelDialogResult, CloseReason.FormOwnerClosing);
					StopTransition();
					if (components != null)
					{
						components.Dispose();
						components = null;
					}
					if (m_objControlShadow != null)
					{
						m_objControlShadow.Dispose();
						m_objControlShadow = null;
					}
					m_objControl = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new Container();
			tmrEffect = new SafeTimer(components);
			SuspendLayout();
			// 
			// tmrEffect
			// 
			tmrEffect.IntervalInMilliseconds = 60D;
			tmrEffect.Tick += new SafeTimerTickEventHandler(tmrEffect_Tick);
			// 
			// LightBoxControl
			// 
			BackColor = Color.Black;
			ResumeLayout(false);
		}

		#endregion

		private delegate void TransitionCompleteHandler(EventArgs e);
	}
}
