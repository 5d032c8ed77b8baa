using System;
using System.Drawing;

using Privivan.Drawing;
using Privivan.Globalization;


namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a <see cref="ActiveMenu"/> draw style category.
    /// </summary>
    public class ActiveMenuCategoryStyle : ActiveMenuStyle
    {
        /// <summary>
        /// Style for drawing the category name.
        /// </summary>
        private ActiveMenuStringStyle m_objTextStyle;

        /// <summary>
        /// Line colour.
        /// </summary>
        private Color m_crLineColor = Color.LightGray;


        /// <summary>
        /// Initializes a new <see cref="ActiveMenuCategoryStyle"/>.
        /// </summary>
        public ActiveMenuCategoryStyle() : base()
        {
            // The system default font is only used as a base; the new font is made from it and
            // this instance is not stored.
            Font objFontBase = SystemFonts.DefaultFont;

            // One point larger than the system default and bold, e.g. a default size of 8.25 gives
            // 9.25.
            Font objFont = new Font(
                objFontBase.FontFamily,
                objFontBase.Size + 1f,
                FontStyle.Bold);

            Brush objBrush = new SolidBrush(Color.Black);

            // NoClip lets text draw past its layout box, and EllipsisCharacter shortens text that
            // does not fit.
            StringFormat sf = StringFormatUtility.CreateTypographic();
            sf.FormatFlags |= StringFormatFlags.NoClip;
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;
            sf.Trimming = StringTrimming.EllipsisCharacter;

            // The text style takes the font, brush and format, and it is disposed together with
            // this style.
            m_objTextStyle = new ActiveMenuStringStyle(objFont, objBrush, sf);
        }


        /// <summary>
        /// Gets <see cref="ActiveMenuStringStyle"/> for drawing the category name.
        /// </summary>
        public ActiveMenuStringStyle TextStyle
        {
            get
            {
                return m_objTextStyle;
            }
        }

        /// <summary>
        /// Line colour.
        /// </summary>
        public Color LineColor
        {
            get
            {
                return m_crLineColor;
            }
            set
            {
                m_crLineColor = value;
            }
        }


        /// <summary>
        /// Releases the resources used by the <see cref="ActiveMenuCategoryStyle"/> object.
        /// </summary>
        /// <param name="bIsDisposing">
        /// Indicates whether the method was called from <see cref="IDisposable.Dispose()"/>.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Only the text style is disposed here; LineColor is a value and needs no
                    // release.
                    if (null != m_objTextStyle)
                    {
                        m_objTextStyle.Dispose();
                        m_objTextStyle = null;
                    }
                }
            }


            base.Dispose(bIsDisposing);
        }
    }

    /// <summary>
    /// Represents drawing style for an item within an <see cref="ActiveMenu"/>.
    /// </summary>
    public sealed class ActiveMenuItemDrawStateStyle : ActiveMenuStyle
    {
        /// <summary>
        /// <see cref="StringFormat"/> for item caption.
        /// </summary>
        private ActiveMenuStringStyle m_objTextStyle;

        /// <summary>
        /// <see cref="StringFormat"/> for item description.
        /// </summary>
        private ActiveMenuStringStyle m_objDescriptionStyle;

        /// <summary>
        /// <see cref="StringFormat"/> for progress indicator.
        /// </summary>
        private ActiveMenuStringStyle m_objProgressStyle;

        /// <summary>
        /// <see cref="ImageAttributes"/> used for the icon.
        /// </summary>
        private System.Drawing.Imaging.ImageAttributes m_objImageAttributes;

        /// <summary>
        /// Colour of the line under the text. If transparent, no lines are drawn.
        /// </summary>
        private Color m_crTextLineColor = Color.Empty;


        /// <summary>
        /// Initializes a new <see cref="ActiveMenuItemDrawStateStyle"/>.
        /// </summary>
        /// <param name="objTextStyle">Value for <see cref="Text"/>. Cannot be <b>null</b>.</param>
        /// <param name="objDescriptionStyle">Value for <see cref="Description"/>. Cannot be <b>null</b>.</param>
        /// <param name="objProgressStyle">Value for <see cref="Progress"/>. Cannot be <b>null</b>.</param>
        /// <param name="objImageAttributes">Value for <see cref="ImageAttributes"/>. Cannot be <b>null</b>.</param>
        /// <param name="crTextLineColor">Value for <see cref="TextLineColor"/>.</param>
        public ActiveMenuItemDrawStateStyle(ActiveMenuStringStyle objTextStyle,
                                            ActiveMenuStringStyle objDescriptionStyle,
                                            ActiveMenuStringStyle objProgressStyle,
                                            System.Drawing.Imaging.ImageAttributes objImageAttributes,
                                            Color crTextLineColor)
        {
            // The style stores these objects as given and disposes all four when it is disposed,
            // so they must not be shared with another style.
            m_objTextStyle = objTextStyle;
            m_objDescriptionStyle = objDescriptionStyle;
            m_objProgressStyle = objProgressStyle;
            m_objImageAttributes = objImageAttributes;
            m_crTextLineColor = crTextLineColor;
        }


        /// <summary>
        /// Gets <see cref="StringFormat"/> for item caption.
        /// </summary>
        public ActiveMenuStringStyle Text
        {
            get
            {
                return m_objTextStyle;
            }
        }

        /// <summary>
        /// Gets <see cref="StringFormat"/> for item description.
        /// </summary>
        public ActiveMenuStringStyle Description
        {
            get
            {
                return m_objDescriptionStyle;
            }
        }

        /// <summary>
        /// Gets <see cref="StringFormat"/> for progress indicator.
        /// </summary>
        public ActiveMenuStringStyle Progress
        {
            get
            {
                return m_objProgressStyle;
            }
        }

        /// <summary>
        /// Gets <see cref="ImageAttributes"/> used for the icon.
        /// </summary>
        public System.Drawing.Imaging.ImageAttributes ImageAttributes
        {
            get
            {
                return m_objImageAttributes;
            }
        }

        /// <summary>
        /// Gets colour of the line under the text. If transparent, no lines are drawn.
        /// </summary>
        public Color TextLineColor
        {
            get
            {
                return m_crTextLineColor;
            }
        }


        /// <summary>
        /// Releases the resources used by the <see cref="ActiveMenuItemDrawStateStyle"/> object.
        /// </summary>
        /// <param name="bIsDisposing">
        /// Indicates whether the method was called from <see cref="IDisposable.Dispose()"/>.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (null != m_objTextStyle)
                    {
                        m_objTextStyle.Dispose();
                        m_objTextStyle = null;
                    }

                    if (null != m_objDescriptionStyle)
                    {
                        m_objDescriptionStyle.Dispose();
                        m_objDescriptionStyle = null;
                    }
                    if (null != m_objProgressStyle)
                    {
                        m_objProgressStyle.Dispose();
                        m_objProgressStyle = null;
                    }

                    // The image attributes are disposed like the string styles, so callers must
                    // not keep using the instance after this style is disposed.
                    if (null != m_objImageAttributes)
                    {
                        m_objImageAttributes.Dispose();
                        m_objImageAttributes = null;
                    }
                }
            }


            base.Dispose(bIsDisposing);
        }
    }
}
