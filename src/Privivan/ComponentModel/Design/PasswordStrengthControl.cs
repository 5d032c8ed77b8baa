/*
 * Shows how strong a password is as a coloured bar with a grade label. Setting Password recomputes
 * the grade and bit count from the character classes present and the length, then invalidates the
 * control. All painting happens in OnPaintBackground, which reads Strength and StrengthText. The
 * grade labels are resource strings created by InitializeComponent and disposed with the
 * components container, and BackColor is fixed to transparent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui.Forms;
using System.Text.RegularExpressions;

namespace Privivan.ComponentModel.Design
{
    public partial class PasswordStrengthControl : DisposableUserControl
    {
        private const int MIN_STRENGTH = 0;
        private const int MAX_STRENGTH = 4;
        /// <summary>
        /// Border colour shared by all instances. The static constructor reads it once: the themed
        /// text box border where visual styles support it, otherwise black.
        /// </summary>
        private static Color m_crBorderColor = Color.Black;

        private string m_strPassword;
        private EPasswordStrength m_intStrength;
        private int m_intBitKey;

        static PasswordStrengthControl()
        {
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TextBox.TextEdit.Normal))
                m_crBorderColor = VisualStyleRendererUtility.GetRenderer(VisualStyleElement.TextBox.TextEdit.Normal).GetColor(ColorProperty.BorderColor);
        }

        public PasswordStrengthControl()
        {
            // Turns on user painting with double buffering, and ResizeRedraw makes a resize
            // repaint the proportional bar.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);

            InitializeComponent();
        }

        /// <summary>
        /// The designer does not serialize the password.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Password
        {
            get
            {
                return m_strPassword;
            }
            set
            {
                m_strPassword = value;
                CalculatePasswordStrength();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Treats the password as drawn from a pool made of the character classes it uses, and
        /// computes log2(pool^length). "abc123" gives pool 36 and length 6, so 36^6 =
        /// 2,176,782,336, about 31.02 bits, graded Short with BitKey 31. "Abcdef12" gives pool 62
        /// and about 47.6 bits, graded Weak with BitKey 48. An empty password gives 0^0 = 1, which
        /// is 0 bits.
        /// </summary>
        private void CalculatePasswordStrength()
        {
            int intPasswordPoolSize = 0;

            // The null-coalescing keeps a null password out of Regex.IsMatch, which throws on
            // null.
            if (ContainsNumbers(this.Password ?? string.Empty))//digits 0-9
            {
                intPasswordPoolSize += 10;
            }
            // Only ASCII letters count here, so accented letters add to the length but not to the
            // pool.
            if (ContainsLowerCaseChars(this.Password ?? string.Empty))//lower case
            {
                intPasswordPoolSize += 26;
            }
            if (ContainsUpperCaseChars(this.Password ?? string.Empty))//upper case
            {
                intPasswordPoolSize += 26;
            }
            if (ContainsPunctuation(this.Password ?? string.Empty))//symbols
            {
                intPasswordPoolSize += 31;
            }

            int intLength = (string.IsNullOrEmpty(Password) ? 0 : Password.Length);

            // Math.Pow overflows long before the logarithm would. With all four classes (pool 93),
            // a 157-character password already reaches infinity.
            double dblBits = Math.Log(Math.Pow(intPasswordPoolSize, intLength)) / Math.Log(2);

            // An empty pool with a non-zero length gives the log of zero; it counts as 0 bits.
            if (double.IsNegativeInfinity(dblBits))
                dblBits = 0;

            // A positive infinite result is treated as the top grade with a fixed BitKey of 2000, because
            // rounding infinity to int is not meaningful.
            if (double.IsPositiveInfinity(dblBits))
            {
                m_intStrength = EPasswordStrength.Strong;
                m_intBitKey = 2000;
                return;
            }

            // The bounds are inclusive: exactly 32 bits is still Short, 64 still Weak and 128
            // still Good.
            if (dblBits <= 32)
                m_intStrength = EPasswordStrength.Short;
            else if (dblBits <= 64)
                m_intStrength = EPasswordStrength.Weak;
            else if (dblBits <= 128)
                m_intStrength = EPasswordStrength.Good;
            else
                m_intStrength = EPasswordStrength.Strong;

            m_intBitKey = (int)Math.Round(dblBits, 0);
        }

        private bool ContainsNumbers(string strPassword)
        {
            Regex objRegex = new Regex(@"[\d]");
            return objRegex.IsMatch(strPassword);
        }

        private bool ContainsLowerCaseChars(string strPassword)
        {
            Regex objRegex = new Regex(@"[a-z]");
            return objRegex.IsMatch(strPassword);
        }

        private bool ContainsUpperCaseChars(string strPassword)
        {
            Regex objRegex = new Regex(@"[A-Z]");
            return objRegex.IsMatch(strPassword);
        }

        private bool ContainsPunctuation(string strPassword)
        {
            // Matches any non-word character or an underscore. \w counts the underscore as a word
            // character, so it is listed separately.
            Regex objRegex = new Regex(@"[\W|_]");
            return objRegex.IsMatch(strPassword);
        }

        public EPasswordStrength Strength
        {
            get
            {
                return m_intStrength;
            }
        }

        public EPasswordStrength MaxStrength
        {
            get
            {
                return EPasswordStrength.Strong;
            }
        }

        public int BitKey
        {
            get
            {
                return m_intBitKey;
            }
        }

        public string StrengthText
        {
            get
            {
                return GetStrengthText();
            }
        }

        /// <summary>
        /// Any value outside the four grades throws ApplicationException.
        /// </summary>
        private string GetStrengthText()
        {
            switch (m_intStrength)
            {
                case EPasswordStrength.Short:
                    return (string)resShort;
                case EPasswordStrength.Weak:
                    return (string)resWeak;
                case EPasswordStrength.Good:
                    return (string)resGood;
                case EPasswordStrength.Strong:
                    return (string)resStrong;
                default:
                    throw new ApplicationException("Unknown strength!");
            }
        }

        /// <summary>
        /// Overrides the BackColor property of the <see cref="Control"/> class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public sealed override Color BackColor
        {
            get
            {
                // Always transparent whatever is assigned, to go with the
                // SupportsTransparentBackColor style set in the constructor.
                return Color.Transparent;
            }
            set
            {
                // ignore
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics objGraphics = e.Graphics;
            Rectangle objClient = this.ClientRectangle;

            // An empty client area paints nothing. The inner area, inset 2 pixels on each side, is
            // checked again because a gradient brush cannot be made over an empty rectangle.
            if (objClient.Width > 0 && objClient.Height > 0)
            {
                objGraphics.FillRectangle(Brushes.White, objClient);
                Rectangle objInternal = new Rectangle(objClient.X + 2, objClient.Y + 2, objClient.Width - 4, objClient.Height - 4);

                if (objInternal.Width > 0 && objInternal.Height > 0)
                using (LinearGradientBrush objBrush = new LinearGradientBrush(objInternal, Color.Red, Color.Green, LinearGradientMode.Horizontal))
                {
                    // The gradient spans the whole inner width, so a short bar shows only its red
                    // end, and only a full bar reaches green.
                    objBrush.InterpolationColors = new ColorBlend()
                    {
                        Colors = new Color[]
                        {
                            Color.Red,
                            Color.Yellow,
                            Color.Green,
                        },
                        Positions = new float[]
                        {
                            0,
                            0.5f,
                            1,
                        }
                    };

                    // Bar width is (grade + 1) / (Strong + 1) of the inner width, using the enum's
                    // numeric values. If Strong were 3, a grade of 1 on a 200-pixel area would
                    // fill 200 * 2 / 4 = 100 pixels.
                    Rectangle objRectangle = new Rectangle(objInternal.X, objInternal.Y,
                        (int)(objInternal.Width * (float)((byte)Strength + 1) / (float)((byte)MaxStrength + 1)), objInternal.Height);

                    objGraphics.FillRectangle(objBrush, objRectangle);
                }

                using (StringFormat objFormat = StringFormatUtility.CreateTypographic())
                {
                    objFormat.Alignment = StringAlignment.Center;
                    objFormat.LineAlignment = StringAlignment.Center;
                    objFormat.Trimming = StringTrimming.EllipsisCharacter;

                    // The label is centred over the whole inner area, not just the bar, and is cut
                    // with an ellipsis when it does not fit.
                    objGraphics.DrawString(StrengthText, this.Font, Brushes.Black, objInternal, objFormat);
                }

                using (Pen objPen = new Pen(m_crBorderColor))
                {
                    // One pixel comes off width and height because DrawRectangle covers one pixel
                    // past its size, which would put the right and bottom edges outside the client
                    // area.
                    Rectangle objRect = new Rectangle(objClient.X, objClient.Y, objClient.Width - 1, objClient.Height - 1);
                    objGraphics.DrawRectangle(objPen, objRect);
                }
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (this.IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    // The components container holds the resource strings built in
                    // InitializeComponent.
                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }

                    m_strPassword = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
