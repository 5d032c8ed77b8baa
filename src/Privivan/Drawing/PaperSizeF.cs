/*
 * Models a paper size as a width and height in a scale unit, tagged with a PaperKind, and provides
 * a catalogue of ISO A, B and C series, North American and photo sizes. For list items, one shared
 * routine either paints or just measures a small page icon next to two stacked text lines (name,
 * then size string), so measured and painted layouts agree. Equality and hashing are keyed on
 * RawKind, and dimensions are compared only when the kind resolves to Custom. Orientation is
 * applied by swapping width and height when producing bounds, sizes and printable areas. Static
 * lookups search a list by raw kind, then by resolved kind, and one overload then falls back to
 * converted dimensions.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

using Privivan.Globalization;

namespace Privivan.Drawing
{
    /// <summary>
    /// The debugger shows the type name and ToString, which uses the current culture and the
    /// default scale unit.
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, {ToString()}")]
    public class PaperSizeF : ScaleUnitSizeF, IItemWithEnumValue<PaperKind>, IEquatable<PaperSizeF>
    {
        #region Public Fields

        /// <summary>
        /// Matches the Letter default given to RawKind and to the DefaultValue attributes on
        /// RawKind and Kind.
        /// </summary>
        public const PaperKind DefaultPaperKind = PaperKind.Letter;

        /// <summary>
        /// Sizes are stored width first and portrait. Sizes with no matching PaperKind member are
        /// tagged Custom, so Equals tells them apart by dimensions: A0 (841 x 1189) and A1 (594 x
        /// 841) are both Custom but not equal.
        /// </summary>
        public static readonly PaperSizeF A0x4 = new PaperSizeF(1682f, 2378f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF A0x2 = new PaperSizeF(1189f, 1682f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF A0 = new PaperSizeF(841f, 1189f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF A1 = new PaperSizeF(594f, 841f, EScaleUnit.Millimeter, PaperKind.Custom);

        /// <summary>
        /// A2 is also the reference size that both icon painters scale other papers against.
        /// </summary>
        public static readonly PaperSizeF A2 = new PaperSizeF(420f, 594f, EScaleUnit.Millimeter, PaperKind.A2);

        public static readonly PaperSizeF A3 = new PaperSizeF(297f, 420f, EScaleUnit.Millimeter, PaperKind.A3);

        public static readonly PaperSizeF A4 = new PaperSizeF(210f, 297f, EScaleUnit.Millimeter, PaperKind.A4);

        public static readonly PaperSizeF A5 = new PaperSizeF(148f, 210f, EScaleUnit.Millimeter, PaperKind.A5);

        public static readonly PaperSizeF A6 = new PaperSizeF(105f, 148f, EScaleUnit.Millimeter, PaperKind.A6);

        public static readonly PaperSizeF A7 = new PaperSizeF(74f, 105f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF A8 = new PaperSizeF(52f, 74f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF A9 = new PaperSizeF(37f, 52f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF A10 = new PaperSizeF(26f, 37f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B0x4 = new PaperSizeF(2000f, 2828f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B0x2 = new PaperSizeF(1414f, 2000f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B0 = new PaperSizeF(1000f, 1414f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B1 = new PaperSizeF(707f, 1000f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B2 = new PaperSizeF(500f, 707f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B3 = new PaperSizeF(353f, 500f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B4 = new PaperSizeF(250f, 353f, EScaleUnit.Millimeter, PaperKind.B4);

        public static readonly PaperSizeF B5 = new PaperSizeF(176f, 250f, EScaleUnit.Millimeter, PaperKind.B5);

        public static readonly PaperSizeF B6 = new PaperSizeF(125f, 176f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B7 = new PaperSizeF(88f, 125f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B8 = new PaperSizeF(62f, 88f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B9 = new PaperSizeF(44f, 62f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF B10 = new PaperSizeF(31f, 44f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C0 = new PaperSizeF(917f, 1297f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C1 = new PaperSizeF(648f, 917f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C2 = new PaperSizeF(458f, 648f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C3 = new PaperSizeF(324f, 458f, EScaleUnit.Millimeter, PaperKind.C3Envelope);

        public static readonly PaperSizeF C4 = new PaperSizeF(229f, 324f, EScaleUnit.Millimeter, PaperKind.C4Envelope);

        public static readonly PaperSizeF C5 = new PaperSizeF(162f, 229f, EScaleUnit.Millimeter, PaperKind.C5Envelope);

        public static readonly PaperSizeF C6 = new PaperSizeF(114f, 162f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C7 = new PaperSizeF(81f, 114f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C8 = new PaperSizeF(57f, 81f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C9 = new PaperSizeF(40f, 57f, EScaleUnit.Millimeter, PaperKind.Custom);

        public static readonly PaperSizeF C10 = new PaperSizeF(28f, 40f, EScaleUnit.Millimeter, PaperKind.Custom);

        /// <summary>
        /// These sizes are kept in inches and are converted only when a caller asks for another
        /// unit.
        /// </summary>
        public static readonly PaperSizeF Letter = new PaperSizeF(8.5f, 11f, EScaleUnit.Inch, PaperKind.Letter);

        public static readonly PaperSizeF Legal = new PaperSizeF(8.5f, 14f, EScaleUnit.Inch, PaperKind.Legal);

        public static readonly PaperSizeF JuniorLegal = new PaperSizeF(8f, 5f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF Tabloid = new PaperSizeF(11f, 17f, EScaleUnit.Inch, PaperKind.Tabloid);

        public static readonly PaperSizeF Executive = new PaperSizeF(7.25f, 10.5f, EScaleUnit.Inch, PaperKind.Executive);

        public static readonly PaperSizeF Statement = new PaperSizeF(5.5f, 8.5f, EScaleUnit.Inch, PaperKind.Statement);

        public static readonly PaperSizeF Ledger = new PaperSizeF(17f, 11f, EScaleUnit.Inch, PaperKind.Ledger);

        public static readonly PaperSizeF Folio = new PaperSizeF(8.5f, 13f, EScaleUnit.Inch, PaperKind.Folio);

        /// <summary>
        /// Every photo size is Custom, so they compare by dimensions. PhotoS11R has Tabloid's 11 x
        /// 17 but is not equal to Tabloid, because the RawKind values differ before any size is
        /// compared.
        /// </summary>
        public static readonly PaperSizeF Photo5R = new PaperSizeF(5f, 7f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF Photo6R = new PaperSizeF(6f, 8f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF Photo8R = new PaperSizeF(8f, 10f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF PhotoS8R = new PaperSizeF(8f, 12f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF Photo10R = new PaperSizeF(10f, 12f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF PhotoS10R = new PaperSizeF(10f, 15f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF Photo11R = new PaperSizeF(11f, 14f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF PhotoS11R = new PaperSizeF(11f, 17f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF Photo12R = new PaperSizeF(12f, 15f, EScaleUnit.Inch, PaperKind.Custom);

        public static readonly PaperSizeF PhotoS12R = new PaperSizeF(12f, 18f, EScaleUnit.Inch, PaperKind.Custom);
        #endregion

        #region Public Methods

        /// <summary>
        /// Draws a white, black-outlined page fitted into rcBounds with the paper's aspect ratio.
        /// Papers at least as large as A2 fill the box, and smaller ones shrink by their longest
        /// side relative to A2. Example: A4 (longest side 297) against A2 (594) gives 0.5; in a 40
        /// x 40 box the fit scale is min(40/210, 40/297) ≈ 0.1347, so the page is about 14.1 x 20
        /// and centred.
        /// </summary>
        public void DrawIcon(Graphics objGraphics, in RectangleF rcBounds)
        {
            if ((rcBounds.Width > 0) && (rcBounds.Height > 0))
            {
                // A2 is converted into this paper's unit so that the ratio below compares lengths
                // in the same unit.
                SizeF szA2Size = A2.ConvertTo(this.Unit, null);
                // Longest side against longest side, capped at 1, so A2, A1, A0 and larger all
                // draw at full box size.
                float fltImageScale = (float)Math.Min(1, Math.Max(this.Width, this.Height) / Math.Max(szA2Size.Width, szA2Size.Height));
                float fltScale = Math.Min(rcBounds.Width / this.Width, rcBounds.Height / this.Height);
                var szImageSize = new SizeF((float)(this.Width * fltScale) * fltImageScale, (float)(this.Height * fltScale) * fltImageScale);

                // Guards the drawing calls against a degenerate result, such as a paper with a
                // zero dimension.
                if ((szImageSize.Width > 0) && (szImageSize.Height > 0))
                {
                    var rcImageBounds = new RectangleF(rcBounds.X + (float)((rcBounds.Width - szImageSize.Width) / 2), rcBounds.Y + (float)((rcBounds.Height - szImageSize.Height) / 2),
                                                       szImageSize.Width, szImageSize.Height);

                    // Antialiasing is switched off so the outline lands on whole pixels. The
                    // previous mode is put back so a caller's mode (AntiAlias from
                    // DrawOrMeasureInternal) still applies to its later text drawing.
                    var previousSmoothingMode = objGraphics.SmoothingMode;
                    objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    objGraphics.FillRectangle(Brushes.White, rcImageBounds);
                    objGraphics.DrawRectangle(Pens.Black, rcImageBounds.X, rcImageBounds.Y, rcImageBounds.Width, rcImageBounds.Height);
                    objGraphics.SmoothingMode = previousSmoothingMode;
                }
            }
        }

        /// <summary>
        /// Draws into a square of fltMaximumIconSizeInPixels at pntLocation. The rectangle always
        /// has A2's proportions and is scaled down by the smaller per-axis ratio to A2. Example
        /// with A4 and 40 px: both ratios are 0.5, A2 is taller, so the base is 28.28 x 40 and the
        /// image 14.14 x 20; floor and ceiling then give an offset of (12, 10) and a size of 15 x
        /// 20.
        /// </summary>
        public void DrawIcon_OLD(Graphics objGraphics, in PointF pntLocation, float fltMaximumIconSizeInPixels)
        {
            if (fltMaximumIconSizeInPixels > 0)
            {
                //Sizing images like other images: images are scaled down but not scaled up
                SizeF szA2Size = A2.ConvertTo(this.Unit, null);
                // Each ratio is capped at 1, so papers larger than A2 on an axis are not scaled
                // up.
                float fltImageScaleForWidth = (float)Math.Min(1, this.Width / szA2Size.Width);
                float fltImageScaleForHeight = (float)Math.Min(1, this.Height / szA2Size.Height);
                float fltImageScale = (float)Math.Min(fltImageScaleForWidth, fltImageScaleForHeight);
                //Enhanced readability over any good practice: know your standard paper size
                float fltPaperWidth = (szA2Size.Width < szA2Size.Height ? fltMaximumIconSizeInPixels * (szA2Size.Width / szA2Size.Height) : fltMaximumIconSizeInPixels);
                float fltPaperHeight = (szA2Size.Width < szA2Size.Height ? fltMaximumIconSizeInPixels : fltMaximumIconSizeInPixels * (szA2Size.Height / szA2Size.Width));
                var szImageSize = new SizeF(fltPaperWidth * fltImageScale, fltPaperHeight * fltImageScale);

                if ((szImageSize.Width > 0) && (szImageSize.Height > 0))
                {
                    // The offsets are floored and the sizes are ceiled so the rectangle snaps to
                    // whole pixels and is never smaller than computed.
                    var rcImageBounds = new RectangleF(pntLocation.X + (float)Math.Floor((fltMaximumIconSizeInPixels - szImageSize.Width) / 2), pntLocation.Y + (float)Math.Floor((fltMaximumIconSizeInPixels - szImageSize.Height) / 2),
                                                       (float)Math.Ceiling(szImageSize.Width), (float)Math.Ceiling(szImageSize.Height));

                    var previousSmoothingMode = objGraphics.SmoothingMode;
                    objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    objGraphics.FillRectangle(Brushes.White, rcImageBounds);
                    objGraphics.DrawRectangle(Pens.Black, rcImageBounds.X, rcImageBounds.Y, rcImageBounds.Width, rcImageBounds.Height);
                    objGraphics.SmoothingMode = previousSmoothingMode;
                }
            }
        }

        /// <summary>
        /// Shared by Draw and Measure so both follow one layout. A square icon whose side is the
        /// row height sits at the left. The text column starts after the icon plus padding, with
        /// the name above the size string and the pair centred vertically. When bShouldPaint is
        /// false, nothing is drawn but the same measurements produce the returned bounds.
        /// </summary>
        private RectangleF DrawOrMeasureInternal(Graphics objGraphics, in RectangleF rcItemBounds, float fltImagePadding, Font objFont, StringFormat objFormat, DrawItemState intItemState, EScaleUnit intDisplayUnit, System.Globalization.CultureInfo objCulture, bool bShouldPaint)
        {
            if ((rcItemBounds.Width > 0) && (rcItemBounds.Height > 0))
            {
                // The icon is square, with its side taken from the row height.
                float fltImageSize = rcItemBounds.Height;

                var previousSmoothingMode = objGraphics.SmoothingMode;
                // AntiAlias is for the text. DrawIcon switches to None for its rectangle and then
                // returns to this mode.
                objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                if (bShouldPaint)
                {
                    //Paint icon
                    this.DrawIcon(objGraphics, new RectangleF(rcItemBounds.Location, new SizeF(fltImageSize, fltImageSize)));
                }
                //Paint text
                //1. Measure
                string strName = this.GetName(objCulture);
                string strSizeString = this.GetSizeString(objCulture, intDisplayUnit);
                // A null or empty string is neither measured nor drawn, so it adds zero height and
                // width to the layout.
                bool bHasName = !string.IsNullOrEmpty(strName);
                bool bHasSizeString = !string.IsNullOrEmpty(strSizeString);
                var szNameMeasure = SizeF.Empty;
                var szSizeStringMeasure = SizeF.Empty;
                if (bHasName)
                {
                    szNameMeasure = objGraphics.MeasureString(strName, objFont, new RectangleF(rcItemBounds.Left + (fltImageSize + fltImagePadding), rcItemBounds.Top,
                                                                                               rcItemBounds.Width - (fltImageSize + fltImagePadding), rcItemBounds.Height).Size,
                                                              objFormat);
                }
                if (bHasSizeString)
                {
                    // The size string is measured in the height left after the name, so the two
                    // lines share one row.
                    szSizeStringMeasure = objGraphics.MeasureString(strSizeString, objFont, new RectangleF(rcItemBounds.Left + (fltImageSize + fltImagePadding), rcItemBounds.Top,
                                                                                                           rcItemBounds.Width - (fltImageSize + fltImagePadding), rcItemBounds.Height - szNameMeasure.Height).Size,
                                                                    objFormat);
                }
                // Vertical offset that centres the stacked lines in the row. Example: a row height
                // of 40 with lines of 15 and 13 gives (40 - 15 - 13) / 2 = 6, so the name starts 6
                // below the top and the size string 21 below. The offset goes negative when the
                // text is taller than the row.
                float fltTextHorzCenterOffset = (rcItemBounds.Height - szNameMeasure.Height - szSizeStringMeasure.Height) / 2;

                //2. Draw
                if (bShouldPaint)
                {
                    Brush pbrNameBrush = SystemBrushes.ControlText;
                    Brush pbrSizeStringBrush = SystemBrushes.GrayText;
                    // Disabled is tested before Selected, so an item that is both draws in gray
                    // text.
                    if ((intItemState & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        pbrNameBrush = SystemBrushes.GrayText;
                        pbrSizeStringBrush = SystemBrushes.GrayText;
                    }
                    else if ((intItemState & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        pbrNameBrush = SystemBrushes.HighlightText;
                        pbrSizeStringBrush = SystemBrushes.HighlightText;
                    }

                    if (bHasName)
                    {
                        objGraphics.DrawString(strName, objFont, pbrNameBrush,
                                               new RectangleF(rcItemBounds.Left + (fltImageSize + fltImagePadding), rcItemBounds.Top + fltTextHorzCenterOffset,
                                                              rcItemBounds.Width - (fltImageSize + fltImagePadding), szNameMeasure.Height),
                                               objFormat);
                    }
                    if (bHasSizeString)
                    {
                        objGraphics.DrawString(strSizeString, objFont, pbrSizeStringBrush,
                                               new RectangleF(rcItemBounds.Left + (fltImageSize + fltImagePadding), rcItemBounds.Top + fltTextHorzCenterOffset + szNameMeasure.Height,
                                                              rcItemBounds.Width - (fltImageSize + fltImagePadding), szSizeStringMeasure.Height),
                                               objFormat);
                    }
                }
                // Restored in both modes, because AntiAlias was set before the paint check.
                objGraphics.SmoothingMode = previousSmoothingMode;

                // The width is icon plus padding plus the wider line. The height is the centring
                // offset plus both lines, as they are stacked.
                return new RectangleF(rcItemBounds.X, rcItemBounds.Y,
                                      fltImageSize + fltImagePadding + Math.Max(szNameMeasure.Width, szSizeStringMeasure.Width),
                                      fltTextHorzCenterOffset + szNameMeasure.Height + szSizeStringMeasure.Height);
            }
            // Zero or negative bounds produce an empty rectangle and no drawing.
            return RectangleF.Empty;
        }

        public void Draw(Graphics objGraphics, in RectangleF rcItemBounds, float fltImagePadding, Font objFont, StringFormat objFormat, DrawItemState intItemState, EScaleUnit intDisplayUnit, System.Globalization.CultureInfo objCulture)
        {
            // Paints using the caller's string format, which the caller keeps ownership of.
            this.DrawOrMeasureInternal(objGraphics, in rcItemBounds, fltImagePadding, objFont, objFormat, intItemState, intDisplayUnit, objCulture, true);
        }

        /// <summary>
        /// Builds a typographic, top-left, non-wrapping format that trims with an ellipsis, and
        /// disposes of it after drawing. The size check skips creating the format when the inner
        /// routine would draw nothing.
        /// </summary>
        public void Draw(Graphics objGraphics, in RectangleF rcItemBounds, float fltImagePadding, Font objFont, DrawItemState intItemState, EScaleUnit intDisplayUnit, System.Globalization.CultureInfo objCulture)
        {
            if ((rcItemBounds.Width > 0) && (rcItemBounds.Height > 0))
            {
                using (var objStringFormat = StringFormatUtility.CreateTypographic())
                {
                    StringFormatUtility.SetAlignment(objStringFormat, ContentAlignment.TopLeft);
                    objStringFormat.FormatFlags = objStringFormat.FormatFlags | StringFormatFlags.NoWrap;
                    objStringFormat.Trimming = StringTrimming.EllipsisCharacter;

                    this.Draw(objGraphics, in rcItemBounds, fltImagePadding, objFont, objStringFormat, intItemState, intDisplayUnit, objCulture);
                }
            }
        }

        public RectangleF Measure(Graphics objGraphics, in RectangleF rcItemBounds, float fltImagePadding, Font objFont, StringFormat objFormat, EScaleUnit intDisplayUnit, System.Globalization.CultureInfo objCulture)
        {
            // A state of Default is passed because brush choice only matters when painting.
            return this.DrawOrMeasureInternal(objGraphics, in rcItemBounds, fltImagePadding, objFont, objFormat, DrawItemState.Default, intDisplayUnit, objCulture, false);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The kind exactly as given, including values that Kind reports as Custom. It is set only
        /// by the constructors.
        /// </summary>
        [DefaultValue(PaperKind.Letter)]
        public PaperKind RawKind { get; private set; } = PaperKind.Letter;
        #endregion

        #region Constructors

        public PaperSizeF(float fltWidth, float fltHeight, EScaleUnit intUnit, PaperKind intPaperKind)
            : base(fltWidth, fltHeight, intUnit)
        {
            // Size and unit are handled by the base constructor, which leaves only the kind to
            // store here.
            this.RawKind = intPaperKind;
        }

        public PaperSizeF(in SizeF szSize, EScaleUnit intUnit, PaperKind intPaperKind)
            : base(szSize, intUnit)
        {
            this.RawKind = intPaperKind;
        }

        public PaperSizeF(ScaleUnitSizeF objSize, PaperKind intPaperKind)
            : base(objSize)
        {
            this.RawKind = intPaperKind;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Treated as custom by IsCustom, together with values beyond the last known PaperKind.
        /// </summary>
        private const PaperKind ReservedPaperKind48 = (PaperKind)48;

        private const PaperKind ReservedPaperKind49 = (PaperKind)49;

        /// <summary>
        /// True for Custom, for any value above PrcEnvelopeNumber10Rotated, and for the two
        /// reserved values. Example: (PaperKind)200 and (PaperKind)48 are custom, while A4 is not.
        /// It tests its argument, not RawKind, so it can classify any value.
        /// </summary>
        public bool IsCustom(PaperKind intRawKind)
        {
            return ((intRawKind == PaperKind.Custom) ||
                    (intRawKind > PaperKind.PrcEnvelopeNumber10Rotated) || (intRawKind == ReservedPaperKind48) || (intRawKind == ReservedPaperKind49));

        }

        /// <summary>
        /// Returns the paper kind. It might be 'Custom' even if RawKind is not.
        /// </summary>
        [DefaultValue(PaperKind.Letter)]
        public PaperKind Kind
        {
            // Example: a RawKind of 48 reads as Custom here, but Equals still compares RawKind, so
            // that paper is not equal to one whose RawKind is Custom.
            get => this.IsCustom(this.RawKind) ? PaperKind.Custom : this.RawKind;
        }

        /// <summary>
        /// The interface exposes the raw value, so a value outside the known range round-trips
        /// unchanged.
        /// </summary>
        PaperKind IItemWithEnumValue<PaperKind>.Value => this.RawKind;

        [Browsable(false)]
        public bool IsValid
        {
            // Known kinds are valid whatever their dimensions. A Custom kind needs both sides
            // positive, so a Custom 0 x 297 paper is invalid.
            get => (this.Kind != PaperKind.Custom || (this.Width > 0 && this.Height > 0));
        }

        [Browsable(false)]
        public virtual PaperSizeF Portrait
        {
            // An upright paper returns the same instance, so changes seen through Portrait are
            // changes to this object; a paper stored landscape (Ledger) returns its turned copy.
            get => (this.Width > this.Height) ? this.Landscape : this;
        }

        [Browsable(false)]
        public virtual PaperSizeF Landscape => new PaperSizeF(this.Height, this.Width, this.Unit, this.RawKind);

        public override int GetHashCode()
        {
            // The hash mixes RawKind with the base size hash, the latter only for a Custom kind, as
            // Equals compares sizes only then.
            return this.RawKind.GetHashCode() ^ (this.Kind == PaperKind.Custom ? base.GetHashCode() : 0);
        }

        /// <summary>
        /// Sealed so comparisons made through the base type always use the kind-aware rule below. A
        /// plain ScaleUnitSizeF becomes null through "as" and compares unequal.
        /// </summary>
        public sealed override bool Equals(ScaleUnitSizeF obj)
        {
            return this.Equals(obj as PaperSizeF);
        }

        public virtual bool Equals(PaperSizeF objOther)
        {
            if (ReferenceEquals(this, objOther))
                return true;
            if (objOther is null)
                return false;
            // Known kinds are equal on kind alone, whatever their unit or size, so
            // A4.ChangeUnit(EScaleUnit.Inch) equals A4. Custom kinds also need base size equality.
            return this.RawKind == objOther.RawKind && (this.Kind == PaperKind.Custom ? base.Equals(objOther) : true);
        }

        public virtual string GetName(System.Globalization.CultureInfo objCulture)
        {
            // Returns the enum name of Kind, so every paper that resolves to Custom is named
            // "Custom". Derived classes can override this.
            return this.Kind.ToString();
        }

        /// <summary>
        /// Produces "name (size)" when both parts are non-empty, and otherwise whichever part is
        /// non-empty, or an empty string.
        /// </summary>
        public string ToString(System.Globalization.CultureInfo objCulture, EScaleUnit intUnit)
        {
            var sbSB = new StringBuilder();
            var strName = this.GetName(objCulture);
            if (!string.IsNullOrEmpty(strName))
            {
                sbSB.Append(strName);
            }
            var strSizeString = this.GetSizeString(objCulture, intUnit);
            if (!string.IsNullOrEmpty(strSizeString))
            {
                if (sbSB.Length > 0)
                {
                    sbSB.Append(" (");
                    sbSB.Append(strSizeString);
                    sbSB.Append(")");
                }
                else
                {
                    sbSB.Append(strSizeString);
                }
            }
            return sbSB.ToString();
        }

        public override string ToString()
        {
            return this.ToString(System.Globalization.CultureInfo.CurrentCulture, SystemScaleUnitUtility.DefaultScaleUnit);
        }

        /// <summary>
        /// A non-virtual entry point that forwards to the virtual core, so a derived type can
        /// return its own type. RawKind is carried over, so a known kind stays equal to the
        /// original.
        /// </summary>
        public PaperSizeF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
        {
            return this.ChangeUnitCore(intNewUnit, objDpiProvider);
        }

        protected virtual PaperSizeF ChangeUnitCore(EScaleUnit intNewUnit, IDpiProvider objDpiProvider)
        {
            // The DPI provider is passed through to the conversion and may be null, which is this
            // method's default.
            SizeF szConvertedSize = this.ConvertTo(intNewUnit, objDpiProvider);
            return new PaperSizeF(szConvertedSize, intNewUnit, this.RawKind);
        }

        /// <summary>
        /// Bounds start at (0, 0) in the paper's own unit. Landscape swaps the stored sides
        /// whichever way they are stored, so a paper stored wider than tall becomes tall.
        /// </summary>
        public ScaleUnitRectangleF GetPaperBounds(EPaperOrientation intOrientation)
        {
            if (intOrientation == EPaperOrientation.Landscape)
            {
                return new ScaleUnitRectangleF(0, 0, this.Height, this.Width, this.Unit);
            }
            return new ScaleUnitRectangleF(0, 0, this.Width, this.Height, this.Unit);
        }

        public ScaleUnitSizeF GetPaperSize(IDpiProvider objPrinterDpiProvider, EScaleUnit intUnit, EPaperOrientation intOrientation)
        {
            // The size is converted first and swapped second, so the swap acts on the converted
            // values.
            SizeF szConvertedSize = ScaleUnitUtility.Convert(this.Size, this.Unit, intUnit, objPrinterDpiProvider);
            if (intOrientation == EPaperOrientation.Landscape)
                return new ScaleUnitSizeF(szConvertedSize.Height, szConvertedSize.Width, intUnit);
            return new ScaleUnitSizeF(szConvertedSize.Width, szConvertedSize.Height, intUnit);
        }

        public ScaleUnitRectangleF GetPaperBounds(IDpiProvider objPrinterDpiProvider, EScaleUnit intUnit, EPaperOrientation intOrientation)
        {
            // Same conversion and swap as GetPaperSize, with the result returned as a rectangle at
            // the origin.
            SizeF szConvertedSize = ScaleUnitUtility.Convert(this.Size, this.Unit, intUnit, objPrinterDpiProvider);
            if (intOrientation == EPaperOrientation.Landscape)
                return new ScaleUnitRectangleF(0, 0, szConvertedSize.Height, szConvertedSize.Width, intUnit);
            return new ScaleUnitRectangleF(0, 0, szConvertedSize.Width, szConvertedSize.Height, intUnit);
        }

        /// <summary>
        /// Takes the paper bounds for the orientation and unit, turns the margins to match the
        /// orientation, and converts them to the same unit. The origin is the larger of the paper
        /// origin and the left and top margins, and the size drops the Horizontal and Vertical
        /// margin totals. Example: A4 portrait in millimetres, with margins whose Left and Top are
        /// 10 and whose Horizontal and Vertical totals are 20, gives 10, 10, 190, 277.
        /// </summary>
        public ScaleUnitRectangleF GetPrintableArea(IDpiProvider objPrinterDpiProvider, EScaleUnit intUnit, PaperMarginsF objPaperMarginsInScaleUnits, EPaperOrientation intOrientation)
        {
            //Get printable area in right scale unit and orientation
            var scurfPaperBounds = this.GetPaperBounds(objPrinterDpiProvider, intUnit, intOrientation);

            //Change margins for correct orientation
            PaperMarginsF pmfMargins = objPaperMarginsInScaleUnits.GetOrientation(intOrientation);
            PaddingF pfOrientatedPaperMargins = pmfMargins.ConvertTo(intUnit, objPrinterDpiProvider);

            return new ScaleUnitRectangleF(Math.Max(scurfPaperBounds.Left, pfOrientatedPaperMargins.Left), Math.Max(scurfPaperBounds.Top, pfOrientatedPaperMargins.Top),
                                           scurfPaperBounds.Width - pfOrientatedPaperMargins.Horizontal, scurfPaperBounds.Height - pfOrientatedPaperMargins.Vertical, intUnit);
        }

        /// <summary>
        /// The first pass matches RawKind unless it is Custom. The second pass matches the resolved
        /// Kind unless it is Custom. The first item in list order wins, and items that are not
        /// TPaperSizeF are skipped. Example: a raw Custom with a kind of A4 skips the first pass
        /// and returns the first item whose Kind is A4. If both arguments are Custom, the result is
        /// false.
        /// </summary>
        public static bool TryGetPaperSize<TPaperSizeF>(System.Collections.IList objPaperSizes, PaperKind intRawKind, PaperKind intKind, out TPaperSizeF objOutPaperSize) where TPaperSizeF : PaperSizeF
        {
            //Simple comparison
            if (intRawKind != PaperKind.Custom)
            {
                for (int i0 = 0; i0 < objPaperSizes.Count; i0++)
                {
                    TPaperSizeF objItem = objPaperSizes[i0] as TPaperSizeF;
                    if (objItem != null && objItem.RawKind == intRawKind)
                    {
                        objOutPaperSize = objItem;
                        return true;
                    }
                }
            }
            if (intKind != PaperKind.Custom)
            {
                for (int i0 = 0; i0 < objPaperSizes.Count; i0++)
                {
                    TPaperSizeF objItem = objPaperSizes[i0] as TPaperSizeF;
                    if (objItem != null && objItem.Kind == intKind)
                    {
                        objOutPaperSize = objItem;
                        return true;
                    }
                }
            }

            // The default for a reference type is null.
            objOutPaperSize = default(TPaperSizeF);
            return false;
        }

        /// <summary>
        /// Dimensions are the fallback when neither kind matches. Each item is converted to intUnit
        /// with the printer DPI provider and compared width to width and height to height within
        /// FloatUtility.Equals. A size given the other way round does not match a stored portrait
        /// paper.
        /// </summary>
        public static bool TryGetPaperSize<TPaperSizeF>(System.Collections.IList objPaperSizes, PaperKind intRawKind, PaperKind intKind, IDpiProvider objPrinterDpiProvider, in SizeF szSize, EScaleUnit intUnit, out TPaperSizeF objOutPaperSize) where TPaperSizeF : PaperSizeF
        {
            //First attempt: get from name
            if (PaperSizeF.TryGetPaperSize<TPaperSizeF>(objPaperSizes, intRawKind, intKind, out objOutPaperSize))
                return true;

            //Second attempt: get using the location
            for (int i0 = 0; i0 < objPaperSizes.Count; i0++)
            {
                TPaperSizeF objItem = objPaperSizes[i0] as TPaperSizeF;
                if (objItem != null)
                {
                    SizeF szItemSize = ScaleUnitUtility.Convert(objItem.Size, objItem.Unit, intUnit, objPrinterDpiProvider);
                    // The first item whose converted size matches wins, even when its kind differs
                    // from the kinds requested.
                    if (FloatUtility.Equals(szItemSize.Width, szSize.Width) && FloatUtility.Equals(szItemSize.Height, szSize.Height))
                    {
                        objOutPaperSize = objItem;
                        return true;
                    }
                }
            }
            objOutPaperSize = default(TPaperSizeF);
            return false;
        }
        #endregion
    }
}
