using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
    /// <summary>Encapsulates a <see cref="HatchBrush"/>.</summary>
    public sealed class HatchBrush2D : CachedBrush2D
    {
        #region Constructors
        /// <summary>Initializes a new instance of <see cref="HatchBrush2D"/> class with given <see cref="HatchStyle"/> and foreground color.</summary>
        /// <param name="intHatchStyle"><see cref="HatchStyle"/> value which define rule to fill area.</param>
        /// <param name="intForegroundColor">Foreground color used to fill area.</param>
        public HatchBrush2D(HatchStyle intHatchStyle, Color intForegroundColor) : this(intHatchStyle, intForegroundColor, Color.Transparent) { }

        #region PrivateMembers
        private Color m_intBackgroundColor = Color.Transparent;
        private Color m_intForegroundColor = Color.Transparent;
        private HatchStyle m_intHatchStyle = HatchStyle.Cross;
        #endregion

        /// <summary>Initializes a new instance of <see cref="HatchBrush2D"/> class with given <see cref="HatchStyle"/> and foreground and background color.</summary>
        /// <param name="intHatchStyle"><see cref="HatchStyle"/> value which define rule to fill area.</param>
        /// <param name="intForegroundColor">Foreground color used to fill area.</param>
        /// <param name="intBackgroundColor">Background color used to fill area.</param>
        public HatchBrush2D(HatchStyle intHatchStyle, Color intForegroundColor, Color intBackgroundColor)
        {
            HatchStyle = intHatchStyle;
            ForegroundColor = intForegroundColor;
            BackgroundColor = intBackgroundColor;
        }
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Implementation of <see cref="CloneableObject.Clone"/>.</summary>
        /// <returns>Return a deep-copy of this instance.</returns>
        protected override CloneableObject CloneCore()
        {
            return new HatchBrush2D(HatchStyle, ForegroundColor, BackgroundColor);
        }
        #endregion
        #endregion

        #region Instance properties
        #region Public properties
        /// <summary>Gets if this <see cref="Brush2D"/> is semi-transparent.</summary>
        public override bool IsSemiTransparent
        {
            get
            {
                // Either colour being semi-transparent makes the whole fill semi-transparent.
                if (ColorUtility.IsSemiTransparent(ForegroundColor)) { return true; }
                if (ColorUtility.IsSemiTransparent(BackgroundColor)) { return true; }
                return base.IsSemiTransparent;
            }
        }
        /// <summary>Gets the <see cref="HatchStyle"/> of this <see cref="HatchBrush2D"/>.</summary>
        public HatchStyle HatchStyle
        {
            get { return m_intHatchStyle; }
            private set { m_intHatchStyle = value; }
        }
        /// <summary>Gets the foreground color to draw hatch.</summary>
        public Color ForegroundColor
        {
            get { return m_intForegroundColor; }
            private set { m_intForegroundColor = value; }
        }
        /// <summary>Gets the background color to draw bounding area.</summary>
        public Color BackgroundColor
        {
            get { return m_intBackgroundColor; }
            private set { m_intBackgroundColor = value; }
        }
        #endregion
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Creates a <see cref="HatchBrush"/>.</summary>
        /// <returns>Returns the <see cref="HatchBrush"/> used when an internal <see cref="HatchBrush"/> needs to be instantiated. The returned value is never <see langword="null"/>.</returns>
        protected override Brush CreateBrushInstance(float fltOuterOpacity)
        {
            float fltValidOpacity = Opacity * fltOuterOpacity;
            Color intValidBackgroundColor = ColorUtility.SetOpacity(BackgroundColor, fltValidOpacity);
            Color intValidForegroundColor = ColorUtility.SetOpacity(ForegroundColor, fltValidOpacity);
            // Once opacity is applied, equal colours would draw a uniform area, so a solid brush
            // is used instead of a hatch.
            if (intValidBackgroundColor == intValidForegroundColor) { return new SolidBrush(intValidBackgroundColor); }
            // A transparent background is passed on as transparent, so the gaps between hatch
            // lines stay empty; the one-colour HatchBrush constructor would paint them black.
            if (ColorUtility.IsTransparent(intValidBackgroundColor)) { return new System.Drawing.Drawing2D.HatchBrush(HatchStyle, intValidForegroundColor, Color.Transparent); }
            return new System.Drawing.Drawing2D.HatchBrush(HatchStyle, intValidForegroundColor, intValidBackgroundColor);
        }
        #endregion
        #endregion
    }
}
