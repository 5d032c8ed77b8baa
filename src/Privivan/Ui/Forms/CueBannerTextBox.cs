/*
 * A TextBox that draws gray hint text over itself when it is empty. After the base control handles
 * WM_PAINT, WndProc paints CueText on top through CueBannerUtility. Changes to Text, focus and
 * CueText call Invalidate, so the hint appears or disappears on the next paint. Subclasses tune it
 * through the virtual alignment, show-on-focus and select-all properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public class CueBannerTextBox : TextBox
    {
        /// <summary>
        /// Null matches the field's initial value, so an unset CueText equals the declared default.
        /// </summary>
        private const String DefaultCueText = null;

        private String m_strCueText;
        [field: NonSerialized]
        public event EventHandler CueTextChanged;

        public CueBannerTextBox()
            : base()
        {
        }

        [Localizable(true)]
        [DefaultValue(DefaultCueText)]
        public String CueText
        {
            get { return m_strCueText; }
            set
            {
                // Assigning the same value is ignored, so no repaint or CueTextChanged event
                // follows.
                if (value != m_strCueText)
                {
                    m_strCueText = value;
                    Invalidate();
                    OnCueTextChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected virtual void OnCueTextChanged(EventArgs e)
        {
            if (CueTextChanged != null)
                CueTextChanged(this, e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // WM_PAINT
            if (m.Msg == 0xF)
            {
                // Painting after base.WndProc puts the hint over what the native control drew. It
                // is hidden while focused unless ShowCueTextOnFocus is overridden to true. It
                // appears only when the box is enabled and empty and CueText is not empty.
                if (!Focused || ShowCueTextOnFocus)
                {
                    if (Enabled && String.IsNullOrEmpty(Text) && !String.IsNullOrEmpty(CueText))
                    {
                        // WndProc has no PaintEventArgs, so a Graphics is created for the control
                        // and disposed right after drawing.
                        using (Graphics objGraphics = CreateGraphics())
                        {
                            CueBannerUtility.DrawCueBanner(objGraphics, Font, ClientRectangle, CueTextHAlign, CueTextVAlign, CueText);
                        }
                    }
                }
            }
        }

        protected virtual StringAlignment CueTextHAlign
        {
            get
            {
                return TextAlign.ToStringAlignment();
            }
        }

        protected virtual StringAlignment CueTextVAlign
        {
            get
            {
                return StringAlignment.Near;
            }
        }

        protected virtual Boolean ShowCueTextOnFocus
        {
            get
            {
                return false;
            }
        }

        protected virtual Boolean ShouldSelectAllOnEnter
        {
            get
            {
                return true;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // SelectAll is queued with BeginInvoke rather than called now, so it runs after the
            // current Enter handling returns. It is skipped for empty text and before the handle
            // exists.
            if (!String.IsNullOrEmpty(Text))
            {
                if (ShouldSelectAllOnEnter)
                {
                    if (IsHandleCreated)
                        ControlUtility.BeginInvoke(this, new MethodInvoker(() => SelectAll()), EInvokeOptions.InvokeManager | EInvokeOptions.Asynchronous);
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus changes repaint because the hint's visibility depends on Focused.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
