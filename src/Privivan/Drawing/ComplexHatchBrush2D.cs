using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Privivan.Drawing
{
    /// <summary>
    /// Encapsulates a complex hatch fill which has a foreground which is hatched style based on a background, that this hatch can be scaled in size factor.
    /// </summary>
    /// <remarks>
    /// 	<para><b>The returned brush is not guaranteed to be immutable.</b> Developers <b>must</b> use <see cref="GetBrush(Graphics, RectangleF, float, out bool)"/> or <see cref="GetBrush(Graphics, GraphicsPath)"/> to get an instance they can <i>safely</i> use.</para>
    /// </remarks>
    public sealed class ComplexHatchBrush2D : CachedTextureBrush2D
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="ComplexHatchBrush2D"/> class just with a foreground <see cref="Brush"/> and a style.
        /// </summary>
        /// <param name="intHatchStyle">The style of this <see cref="ComplexHatchBrush2D"/>.</param>
        /// <param name="objForegroundBrush">The foreground <see cref="Brush"/> of this hatch fill.</param>
        /// <param name="intForegroundWidthInPixels">The width in pixels of the foreground of this <see cref="ComplexHatchBrush2D"/>.</param>
        public ComplexHatchBrush2D(HatchStyle intHatchStyle, Brush2D objForegroundBrush, int intForegroundWidthInPixels) : this(intHatchStyle, objForegroundBrush, intForegroundWidthInPixels, null, 0) { }

        #region PrivateMembers
        private HatchStyle m_intHatchStyle = HatchStyle.Cross;
        private int m_intForegroundWidthInPixels = 1;
        private int m_intBackgroundWidthInPixels = 1;
        #endregion

        /// <summary>
        /// Initializes a new instance of <see cref="ComplexHatchBrush2D"/> class with a foreground, a background <see cref="Brush"/> and a style.
        /// </summary>
        /// <param name="intHatchStyle">The style of this <see cref="ComplexHatchBrush2D"/>.</param>
        /// <param name="objForegroundBrush">The foreground <see cref="Brush"/> of this hatch fill.</param>
        /// <param name="intForegroundWidthInPixels">The width in pixels of the foreground of this <see cref="ComplexHatchBrush2D"/>.</param>
        /// <param name="objBackgroundBrush">The background brush used in this <see cref="ComplexHatchBrush2D"/>.</param>
        /// <param name="intBackgroundWidthInPixels">The width in pixels of the background of this <see cref="ComplexHatchBrush2D"/>.</param>
        public ComplexHatchBrush2D(HatchStyle intHatchStyle, Brush2D objForegroundBrush, int intForegroundWidthInPixels, Brush2D objBackgroundBrush, int intBackgroundWidthInPixels)
        {
            HatchStyle = intHatchStyle;
            ForegroundBrush = objForegroundBrush;
            ForegroundWidthInPixels = intForegroundWidthInPixels;
            BackgroundBrush = objBackgroundBrush;
            BackgroundWidthInPixels = intBackgroundWidthInPixels;
        }
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>
        /// Implementation of <see cref="CloneableObject.Clone"/>.
        /// </summary>
        /// <returns>Return a deep-copy of this instance.</returns>
        protected override CloneableObject CloneCore()
        {
            // Both inner fills are cloned, so the copy never shares fills with this instance.
            Brush2D objClonedForegroundBrush = ForegroundBrush != null ? (Brush2D)ForegroundBrush.Clone() : null;
            Brush2D objClonedBackgroundBrush = BackgroundBrush != null ? (Brush2D)BackgroundBrush.Clone() : null;
            return new ComplexHatchBrush2D(HatchStyle, objClonedForegroundBrush, ForegroundWidthInPixels, objClonedBackgroundBrush, BackgroundWidthInPixels);
        }
        #endregion
        #endregion

        #region Instance properties
        #region Public properties
        /// <summary>
        /// Gets if this <see cref="Brush2D"/> is semi-transparent.
        /// </summary>
        public override bool IsSemiTransparent
        {
            get
            {
                Brush2D fg = ForegroundBrush;
                if (fg != null && fg.IsSemiTransparent) { return true; }
                Brush2D bg = BackgroundBrush;
                if (bg != null && bg.IsSemiTransparent) { return true; }
                // Any semi-transparent inner fill makes the whole hatch semi-transparent.
                return base.IsSemiTransparent;
            }
        }
        /// <summary>
        /// Gets if this <see cref="Brush2D"/> instance support <see cref="Brush2D.Opacity"/>.
        /// </summary>
        protected internal override bool SupportsOpacity
        {
            get
            {
                Brush2D brushF = ForegroundBrush;
                // Opacity is supported only when both fills exist and both support it.
                if (brushF == null) { return false; }
                Brush2D brushB = BackgroundBrush;
                if (brushB == null) { return false; }
                return brushF.SupportsOpacity && brushB.SupportsOpacity;
            }
        }
        /// <summary>
        /// Gets the style of the <see cref="ComplexHatchBrush2D"/>.
        /// </summary>
        public HatchStyle HatchStyle
        {
            get { return m_intHatchStyle; }
            private set { m_intHatchStyle = value; }
        }
        /// <summary>
        /// Gets the foreground <see cref="Brush"/> used in this <see cref="ComplexHatchBrush2D"/>.
        /// </summary>
        public Brush2D ForegroundBrush
        {
            get { return m_objForegroundBrush; }
            private set { m_objForegroundBrush = value; }
        }
        /// <summary>
        /// Gets the background brush used in this <see cref="ComplexHatchBrush2D"/>.
        /// </summary>
        public Brush2D BackgroundBrush
        {
            get { return m_objBackgroundBrush; }
            private set { m_objBackgroundBrush = value; }
        }
        /// <summary>
        /// Gets the width in pixels of the foreground used in this <see cref="ComplexHatchBrush2D"/>.
        /// </summary>
        public int ForegroundWidthInPixels
        {
            get { return m_intForegroundWidthInPixels; }
            private set { m_intForegroundWidthInPixels = value; }
        }
        /// <summary>
        /// Gets the width in pixels of the background used in this <see cref="ComplexHatchBrush2D"/>.
        /// </summary>
        public int BackgroundWidthInPixels
        {
            get { return m_intBackgroundWidthInPixels; }
            private set { m_intBackgroundWidthInPixels = value; }
        }
        #endregion
        #region Protected properties
        #endregion
        #region Private properties
        private Brush2D m_objBackgroundBrush;
        private Brush2D m_objForegroundBrush;
        #endregion
        #endregion

        #region Instance methods
        #region Protected methods
        /// <summary>Creates the <see cref="Brush"/> which draws the hatch.</summary>
        /// <returns>Returns a <see cref="TextureBrush"/> holding the hatch pattern, or the single internal <see cref="Brush"/> when only one of them is set. The returned value is never <see langword="null"/>.</returns>
        protected override Brush CreateBrushInstance(float fltOuterOpacity)
        {
            bool bOutForegroundDispose,bOutBackgroundDispose;
            float fltValidOpacity = Opacity * fltOuterOpacity;
            
            // With neither fill set there is nothing to draw, so a fully transparent solid brush
            // stands in and callers still get a non-null brush.
            if ((BackgroundBrush == null) && (ForegroundBrush == null)) { return new SolidBrush(Color.Transparent); }

            // Only the foreground is set and the background has no width: the single fill is used
            // directly instead of building a hatch tile.
            if ((ForegroundBrush != null) && (BackgroundBrush == null) && (BackgroundWidthInPixels <= 0.0f))
            {
                Brush objSingleBrushF;
                try
                {
                    // The 20 by 20 rectangle is only a sizing hint for the inner fill; the result
                    // is not tied to any real bounds.
                    objSingleBrushF = ForegroundBrush.GetBrush(null, new RectangleF(0.0f, 0.0f, 20.0f, 20.0f), fltValidOpacity, out bOutForegroundDispose);
                    // A brush the inner fill still owns is cloned, so the caller always gets an
                    // instance it may dispose.
                    if (!bOutForegroundDispose) { return (Brush)objSingleBrushF.Clone(); }
                    return objSingleBrushF;
                }
                finally
                {
                    objSingleBrushF = null;
                }
            }
            // Mirror of the foreground-only case: only the background is set and the foreground
            // has no width.
            if ((BackgroundBrush != null) && (ForegroundBrush == null) && (ForegroundWidthInPixels <= 0.0f))
            {
                Brush objSingleBrushB;
                try
                {
                    objSingleBrushB = BackgroundBrush.GetBrush(null, new RectangleF(0.0f, 0.0f, 20.0f, 20.0f), fltValidOpacity, out bOutBackgroundDispose);
                    if (!bOutBackgroundDispose) { return (Brush)objSingleBrushB.Clone(); }
                    return objSingleBrushB;
                }
                finally
                {
                    objSingleBrushB = null;
                }
            }

            float fltForegroundWidthInPixels = ForegroundWidthInPixels;
            float fltBackgroundWidthInPixels = BackgroundWidthInPixels;

            // One tile side is the stripe period, foreground plus background width, times the
            // square root of two, because the stripes run at 45 degrees. Widths 2 and 3 give (2 +
            // 3) * 1.414, about 7.07 pixels.
            float fltParallelWidth = ((fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * (float)Math.Sqrt(2.0));

            // Lines start one period before the tile and end one period after it, so the stripes
            // cover the corners and the tile repeats without gaps.
            float fltFromForwardX = -fltParallelWidth;
            float fltToForwardX = fltParallelWidth;
            float fltIterForward = ((fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * (float)Math.Sqrt(2.0));
            float fltStepSizeForward = fltIterForward;
            float fltFromForwardY = fltParallelWidth + 0.5f;
            float fltToForwardY = fltParallelWidth + 0.5f;
            // Each line is stretched by half a period past both ends, so its thick end caps fall
            // outside the tile and leave no visible notches.
            float fltForwardDiagonalPaddingHack = (fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * 0.5f * (float)Math.Sqrt(2.0);

            Brush objBrushF;
            Brush objBrushB;
            try
            {
                // The inner fills are sized to one tile. A null fill gives no brush, and its
                // stripe is then left undrawn.
                objBrushF = Brush2D.GetBrush(ForegroundBrush, null, new RectangleF(0.0f, 0.0f, fltParallelWidth, fltParallelWidth), fltValidOpacity, out bOutForegroundDispose);
                objBrushB = Brush2D.GetBrush(BackgroundBrush, null, new RectangleF(0.0f, 0.0f, fltParallelWidth, fltParallelWidth), fltValidOpacity, out bOutBackgroundDispose);
                try
                {
                    Pen objForegroundPen = objBrushF != null ? new Pen(objBrushF, fltForegroundWidthInPixels) : null;
                    Pen objBackgroundPen = objBrushB != null ? new Pen(objBrushB, fltBackgroundWidthInPixels) : null;
                    try
                    {
                        // The tile side is rounded to whole pixels for the metafile. In the 7.07
                        // example this gives 7.
                        int intParallelWidth = (int)(fltParallelWidth + 0.5f);
                        using (Metafile objImage = MetafileFactory.CreateMetafile(intParallelWidth, intParallelWidth))
                        {
                            using (Graphics objGraphics = Graphics.FromImage(objImage))
                            {
                                // This runs before any drawing, so stripe widths are taken in
                                // pixels whatever the metafile's resolution.
                                MetafileUtility.AdjustDpi(objImage, objGraphics);

                                objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                                objGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                switch (HatchStyle)
                                {
                                    case HatchStyle.ForwardDiagonal:
                                        for (float fltCurrentIndex = fltFromForwardX; fltCurrentIndex <= fltToForwardX; fltCurrentIndex += fltStepSizeForward)
                                        {
                                            if (objBackgroundPen != null)
                                            {
                                                objGraphics.DrawLine(objBackgroundPen, new PointF(fltCurrentIndex - fltForwardDiagonalPaddingHack, fltFromForwardY + fltForwardDiagonalPaddingHack), new PointF(fltCurrentIndex + fltIterForward + fltForwardDiagonalPaddingHack, -fltForwardDiagonalPaddingHack));
                                            }

                                            if (objForegroundPen != null)
                                            {
                                                // The foreground line is shifted by half a period
                                                // along the diagonal, so it fills the space between
                                                // two background bands.
                                                objGraphics.DrawLine(objForegroundPen, new PointF(fltCurrentIndex - fltForwardDiagonalPaddingHack + (fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * 0.5f * (float)Math.Sqrt(2.0), fltFromForwardY + fltForwardDiagonalPaddingHack), new PointF(fltCurrentIndex + fltIterForward + fltForwardDiagonalPaddingHack + (fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * 0.5f * (float)Math.Sqrt(2.0), -fltForwardDiagonalPaddingHack));
                                            }
                                        }
                                        break;

                                    case HatchStyle.BackwardDiagonal:
                                        for (float fltCurrentIndex = fltFromForwardX; fltCurrentIndex <= fltToForwardX; fltCurrentIndex += fltStepSizeForward)
                                        {
                                            if (objBackgroundPen != null)
                                            {
                                                objGraphics.DrawLine(objBackgroundPen, new PointF(fltCurrentIndex - fltForwardDiagonalPaddingHack, -fltForwardDiagonalPaddingHack), new PointF(fltCurrentIndex + fltIterForward + fltForwardDiagonalPaddingHack, fltFromForwardY + fltForwardDiagonalPaddingHack));
                                            }

                                            if (objForegroundPen != null)
                                            {
                                                objGraphics.DrawLine(objForegroundPen, new PointF(fltCurrentIndex - fltForwardDiagonalPaddingHack + (fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * 0.5f * (float)Math.Sqrt(2.0), -fltForwardDiagonalPaddingHack), new PointF(fltCurrentIndex + fltIterForward + fltForwardDiagonalPaddingHack + (fltBackgroundWidthInPixels + fltForegroundWidthInPixels) * 0.5f * (float)Math.Sqrt(2.0), fltFromForwardY + fltForwardDiagonalPaddingHack));
                                            }
                                        }
                                        break;

                                    // Only the two diagonal styles are built. Any other style
                                    // throws, so the constructor accepts styles that fail later
                                    // when drawn.
                                    default:
                                        throw new NotSupportedException("Not supported HatchStyle!");
                                }
                            }
                            // The texture brush is made while the metafile is still open; the
                            // using block disposes the metafile afterwards.
                            return new TextureBrush(objImage, WrapMode.Tile);
                        }
                    }
                    finally
                    {
                        if (objForegroundPen != null) { objForegroundPen.Dispose(); objForegroundPen = null; }
                        if (objBackgroundPen != null) { objBackgroundPen.Dispose(); objBackgroundPen = null; }
                    }
                }
                finally
                {
                    // Inner brushes are disposed only when their fills said so; brushes the fills
                    // still own are just released.
                    if (objBrushF != null)
                    {
                        if (bOutForegroundDispose) { objBrushF.Dispose(); }
                        objBrushF = null;
                    }
                    if (objBrushB != null)
                    {
                        if (bOutBackgroundDispose) { objBrushB.Dispose(); }
                        objBrushB = null;
                    }
                }
            }
            finally
            {
                objBrushF = null;
                objBrushB = null;
            }
        }

        /// <summary>Dispose this <see cref="Brush2D"/>.</summary>
        /// <param name="bIsDisposing">An boolean which idicate if dispose is called explicitly.</param>
        protected override void Dispose(Boolean bIsDisposing)
        {
            // The inner fills belong to this instance and are disposed with it, so callers must
            // not share a fill between two hatches.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objForegroundBrush != null) { m_objForegroundBrush.Dispose(); m_objForegroundBrush = null; }
                    if (m_objBackgroundBrush != null) { m_objBackgroundBrush.Dispose(); m_objBackgroundBrush = null; }
                }
            }
            base.Dispose(bIsDisposing);
        }
        #endregion
        #endregion
    }
}
