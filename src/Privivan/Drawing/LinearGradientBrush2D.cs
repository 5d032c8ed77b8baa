using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using Privivan.Collections;

namespace Privivan.Drawing
{
    /// <summary>Encapsulates a linear gradient fill using the <see cref="LinearGradientBrush"/> as underlying code provider.</summary>
    public sealed class LinearGradientBrush2D : Brush2D
    {
        #region Constructors

        #region PrivateMembers
        private float m_fltAngle;
        private Blend m_objBlend;
        private Boolean m_bGammaCorrection;
        private ColorBlend m_objInterpolationColors;
        private Color[] m_arrLinearColors;
        private WrapMode m_intWrapMode;
        #endregion

        private LinearGradientBrush2D()
        {
        }
        /// <summary>Initializes a new instance of <see cref="LinearGradientBrush2D"/> class with two colors and an angle.</summary>
        /// <param name="intColor1">The first <see cref="Color"/> of the gradient.</param>
        /// <param name="intColor2">The second <see cref="Color"/> of the gradient.</param>
        /// <param name="fltAngle">The angle of the encapsuled <see cref="LinearGradientBrush"/> fill.</param>
        public LinearGradientBrush2D(Color intColor1, Color intColor2, float fltAngle)
        {
            // Only two colours are set here; angle 0 with the default wrap mode from the field.
            m_arrLinearColors = new Color[]{ intColor1, intColor2 };
            m_fltAngle = fltAngle;
        }
        /// <summary>Initializes a new instance of <see cref="LinearGradientBrush2D"/> class with two colors, <see cref="ELinearGradientMode2D"/> is specified.</summary>
        /// <param name="intColor1">The first <see cref="Color"/> of the gradient.</param>
        /// <param name="intColor2">The second <see cref="Color"/> of the gradient.</param>
        /// <param name="intGradientMode">The <see cref="ELinearGradientMode2D"/> instance which is used to determine angle of the encapsuled <see cref="LinearGradientBrush"/> fill.</param>
        public LinearGradientBrush2D(Color intColor1, Color intColor2, ELinearGradientMode2D intGradientMode)
        {
            m_arrLinearColors = new Color[] { intColor1, intColor2 };
            // Each mode maps to a fixed angle in degrees: horizontal 0, vertical 90, forward
            // diagonal 45, backward diagonal 135.
            switch (intGradientMode)
            {
                case ELinearGradientMode2D.Horizontal:
                    m_fltAngle = 0.0f;
                    break;
                case ELinearGradientMode2D.Vertical:
                    m_fltAngle = 90.0f;
                    break;
                case ELinearGradientMode2D.ForwardDiagonal:
                    m_fltAngle = 45.0f;
                    break;
                case ELinearGradientMode2D.BackwardDiagonal:
                    m_fltAngle = 135.0f;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("intGradientMode");
            }
        }
        /// <summary>
        /// This constructor is private but found through reflection by the designer serializer, so
        /// its parameter list must match the type array there.
        /// </summary>
        private LinearGradientBrush2D(Color[] arrLinearColors, float fltAngle, WrapMode intWrapMode, Boolean bGammaCorrection, Blend objBlend, ColorBlend objInterpolationColors)
        {
            m_arrLinearColors = arrLinearColors;
            m_fltAngle = fltAngle;
            m_intWrapMode = intWrapMode;
            m_bGammaCorrection = bGammaCorrection;
            m_objBlend = objBlend;
            m_objInterpolationColors = objInterpolationColors;
        }
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Exposes the native serialization method for Visual Studio designer.</summary>
        /// <param name="objOutInstanceDescriptor"><see cref="InstanceDescriptor"/> used to serialize properties of control.</param>
        /// <returns>True if serialization succeed, else otherwise.</returns>
        protected override bool TryGetInstanceDescriptor(out System.ComponentModel.Design.Serialization.InstanceDescriptor objOutInstanceDescriptor)
        {
            // The arguments follow the private constructor's parameter order: colours, angle, wrap
            // mode, gamma, blend and interpolation colours.
            objOutInstanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(LinearGradientBrush2D).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(Color[]), typeof(float), typeof(WrapMode), typeof(Boolean), typeof(Blend), typeof(ColorBlend) }, null), new object[] { LinearColors, Angle, WrapMode, GammaCorrection, Blend, InterpolationColors}, true);
            return true;
        }
        /// <summary>Deeply clones this <see cref="LinearGradientBrush2D"/>.</summary>
        /// <returns>The deeply-cloned instance of this <see cref="LinearGradientBrush2D"/>.</returns>
        public LinearGradientBrush2D Clone()
        {
            return (LinearGradientBrush2D)base.Clone();
        }
        /// <summary>Implementation of <see cref="CloneableObject.Clone"/>.</summary>
        /// <returns>Return a deep-copy of this instance.</returns>
        protected override CloneableObject CloneCore()
        {
            // Blend, interpolation colours and the colour array are copied, so changing the clone
            // never changes this instance.
            return new LinearGradientBrush2D() { m_fltAngle = Angle, m_objBlend = Blend != null ? Brush2DUtility.Clone(Blend) : null, m_bGammaCorrection = GammaCorrection, m_objInterpolationColors = InterpolationColors != null ? Brush2DUtility.Clone(InterpolationColors) : null, m_arrLinearColors = LinearColors != null ? Privivan.Collections.ArrayUtility.Clone(LinearColors) : null, WrapMode = WrapMode };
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
                Color[] arrLinearColors = m_arrLinearColors;
                if (arrLinearColors != null)
                {
                    for (int intIndex = 0; intIndex < arrLinearColors.Length; intIndex++)
                    {
                        // Any semi-transparent gradient colour makes the fill semi-transparent.
                        if (ColorUtility.IsSemiTransparent(arrLinearColors[intIndex])) { return true; }
                    }
                }
                return base.IsSemiTransparent;
            }
        }
        /// <summary>Gets value which define angle of gradient.</summary>
        public float Angle { get { return m_fltAngle; } }
        /// <summary>Gets or sets a <see cref="Blend"/> that defines positions along the gradient line and specifies the factors that determine the relative intensities of the starting and ending colors at these positions.</summary>
        public Blend Blend
        {
            get { return m_objBlend; }
            set
            {
                if (!ReferenceEquals(value, Blend))
                {
                    m_objBlend = value;
                }
            }
        }
        /// <summary>Gets or sets values which define if <see cref="LinearGradientBrush"/> uses gamma correction.</summary>
        public Boolean GammaCorrection
        {
            get { return m_bGammaCorrection; }
            set
            {
                if (value != GammaCorrection)
                {
                    m_bGammaCorrection = value;
                }
            }
        }
        /// <summary>Gets or sets an array of colors that interpolate between the starting and ending colors of this <see cref="LinearGradientBrush2D"/>, and the positions along the gradient line at which they should be placed.</summary>
        public ColorBlend InterpolationColors
        {
            get { return m_objInterpolationColors; }
            set
            {
                if (!ReferenceEquals(value, InterpolationColors))
                {
                    m_objInterpolationColors = value;
                }
            }
        }
        /// <summary>Gets or sets array ofcolors used as source for gradient.</summary>
        public Color[] LinearColors
        {
            get { return m_arrLinearColors; }
            set
            {
                if (value != LinearColors)
                {
                    m_arrLinearColors = value;
                }
            }
        }
        /// <summary>Gets or sets a <see cref="WrapMode"/>  enumeration that indicates the wrap mode for this <see cref="LinearGradientBrush2D"/>.</summary>
        /// <remarks><em>Values</em>: <stable value="true"/></remarks>
        [DefaultValue(WrapMode.Tile)]
        public WrapMode WrapMode
        {
            get { return m_intWrapMode; }
            set
            {
                if (value != WrapMode)
                {
                    m_intWrapMode = value;
                }
            }
        }
        #endregion
        #endregion

        #region Instance methods
        #region Protected methods
        protected override Brush GetBrushCore(Graphics objGraphics, in RectangleF rcBounds, float fltOuterOpacity, out Boolean bOutDisposeBrush)
        {
            bOutDisposeBrush = true;
            Color[] arrLinearColors = LinearColors;
            // The bounds are normalized first. An empty or zero-size area returns null with no
            // brush, and the callers below skip disposal when the brush is null.
            RectangleF rcValidBounds = RectangleUtility.NormalizeRectangleF(rcBounds);
            if ((rcValidBounds.Width > 0.0f) && (rcValidBounds.Height > 0.0f))
            {
                float fltValidOpacity = Opacity * fltOuterOpacity;
                fltValidOpacity.Clamp(0.0f, 1.0f);

                // The colour array is copied before opacity is applied, so the stored colours keep
                // their own alpha.
                arrLinearColors = (Color[])arrLinearColors.Clone();
                for (int intIndex = 0; intIndex < arrLinearColors.Length; intIndex++)
                {
                    Color intColor = arrLinearColors[intIndex];
                    arrLinearColors[intIndex] = ColorUtility.SetOpacity(intColor, fltValidOpacity);
                }

                // Only the first two colours start the gradient; any further entries are shown
                // only through InterpolationColors.
                LinearGradientBrush objGradientBrush = new LinearGradientBrush(rcValidBounds, arrLinearColors[0], arrLinearColors[1], Angle);
                if (Blend != null)
                {
                    objGradientBrush.Blend = Blend;
                }
                if (GammaCorrection != objGradientBrush.GammaCorrection)
                {
                    objGradientBrush.GammaCorrection = GammaCorrection;
                }
                if (InterpolationColors != null)
                {
                    ColorBlend objValidInterpolationColors = InterpolationColors;
                    // Interpolation colours are rebuilt only below full opacity. At 1 the stored
                    // blend is passed through unchanged.
                    if (fltValidOpacity < 1.0f)
                    {
                        Color[] arrValidInterpolationColors = (Color[])InterpolationColors.Colors.Clone();
                        for (int intIndex = 0; intIndex < arrValidInterpolationColors.Length; intIndex++)
                        {
                            Color intColor = arrValidInterpolationColors[intIndex];
                            arrValidInterpolationColors[intIndex] = ColorUtility.SetOpacity(intColor, fltValidOpacity);
                        }
                        // The positions array is shared with the stored blend; only the colours
                        // are new.
                        objValidInterpolationColors = new ColorBlend() { Positions = InterpolationColors.Positions, Colors = arrValidInterpolationColors };
                    }
                    objGradientBrush.InterpolationColors = objValidInterpolationColors;
                }
                if (WrapMode != objGradientBrush.WrapMode)
                {
                    objGradientBrush.WrapMode = WrapMode;
                }
                return objGradientBrush;
            }
            return null;
        }
        /// <summary>Fills the interior of a <see cref="GraphicsPath"/> using this <see cref="LinearGradientBrush2D"/>.</summary>
        /// <param name="objGraphics">Surface used to give context.</param>
        /// <param name="objPath"><see cref="GraphicsPath"/> to be filled.</param>
        public override void FillPath(Graphics objGraphics, GraphicsPath objPath)
        {
            RectangleF rcBounds = objPath.GetBounds();
            bool bOutDispose;
            Brush objBrush = GetBrush(objGraphics, rcBounds, 1.0f, out bOutDispose);
            try
            {
                objGraphics.FillPath(objBrush, objPath);
            }
            finally
            {
                if (objBrush != null)
                {
                    if (bOutDispose)
                    {
                        objBrush.Dispose();
                    }
                    objBrush = null;
                }
            }
        }
        /// <summary>Fills the interior of a <see cref="GraphicsPath"/> using this <see cref="Path2D"/>.</summary>
        /// <param name="objGraphics">Surface used to give context.</param>
        /// <param name="objPath"><see cref="Path2D"/> to be filled.</param>
        public override void FillPath(Graphics objGraphics, Path2D objPath)
        {
            RectangleF rcBounds = objPath.GetBounds();
            bool bOutDispose;
            Brush objBrush = GetBrush(objGraphics, rcBounds, 1.0f, out bOutDispose);
            try
            {
                objGraphics.FillPath(objBrush, objPath);
            }
            finally
            {
                if (objBrush != null)
                {
                    if (bOutDispose)
                    {
                        objBrush.Dispose();
                    }
                    objBrush = null;
                }
            }
        }
        /// <summary>Fills the interior of polygon using this <see cref="LinearGradientBrush2D"/>.</summary>
        /// <param name="objGraphics">Surface used to give context.</param>
        /// <param name="arrPoints">Points which construct a polygon.</param>
        /// <param name="intFillMode"><see cref="FillMode"/> used to fill polygon.</param>
        public override void FillPolygon(Graphics objGraphics, PointF[] arrPoints, FillMode intFillMode)
        {
            RectangleF rcBounds = arrPoints.GetNormalizedBoundsF();
            bool bOutDispose;
            // GetBrushCore is called directly here, while the FillPath overloads go through
            // GetBrush.
            Brush objBrush = GetBrushCore(objGraphics, rcBounds, 1.0f, out bOutDispose);
            try
            {
                objGraphics.FillPolygon(objBrush, arrPoints, intFillMode);
            }
            finally
            {
                if (objBrush != null)
                {
                    if (bOutDispose)
                    {
                        objBrush.Dispose();
                    }
                    objBrush = null;
                }
            }
        }
        /// <summary>Dispose this <see cref="Brush2D"/>.</summary>
        /// <param name="bIsDisposing">An boolean which idicate if dispose is called explicitly.</param>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objBlend = null;
                    m_objInterpolationColors = null;
                    m_arrLinearColors = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
        #endregion
        #endregion
    }
}
