using System.Drawing;

namespace Privivan.Diagram
{
    /// <summary>
    /// A font class for drawing texts. Note: It is not an original class system.Drawing.Font.
    /// </summary>
    public class TomFont : DisposableObject
    {
        /// <summary>
        /// Default font GraphicsUnit.
        /// </summary>
        public const GraphicsUnit DefaultUnit = GraphicsUnit.Point;
        #region Fields
        /// <summary>
        /// Compared by == in Equals, so fonts from different managers are never equal. Cleared on
        /// Dispose.
        /// </summary>
        private TomFontManager m_objFontManager;   //The font manager managered it. This field is taken at a make time.
        private string m_strFamilyName;            //Family name of this font.
        private float m_fltSize;                   //Font size.
        private FontStyle m_intStyle;                     //Font style
        private GraphicsUnit m_intUnit = DefaultUnit;           //Font unit.
        /// <summary>
        /// Stays null until the Font property is first read, unless the raw-font constructor
        /// supplies it. Released in Dispose.
        /// </summary>
        private Font m_objFont;                    //Primitive class.
        #endregion
        #region Initializing & Finalizing
        /// <summary>
        /// Transform from raw font.
        /// </summary>
        /// <param name="objFontManager">Font manager[FontManager].</param>
        /// <param name="objFont">Original font[Font].</param>
        internal TomFont(TomFontManager objFontManager, Font objFont)
        {
            m_objFontManager = objFontManager;
            // The given font becomes this object's own, so disposing this object also disposes it
            // unless IsSystemFont is true.
            m_objFont = objFont;
            // The fields are copied so that equality and hashing never need to touch the raw font.
            m_strFamilyName = objFont.Name;
            m_fltSize = objFont.Size;
            m_intStyle = objFont.Style;
            m_intUnit = objFont.Unit;
        }
        /// <summary>
        /// Generate.
        /// </summary>
        /// <param name="objFontManager">Font manager[FontManager].</param>
        /// <param name="strFamilyName">Font family name.</param>
        /// <param name="fltSize">Size.</param>
        /// <param name="intStyle">Style.</param>
        /// <param name="intUnit">Unit.</param>
        internal TomFont(TomFontManager objFontManager, string strFamilyName, float fltSize, FontStyle intStyle, GraphicsUnit intUnit = DefaultUnit)
        {
            // No drawing font is created here. It is built on the first read of Font.
            m_objFontManager = objFontManager;
            m_strFamilyName = strFamilyName;
            m_fltSize = fltSize;
            m_intStyle = intStyle;
            m_intUnit = intUnit;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Font manager[FontnManager].
        /// </summary>
        public TomFontManager FontManager { get { return m_objFontManager; } }
        /// <summary>
        /// Family Name of this font.
        /// </summary>
        public string FamilyName { get { return m_strFamilyName; } }
        /// <summary>
        /// Size.
        /// </summary>
        public float Size { get { return m_fltSize; } }
        /// <summary>
        /// Style.
        /// </summary>
        public FontStyle Style { get { return m_intStyle; } }
        /// <summary>
        /// Unit.
        /// </summary>
        public GraphicsUnit Unit { get { return m_intUnit; } }
        /// <summary>
        /// Gets a value indicating whether a font is regular judges.
        /// </summary>
        public bool Regular { get { return Style == FontStyle.Regular; } }
        /// <summary>
        /// Gets a value indicating whether a font is bold judges.
        /// </summary>
        public bool Bold { get { return (Style & FontStyle.Bold) == FontStyle.Bold; } }
        /// <summary>
        /// Gets a value indicating whether an italic font is judged.
        /// </summary>
        public bool Italic { get { return (Style & FontStyle.Italic) == FontStyle.Italic; } }
        /// <summary>
        /// Gets a value indicating whether an underlined font is judged.
        /// </summary>
        public bool Underline { get { return (Style & FontStyle.Underline) == FontStyle.Underline; } }
        /// <summary>
        /// Gets a value indicating whether a strikeout font is judged.
        /// </summary>
        public bool Strikeout { get { return (Style & FontStyle.Strikeout) == FontStyle.Strikeout; } }
        /// <summary>
        /// Gets the primary class of this font.
        /// </summary>
        public Font Font
        {
            get
            {
                // Built once and then reused, so every caller gets the same instance. Callers must
                // not dispose it, because Dispose here releases it.
                if (m_objFont == null)
                {
                    m_objFont = new Font(FamilyName, Size, Style, Unit);
                }
                return m_objFont;
            }
        }
        /// <summary>
        /// It judges whether it corresponds.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <returns>A value indicating whether it is in agreement.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if ((obj is TomFont) == false)
            {
                return false;
            }
            // The object overload only filters out other types and passes on to the typed
            // comparison.
            return Equals((TomFont)obj);
        }
        /// <summary>
        /// It judges whether it corresponds.
        /// </summary>
        /// <param name="objOther">Object.</param>
        /// <returns>A value indicating whether it is in agreement.</returns>
        public bool Equals(TomFont objOther)
        {
            if (ReferenceEquals(this, objOther))
            {
                return true;
            }
            if (ReferenceEquals(objOther, null))
            {
                return false;
            }
            // Family names match ignoring case, with invariant culture, so "Arial" equals "ARIAL".
            // Style and unit must match exactly.
            if (FontManager == objOther.FontManager &&
                string.Equals(FamilyName, objOther.FamilyName, System.StringComparison.InvariantCultureIgnoreCase) &&
                FloatUtility.Equals(Size, objOther.Size) &&
                Style == objOther.Style &&
                Unit == objOther.Unit)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// It gets the Hash value corresponding to an object.
        /// </summary>
        /// <returns>The Hash value.</returns>
        public override int GetHashCode()
        {
            // The manager is left out, so fonts from different managers may share a hash even
            // though they never compare equal.
            return FamilyName.GetHashCode() ^ Size.GetHashCode() ^ Style.GetHashCode() ^ Unit.GetHashCode();
        }
        #endregion
        #region Operators
        /// <summary>
        /// It judges whether it corresponds.
        /// </summary>
        /// <param name="objValue1">Value 1.</param>
        /// <param name="objValue2">Value 2.</param>
        /// <returns>A value indicating whether it is in agreement.</returns>
        public static bool operator ==(TomFont objValue1, TomFont objValue2)
        {
            // Two nulls are equal, and null never equals an instance. Equals is reached only with
            // two non-null values.
            if (ReferenceEquals(objValue1, objValue2)) { return true; }
            if (ReferenceEquals(objValue1, null)) { return false; }
            if (ReferenceEquals(objValue2, null)) { return false; }
            return objValue1.Equals(objValue2);
        }
        /// <summary>
        /// It judges whether it corresponds.
        /// </summary>
        /// <param name="objValue1">Value 1.</param>
        /// <param name="objValue2">Value 2.</param>
        /// <returns>A value indicating whether it is in agreement.</returns>
        public static bool operator !=(TomFont objValue1, TomFont objValue2)
        {
            return !(objValue1 == objValue2);
        }
        /// <summary>
        /// It releases resource that a block has.
        /// </summary>
        /// <param name="bIsDisposing">Disposing process flag.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // Repeated calls leave the already released fields alone.
            if (IsDisposed == false)
            {
                // Only an explicit Dispose touches the drawing font. The finalizer path must not
                // use other managed objects.
                if (bIsDisposing)
                {
                    //Font.
                    if (m_objFont != null)
                    {
                        // A font with IsSystemFont true is only dropped, never disposed.
                        if (m_objFont.IsSystemFont == false)
                        {
                            m_objFont.Dispose();
                        }
                        m_objFont = null;
                    }
                    //Family name.
                    m_strFamilyName = null;
                    //Manager.
                    m_objFontManager = null;
                }
            }
            // Called on every path so that the base class sees each Dispose call.
            base.Dispose(bIsDisposing);
        }
        #endregion
    }
}
