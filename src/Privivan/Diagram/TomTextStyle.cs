using System;
using C = System.Drawing.Color;

namespace Privivan.Diagram
{
    /// <summary>
    /// Describes the text draw style.
    /// </summary>
    public class TomTextStyle : IEquatable<TomTextStyle>, ICloneable
    {
        #region Fields
        /// <summary>
        /// Shared by reference and not owned. This class never disposes it, and clones share the
        /// same instance.
        /// </summary>
        private TomFont m_objFont;
        /// <summary>
        /// Defaults give black text on a transparent background until set otherwise.
        /// </summary>
        private C m_intForeColor = C.Black;
        private C m_intBackColor = C.Transparent;
        #endregion
        #region Initializing & Finalizing
        /// <summary>
        /// Initialize font.
        /// </summary>
        /// <param name="objFont">Font.</param>
        public TomTextStyle(TomFont objFont)
        {
            // Stored as given. A later change to the font's own state is seen through this style.
            m_objFont = objFont;
        }

        /// <summary>
        /// Not is generated to non-relative class.
        /// </summary>
        protected TomTextStyle()
        {
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Gets or sets the text foreground color.
        /// </summary>
        public C ForeColor { get { return m_intForeColor; } set { m_intForeColor = value; } }
        /// <summary>
        /// Gets or sets the text background color.
        /// </summary>
        public C BackColor { get { return m_intBackColor; } set { m_intBackColor = value; } }
        /// <summary>
        /// Gets the font.
        /// </summary>
        public TomFont Font { get { return m_objFont; } }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <returns>Value indicating whether it is equal.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) { return true; }
            if ((obj is TomTextStyle) == false) { return false; }
            return Equals((TomTextStyle)obj);
        }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="objOther">Object.</param>
        /// <returns>Value indicating whether it is equal.</returns>
        public bool Equals(TomTextStyle objOther)
        {
            if (ReferenceEquals(this, objOther)) { return true; }
            if (ReferenceEquals(objOther, null)) { return false; }
            // Color equality also compares how the colour was made, so Color.Black does not equal
            // Color.FromArgb(255, 0, 0, 0) although both are opaque black.
            if (ForeColor != objOther.ForeColor) { return false; }
            if (BackColor != objOther.BackColor) { return false; }
            // Uses TomFont's != operator, so two separate font objects with matching manager,
            // family, size, style and unit count as the same.
            if (Font != objOther.Font) { return false; }
            return true;
        }
        /// <summary>
        /// Gets the hash value of the object.
        /// </summary>
        /// <returns>Hash value.</returns>
        public override int GetHashCode()
        {
            return ForeColor.GetHashCode() ^ BackColor.GetHashCode() ^ Font.GetHashCode();
        }
        #endregion
        #region Operators
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="objValue1">Value 1.</param>
        /// <param name="objValue2">Value 2.</param>
        /// <returns>Value indicating whether it is equal.</returns>
        public static bool operator ==(TomTextStyle objValue1, TomTextStyle objValue2)
        {
            // Two nulls are equal, and null never equals an instance.
            if (ReferenceEquals(objValue1, objValue2)) { return true; }
            if (ReferenceEquals(objValue1, null)) { return false; }
            if (ReferenceEquals(objValue2, null)) { return false; }
            return objValue1.Equals(objValue2);
        }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="objValue1">Value 1.</param>
        /// <param name="objValue2">Value 2.</param>
        /// <returns>Value indicating whether it is equal.</returns>
        public static bool operator !=(TomTextStyle objValue1, TomTextStyle objValue2)
        {
            return !(objValue1 == objValue2);
        }
        #endregion
        #region ICloneable
        /// <summary>
        /// Make a duplicate from original.
        /// </summary>
        /// <returns>A copy.</returns>
        object ICloneable.Clone() { return Clone(); }

        /// <summary>
        /// Make a duplicate from original.
        /// </summary>
        /// <returns>A copy.</returns>
        public TomTextStyle Clone()
        {
            // Shallow copy made through the protected constructor. The font object is shared, so
            // disposing it affects the original and the copy alike, while the colours are copied
            // by value.
            return new TomTextStyle()
            {
                m_objFont = m_objFont,
                m_intForeColor = m_intForeColor,
                m_intBackColor = m_intBackColor
            };
        }
        #endregion
    }
}
