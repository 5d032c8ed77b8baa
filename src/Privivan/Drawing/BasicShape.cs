using System;
using System.ComponentModel;
using Privivan.Resource;

namespace Privivan.Drawing
{
    [Serializable]
    [Flags]
    public enum EBlurDirection
    {
        None = 0,
        Vertical = 1,
        Horizontal = 2,
        /// <summary>
        /// Both is the two bits combined, 3.
        /// </summary>
        Both = Vertical | Horizontal
    }

    /// <summary>
    /// The unit displayed in scale.
    /// </summary>
    [Serializable]
    public enum EDisplayScaleUnit : byte
    {
        /// <summary>
        /// The millimeter.
        /// </summary>
        [StringResource(typeof(DisplayScaleUnit), "unit_millimeters", Default = true)]
        Millimeter = 6,

        /// <summary>
        /// The centimeter.
        /// </summary>
        [StringResource(typeof(DisplayScaleUnit), "unit_centimeters", Default = true)]
        Centimeter = 7,

        /// <summary>
        /// The inch.
        /// </summary>
        [StringResource(typeof(DisplayScaleUnit), "unit_inches", Default = true)]
        Inch = 4
    }

    /// <summary>
    /// Flags, so Draw | Measure (3) asks for both.
    /// </summary>
    [Flags, Serializable]
    public enum EDrawMeasureOptions : byte
    {
        /// <summary>
        /// Neither draw content nor measure.
        /// </summary>
        None = 0,
        /// <summary>
        /// Draw each contents.
        /// </summary>
        Draw = 1,
        /// <summary>
        /// Only measure, not draw.
        /// </summary>
        Measure = 2
    }

    [Serializable]
    public enum EImageCodecType : byte
    {
        Encoder,
        Decoder
    }

    /// <summary>
    /// Default is an alias of Bitmap, so both have the value 0 and format as the same name.
    /// </summary>
    [Serializable]
    [DefaultValue(EImageFormat.Bitmap)]
    public enum EImageFormat : ushort
    {
        Bitmap = 0,
        EnhMetafile = 1,
        MetafilePict = 2,
        Png = 3,
        Jpeg = 4,
        /// <summary>
        /// An enhanced metafile with EMF+ records only.
        /// </summary>
        EmfPlus = 5,
        /// <summary>
        /// An enhanced metafile with both EMF+ and plain EMF records.
        /// </summary>
        EmfPlusDual = 6,
        EncapsulatedPostscript = 7,
        Default = Bitmap
    }

    [Serializable, Flags]
    public enum EItemAlignment : ushort
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,

        /// <summary>
        /// Combined values reuse the single bits. Example: TopLeft = 4 | 1 = 5.
        /// </summary>
        TopLeft = Top | Left,
        TopRight = Top | Right,
        TopCenter = Top | CenterHorizontally,

        MiddleLeft = CenterVertically | Left,
        MiddleCenter = CenterVertically | CenterHorizontally,
        MiddleRight = CenterVertically | Right,

        BottomLeft = Bottom | Left,
        BottomCenter = Bottom | CenterHorizontally,
        BottomRight = Bottom | Right,

        /// <summary>
        /// Centering is encoded as both opposite sides set. Example: Left | Right = 3. A test such
        /// as (value &amp; Left) != 0 therefore also matches centered values, so compare against
        /// the full mask.
        /// </summary>
        CenterHorizontally = Left | Right,
        CenterVertically = Top | Bottom,
        /// <summary>
        /// Center is all four side bits, 15, which is the same value as Left | Right | Top |
        /// Bottom.
        /// </summary>
        Center = CenterHorizontally | CenterVertically,

        /// <summary>
        /// Indicates that the text display direction is from right to left. 
        /// </summary>
        RightToLeft = 0x100
    }

    /// <summary>
    /// The anchor style of line.
    /// </summary>
    public enum ELineAnchor : byte
    {
        /// <summary>
        /// Indicates no anchor.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that the anchor of line is arrow.
        /// </summary>
        Arrow = 1,

        /// <summary>
        /// Indicates that the anchor of line is arrow anchor.
        /// </summary>
        ArrowAnchor = 2,

        /// <summary>
        /// Indicates that the anchor of line is diamond.
        /// </summary>
        Diamond = 3,

        /// <summary>
        /// Indicates that the anchor of line is diamond anchor.
        /// </summary>
        DiamondAnchor = 4,

        /// <summary>
        /// Indicates that the anchor of line is round.
        /// </summary>
        Round = 5,

        /// <summary>
        /// Indicates that the anchor of line is round anchor.
        /// </summary>
        RoundAnchor = 6,

        /// <summary>
        /// Indicates that the anchor of line is rectangle.
        /// </summary>
        Rectangle = 7,

        /// <summary>
        /// Indicates that the anchor of line is rectangle anchor.
        /// </summary>
        RectangleAnchor = 8,

        /// <summary>
        /// Indicates that the anchor of line is rounded rectangle.
        /// </summary>
        RoundedRectangle = 9,

        /// <summary>
        /// Indicates that the anchor of line is rounded rectangle anchor.
        /// </summary>
        RoundedRectangleAnchor = 10 
    }

    /// <summary>
    /// Specifies the type of jump to display in line.
    /// </summary>
    [Serializable]
    public enum ELineJumpType : byte
    {
        /// <summary>
        /// No jump display.
        /// </summary>
        None,
        /// <summary>
        /// Display as a arc.
        /// </summary>
        Arc,
        /// <summary>
        /// Display as a gap.
        /// </summary>
        Gap,
    }

}
