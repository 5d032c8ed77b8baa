/*
 * Holds the font, brush and string format used to draw a single kind of menu text, after checking
 * that none of them is null. An ownership flag decides whether Dispose releases these three
 * objects or leaves them to whoever supplied them.
 */
using Privivan.Drawing;
using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public class ActiveMenuStringStyle : ActiveMenuStyle
    {
        /// <summary>
        /// The three drawing objects are fixed at construction; the read-only properties below hand
        /// them out directly.
        /// </summary>
        private Font m_objFont = null;
        private Brush m_objBrush = null;
        private StringFormat m_objFormat = null;

        public ActiveMenuStringStyle(Font objFont, Brush objBrush, StringFormat objFormat)
            : this(objFont, objBrush, objFormat, true)
        {
        }

        /// <summary>
        /// True when this style must dispose the font, brush and format itself. The three-argument
        /// constructor always sets it to true.
        /// </summary>
        private bool m_bOwnsObjects = true;

        /// <summary>
        /// Throws ArgumentNullException for a null font, brush or format, so the getters never
        /// return null before disposal.
        /// </summary>
        public ActiveMenuStringStyle(Font objFont, Brush objBrush, StringFormat objFormat, bool bOwnsObjects)
            : base()
        {
            if (null == objFont)
                throw new ArgumentNullException(nameof(objFont));

            if (null == objBrush)
                throw new ArgumentNullException(nameof(objBrush));

            if (null == objFormat)
                throw new ArgumentNullException(nameof(objFormat));

            this.m_objFont = objFont;
            this.m_objBrush = objBrush;
            this.m_objFormat = objFormat;

            this.m_bOwnsObjects = bOwnsObjects;
        }

        public Font Font
        {
            get { return this.m_objFont; }
        }

        public Brush Brush
        {
            get { return this.m_objBrush; }
        }

        public StringFormat Format
        {
            get { return this.m_objFormat; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                // If ownership is false, none of the objects is disposed and their fields keep
                // their references.
                if (bIsDisposing && this.m_bOwnsObjects)
                {
                    if (null != this.m_objFont)
                    {
                        // A font that FontUtility reports as a system font is never disposed here,
                        // even when this style owns it; the field is still cleared.
                        if (!FontUtility.IsSystemFont(this.m_objFont))
                            this.m_objFont.Dispose();

                        this.m_objFont = null;
                    }

                    if (null != this.m_objBrush)
                    {
                        this.m_objBrush.Dispose();
                        this.m_objBrush = null;
                    }

                    if (null != this.m_objFormat)
                    {
                        this.m_objFormat.Dispose();
                        this.m_objFormat = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
