/*
 * Builds and caches the drawing styles for active menu items, one per draw state: text,
 * description and progress string styles, icon image attributes and a line start color. Each state
 * property creates its style through CreateStyle the first time it is read and returns that same
 * instance afterwards. GetStyle turns a combined state value into one of these cached styles using
 * a fixed priority order. Dispose releases only the styles that were actually created.
 */
using Privivan.Drawing;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Privivan.Ui.Forms
{
    public class ActiveMenuItemStyle : ActiveMenuStyle
    {
        /// <summary>
        /// Title text color for the Normal and Selected states.
        /// </summary>
        public static readonly Color RED_COLOR = Color.FromArgb(153, 0, 0);
        public static readonly Color GRAY_COLOR = Color.FromArgb(142, 144, 156);

        /// <summary>
        /// Lazily filled cache, one field per draw state; each stays null until its property is
        /// first read, and Dispose disposes and clears whichever ones were filled.
        /// </summary>
        private ActiveMenuItemDrawStateStyle m_objNormal = null;
        private ActiveMenuItemDrawStateStyle m_objHover = null;
        private ActiveMenuItemDrawStateStyle m_objPressed = null;
        private ActiveMenuItemDrawStateStyle m_objSelected = null;
        private ActiveMenuItemDrawStateStyle m_objProgress = null;
        private ActiveMenuItemDrawStateStyle m_objDisabled = null;

        public ActiveMenuItemStyle()
        {
        }

        /// <summary>
        /// Builds the Normal style on the first read and returns the cached instance on later
        /// reads; Hover, Pressed, Selected, Progress and Disabled below follow the same pattern.
        /// </summary>
        public ActiveMenuItemDrawStateStyle Normal
        {
            get
            {
                if (null == m_objNormal)
                    m_objNormal = this.CreateStyle(EActiveMenuItemDrawState.Normal);

                return m_objNormal;
            }
        }

        public ActiveMenuItemDrawStateStyle Hover
        {
            get
            {
                if (null == m_objHover)
                    m_objHover = this.CreateStyle(EActiveMenuItemDrawState.Hover);

                return m_objHover;
            }
        }

        public ActiveMenuItemDrawStateStyle Pressed
        {
            get
            {
                if (null == m_objPressed)
                    m_objPressed = this.CreateStyle(EActiveMenuItemDrawState.Pressed);

                return m_objPressed;
            }
        }

        public ActiveMenuItemDrawStateStyle Selected
        {
            get
            {
                if (null == m_objSelected)
                    m_objSelected = this.CreateStyle(EActiveMenuItemDrawState.Selected);

                return m_objSelected;
            }
        }

        public ActiveMenuItemDrawStateStyle Progress
        {
            get
            {
                if (null == m_objProgress)
                    m_objProgress = this.CreateStyle(EActiveMenuItemDrawState.Progress);

                return m_objProgress;
            }
        }

        public ActiveMenuItemDrawStateStyle Disabled
        {
            get
            {
                if (null == m_objDisabled)
                    m_objDisabled = this.CreateStyle(EActiveMenuItemDrawState.Disabled);

                return m_objDisabled;
            }
        }

        /// <summary>
        /// Starts from the typographic format returned by StringFormatUtility and sets text to be
        /// drawn from the top-left corner of its layout rectangle, with an ellipsis when the text
        /// does not fit.
        /// </summary>
        private StringFormat CreateDefaultStringFormat()
        {
            StringFormat objStringFormat = StringFormatUtility.CreateTypographic();

            // The OR keeps whatever flags the typographic format already carries and adds NoClip
            // to them.
            objStringFormat.FormatFlags |= StringFormatFlags.NoClip;
            objStringFormat.Alignment = StringAlignment.Near;
            objStringFormat.LineAlignment = StringAlignment.Near;
            // Long text is cut at a character boundary and ends with an ellipsis.
            objStringFormat.Trimming = StringTrimming.EllipsisCharacter;

            return objStringFormat;
        }

        /// <summary>
        /// Same settings as the default format, except that text is pushed to the far edge
        /// horizontally and centered vertically.
        /// </summary>
        private StringFormat CreateProgressStringFormat()
        {
            StringFormat objStringFormat = this.CreateDefaultStringFormat();

            objStringFormat.Alignment = StringAlignment.Far;
            objStringFormat.LineAlignment = StringAlignment.Center;

            return objStringFormat;
        }

        /// <summary>
        /// Creates a fresh style for exactly one draw state. Each call makes new Font, SolidBrush
        /// and StringFormat objects and passes them to ActiveMenuStringStyle through the
        /// three-argument constructor, so each string style owns and later disposes its own
        /// objects. In every state the title is bold at one point larger than the base font,
        /// description and progress text use the base size, and progress text is always black with
        /// the progress format. Only the colors and the value given to
        /// CreateTransparentImageAttributesFromOpacity vary between states.
        /// </summary>
        private ActiveMenuItemDrawStateStyle CreateStyle(EActiveMenuItemDrawState intDrawState)
        {
            // Only the family and size are read from this font; the font itself is never handed to
            // a string style.
            Font objBaseFont = SystemFonts.DefaultFont;

            ActiveMenuStringStyle objTextStyle = null;
            ActiveMenuStringStyle objDescriptionStyle = null;
            ActiveMenuStringStyle objProgressStyle = null;
            ImageAttributes objIconImageAttributes = null;
            Color clrLineStart = Color.Empty;

            switch (intDrawState)
            {
                case EActiveMenuItemDrawState.Normal:
                    // Normal: red title, black description, icon attributes built from 180, light
                    // gray line start.
                    objTextStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size + 1f, FontStyle.Bold), new SolidBrush(RED_COLOR), this.CreateDefaultStringFormat());
                    objDescriptionStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateDefaultStringFormat());
                    objProgressStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateProgressStringFormat());
                    objIconImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity(180);
                    clrLineStart = Color.LightGray;
                    break;

                case EActiveMenuItemDrawState.Hover:
                    objTextStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size + 1f, FontStyle.Bold), new SolidBrush(Color.Blue), this.CreateDefaultStringFormat());
                    objDescriptionStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Blue), this.CreateDefaultStringFormat());
                    objProgressStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateProgressStringFormat());
                    // Hover, Pressed and Selected build their icon attributes from 255, while
                    // Normal, Progress and Disabled use 180.
                    objIconImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity(255);
                    clrLineStart = Color.Blue;
                    break;

                case EActiveMenuItemDrawState.Pressed:
                    objTextStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size + 1f, FontStyle.Bold), new SolidBrush(Color.Purple), this.CreateDefaultStringFormat());
                    objDescriptionStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Purple), this.CreateDefaultStringFormat());
                    objProgressStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateProgressStringFormat());
                    objIconImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity(255);
                    clrLineStart = Color.Purple;
                    break;

                case EActiveMenuItemDrawState.Selected:
                    // Selected shares Normal's text colors and line color and differs from it only
                    // in the icon value, 255 rather than 180.
                    objTextStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size + 1f, FontStyle.Bold), new SolidBrush(RED_COLOR), this.CreateDefaultStringFormat());
                    objDescriptionStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateDefaultStringFormat());
                    objProgressStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateProgressStringFormat());
                    objIconImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity(255);
                    clrLineStart = Color.LightGray;
                    break;

                case EActiveMenuItemDrawState.Progress:
                    // Progress and Disabled produce the same values: dark gray title, description
                    // and line, and icon attributes built from 180.
                    objTextStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size + 1f, FontStyle.Bold), new SolidBrush(Color.DarkGray), this.CreateDefaultStringFormat());
                    objDescriptionStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.DarkGray), this.CreateDefaultStringFormat());
                    objProgressStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateProgressStringFormat());
                    objIconImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity(180);
                    clrLineStart = Color.DarkGray;
                    break;

                case EActiveMenuItemDrawState.Disabled:
                    objTextStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size + 1f, FontStyle.Bold), new SolidBrush(Color.DarkGray), this.CreateDefaultStringFormat());
                    objDescriptionStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.DarkGray), this.CreateDefaultStringFormat());
                    objProgressStyle = new ActiveMenuStringStyle(new Font(objBaseFont.FontFamily, objBaseFont.Size, FontStyle.Regular), new SolidBrush(Color.Black), this.CreateProgressStringFormat());
                    objIconImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity(180);
                    clrLineStart = Color.DarkGray;
                    break;

                // Any state other than the six single states, including a combined value, ends
                // here; GetStyle never passes such a value because it resolves combinations to a
                // single state first.
                default:
                    throw new ArgumentException("Unknown DrawState!");
            }

            // The five values collected by the switch go into one draw state style object, which
            // is cached by the calling property.
            return new ActiveMenuItemDrawStateStyle(objTextStyle, objDescriptionStyle, objProgressStyle, objIconImageAttributes, clrLineStart);
        }

        /// <summary>
        /// Tests the flags in the order Progress, Disabled, Pressed, Hover, Selected, Normal and
        /// returns the style of the first one fully present. For example, a state carrying both the
        /// Hover and Selected flags gets the Hover style, and a state carrying Pressed and Disabled
        /// gets the Disabled style. A value that matches none of the six checks reaches the
        /// ArgumentException at the end.
        /// </summary>
        public ActiveMenuItemDrawStateStyle GetStyle(EActiveMenuItemDrawState intDrawState)
        {
            // most important style is Progress and disabled
            if ((intDrawState & EActiveMenuItemDrawState.Progress) == EActiveMenuItemDrawState.Progress)
                return this.Progress;

            if ((intDrawState & EActiveMenuItemDrawState.Disabled) == EActiveMenuItemDrawState.Disabled)
                return this.Disabled;

            if ((intDrawState & EActiveMenuItemDrawState.Pressed) == EActiveMenuItemDrawState.Pressed)
                return this.Pressed;

            if ((intDrawState & EActiveMenuItemDrawState.Hover) == EActiveMenuItemDrawState.Hover)
                return this.Hover;

            if ((intDrawState & EActiveMenuItemDrawState.Selected) == EActiveMenuItemDrawState.Selected)
                return this.Selected;

            if ((intDrawState & EActiveMenuItemDrawState.Normal) == EActiveMenuItemDrawState.Normal)
                return this.Normal;

            throw new ArgumentException("Invalid value!", nameof(intDrawState));
        }

        /// <summary>
        /// Runs its cleanup once, guarded by IsDisposed, and only on the explicit disposing path;
        /// the base class is called on every path.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (null != m_objNormal)
                    {
                        // Each cached style is disposed and its field set to null, so a second
                        // call finds nothing left to release.
                        m_objNormal.Dispose();
                        m_objNormal = null;
                    }

                    if (null != m_objHover)
                    {
                        m_objHover.Dispose();
                        m_objHover = null;
                    }

                    if (null != m_objPressed)
                    {
                        m_objPressed.Dispose();
                        m_objPressed = null;
                    }

                    if (null != m_objSelected)
                    {
                        m_objSelected.Dispose();
                        m_objSelected = null;
                    }

                    if (null != m_objProgress)
                    {
                        m_objProgress.Dispose();
                        m_objProgress = null;
                    }

                    if (null != m_objDisabled)
                    {
                        m_objDisabled.Dispose();
                        m_objDisabled = null;
                    }
                }
            }

            // Called outside the IsDisposed check so the base class still receives the call and
            // can handle its own state.
            base.Dispose(bIsDisposing);
        }
    }
}
