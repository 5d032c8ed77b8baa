/*
 * A transparent button control that never takes a tab stop, paints itself through
 * BrowseButtonRendererUtility and can serve as a dialog's IButtonControl. The mouse, enable and
 * focus overrides update two flags and invalidate. Each paint then turns those flags and Enabled
 * into a PushButtonState for the renderer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    [ToolboxItem(true)]
	[DefaultEvent("Click")]
	[DefaultProperty("DialogResult")]
    public class BrowseButton : DisposableUserControl, IButtonControl
    {
        private bool m_bIsHover;
        private bool m_bIsMouseDown;
		private DialogResult m_intDialogResult;

		#region Constructors

        public BrowseButton()
		{
            // Setting Color.Transparent as BackColor below throws unless
            // SupportsTransparentBackColor is set, and ResizeRedraw repaints the whole face on
            // every resize.
            SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.StandardClick |
                ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.StandardDoubleClick |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);

			TabStop = false;
			BackColor = Color.Transparent;
		}

		#endregion

        #region Drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle clientRect = ClientRectangle;

            // The client rectangle is passed by ref, so any change the renderer makes stays in the
            // local copy and never resizes the control.
            BrowseButtonRendererUtility.DrawBrowseButton(
                g,
                ref clientRect,
                Focused,
                VisualStyleState);

            base.OnPaint(e);
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Text is hidden from the designer, browsing and serialization, and assigning it throws
        /// NotSupportedException; OnPaint never draws it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { throw new NotSupportedException(); }
        }

		[Browsable(false)]
		protected PushButtonState VisualStyleState
		{
			// Disabled wins over Pressed, which wins over Hot: a disabled button under a held left
			// button still reports Disabled.
			get 
			{
				if(!Enabled) return PushButtonState.Disabled;
				if(m_bIsMouseDown) return PushButtonState.Pressed;
				if(m_bIsHover) return PushButtonState.Hot;
				return PushButtonState.Normal;
			}
		} 

        /// <summary>
        /// MouseHover fires only after the cursor rests for the system hover time, so the Hot state
        /// appears with that delay.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            m_bIsHover = true;
			Invalidate();
            base.OnMouseHover (e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_bIsHover = false;
			Invalidate();
            base.OnMouseLeave (e);
        }

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			Invalidate();
		}

		/// <summary>
		/// Only the left button sets the pressed flag, while a release of any button in OnMouseUp
		/// clears it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_bIsMouseDown = true;
				Invalidate();
				Capture = false;
			}

			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_bIsMouseDown = false;
			Invalidate();
			Capture = false;
			base.OnMouseUp (e);
		}

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus (e);
			Invalidate();
        }

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			Invalidate();
		}

		#endregion

		#region Dialog Handling

		public DialogResult DialogResult
		{
			get { return m_intDialogResult; }
			set { m_intDialogResult = value; }
		}

		void IButtonControl.NotifyDefault(bool bIsDefaultButton)
		{
			// intentionally left blank
		}

		/// <summary>
		/// Routes through OnClick, so Click handlers run as they do for a mouse click.
		/// </summary>
		public void PerformClick()
		{
			OnClick(EventArgs.Empty);
		}

		#endregion

		
        protected override void Dispose ( bool bIsDisposing )
		{
			if (!IsDisposed)
			{
			}

			base.Dispose (bIsDisposing);
		}
	}
}
