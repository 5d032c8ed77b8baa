/*
 * Declares the value sets that the drawing, printing and UI code passes around: gradient, flip,
 * path and hit-test modes, shadow, corner and edge selections, scale units, and zoom and scroll
 * options. Enums marked [Flags] are combined with bitwise OR and tested with masks. Several
 * members are named combinations or aliases of others, so two names can share one value. Members
 * tagged with StringResource attributes link each value to resource keys on a resource type: one
 * key marked Default and others marked Plural or FriendlyName. Some underlying values line up with
 * their System.Drawing counterparts, as noted at those members.
 */
using System;
using System.ComponentModel;
using Privivan.Resource;


namespace Privivan.Drawing
{
	/// <summary>
	/// Values are one higher than the same-named System.Drawing.Drawing2D.LinearGradientMode
	/// members because None takes 0; for example, Vertical is 2 here and 1 there.
	/// </summary>
	[Serializable]
	public enum ELinearGradientMode2D : byte
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		ForwardDiagonal = 3,
		BackwardDiagonal = 4
	}

	[Flags]
	public enum EMatrixFlip : byte
	{
		None  = 0,
		FlipX = 1 << 0,
		FlipY = 1 << 1,
		/// <summary>
		/// Both flip bits together give 3, so a test for FlipX alone also matches FlipXY.
		/// </summary>
		FlipXY = FlipX | FlipY
	}

	/// <summary>
	/// This enum is not marked [Flags], but each position still has its own bit, and the trailing
	/// comments give that bit in hex. The hex digit selects the row (first digit top, second
	/// middle, third bottom), and the bit within that digit, 1, 2 or 4, selects left, center or
	/// right. For example, MiddleRight = 1 &lt;&lt; 6 = 0x40.
	/// </summary>
	public enum EMatrixRotateOrigin
	{
		TopLeft		    = 1 << 0, // 001
		TopCenter		= 1 << 1, // 002
		TopRight		= 1 << 2, // 004
		MiddleLeft		= 1 << 4, // 010
		MiddleCenter	= 1 << 5, // 020
		MiddleRight		= 1 << 6, // 040
		BottomLeft		= 1 << 8, // 100
		BottomCenter	= 1 << 9, // 200
		BottomRight		= 1 << 10 // 400
	}

	[Flags]
	public enum EMatrixTypes : ushort
	{
		/// <summary>
		/// Identity is zero, meaning no bit is set, so compare it with == because HasFlag with a
		/// zero flag is true for any value.
		/// </summary>
		Identity    = 0,
		Translation = 1 << 0,
		Scaling     = 1 << 1,
		Unknown     = 1 << 2
	}

	public enum EMeasurementType : byte
	{
		Normal = 1,
		Area = 2,
		Volume = 3
	}

	public enum EMetafileType : byte
	{
		EnhMetafile = 0,
		MetafilePict = 1
	}

	public enum EPageDrawIconFillType : byte
	{
		None     = 0,
		Gradient = 1,
		White    = 2
	}

	[Flags]
	public enum EPaintShadowOptions : uint
	{
		Left     = 1 << 0,
		Top      = 1 << 1,
		Right    = 1 << 2,
		Bottom   = 1 << 3,

		TopLeft      = 1 << 4,
		TopRight     = 1 << 5,
		BottomLeft   = 1 << 6,
		BottomRight  = 1 << 7,

		Fill         = 1 << 8,

		/// <summary>
		/// Sides is the eight edge and corner bits, 0xFF; All below adds Fill to give 0x1FF.
		/// </summary>
		Sides        = Left | Top | Right | Bottom | TopLeft | TopRight | BottomLeft | BottomRight,
		All          = Left | Top | Right | Bottom | TopLeft | TopRight | BottomLeft | BottomRight | Fill
	}

	public enum EPaperOrientation : byte
	{
		/// <summary>
		/// Each orientation carries two resource keys on PaperOrientation: one marked Default and
		/// one marked Plural.
		/// </summary>
		[
		StringResource
		(
			typeof(PaperOrientation), "portrait",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(PaperOrientation), "portrait_plural",
			Plural = true
		)
		]
		Portrait  = 0,

		[
		StringResource
		(
			typeof(PaperOrientation), "landscape",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(PaperOrientation), "landscape_plural",
			Plural = true
		)
		]
		Landscape = 1
	}

	[Flags]
	public enum EPath2DHitTestResult : byte
	{
		None = 0,

		Bounds    = 1 << 0,
		/// <summary>
		/// Path includes the Bounds bit, so Path is 3 and any path hit also reports a bounds hit;
		/// test for Path with (value &amp; Path) == Path.
		/// </summary>
		Path      = (1 << 1) | Bounds
	}

	[Flags]
	public enum EPath2DState : byte
	{
		None = 0,

		Bounds = 1 << 0
	}

	[Flags]
	public enum EPath2DWidenOptions : byte
	{
		None = 0,

		Outside  = 1 << 0,
		Inside   = 1 << 1,
		/// <summary>
		/// Both is 3, and Optimize is a separate bit (4) that can be added to any side choice.
		/// </summary>
		Both     = Outside | Inside,
		Optimize = 1 << 2
	}

	[Flags]
	public enum EPathPointType : byte
	{
		/// <summary>
		/// These values match System.Drawing.Drawing2D.PathPointType, so a byte from
		/// GraphicsPath.PathTypes can be cast to this enum directly.
		/// </summary>
		Start       = 0,
		Line        = 1,
		Bezier      = 3,
		/// <summary>
		/// Bezier3 is an alias of Bezier; both are 3.
		/// </summary>
		Bezier3     = 3,

		/// <summary>
		/// The low three bits hold the segment kind and the higher bits are markers. For 0x83, 0x83
		/// &amp; 0x07 = 3 gives Bezier, and bit 0x80 gives CloseSubpath.
		/// </summary>
		PathTypeMask = 0x07, // Mask applied to type of point

		DashMode     = 1 << 4,
		PathMarker   = 1 << 5,
		CloseSubpath = 1 << 7
	}

	public enum EPrintRange : byte
	{
		[
		StringResource
		(
			typeof(PrintRange), "all_pages",
			Default = true
		)
		]
		AllPages = 0,

		/// <summary>
		/// SomePages is 2, the same value as SomePages in System.Drawing.Printing.PrintRange,
		/// rather than the next number after AllPages.
		/// </summary>
		[
		StringResource
		(
			typeof(PrintRange), "some_pages",
			Default = true
		)
		]
		SomePages = 2
	}

	public enum EPrinterColorMode : byte
	{
		[
		StringResource
		(
			typeof(PrinterColorMode), "color",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(PrinterColorMode), "color_plural",
			Plural = true
		)
		]
		Color = 0,

		[
		StringResource
		(
			typeof(PrinterColorMode), "grayscale",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(PrinterColorMode), "grayscale_plural",
			Plural = true
		)
		]
		GrayScale = 1
	}
	
	public enum EPrinterFormOptions : uint
	{
		User = 0,
		BuiltIn = 1,
		Printer = 2
	}

	[Serializable]
	public enum EPxPictureShapeType : byte
	{
		Rectangle = 0,
		Ellipse = 1,
		Square = 2,
		Circle = 3
	}

	[Flags]
	public enum ERectangleCorners : byte
	{
		None = 0,

		TopLeft = 1 << 0,
		TopRight = 1 << 1,
		BottomLeft = 1 << 2,
		BottomRight = 1 << 3,
		
		/// <summary>
		/// All is the four corner bits, 0x0F.
		/// </summary>
		All = TopLeft | TopRight | BottomLeft | BottomRight,
	}
	
	/// <summary>
	/// This enum is not marked [Flags], yet its members combine by OR: TopLeft is Top | Left = 3,
	/// and All is 15.
	/// </summary>
	public enum ERectangleEdges : byte
	{
		None = 0,

		Top = 1 << 0,
		Left = 1 << 1,
		Bottom = 1 << 2,
		Right = 1 << 3,

		All = Top | Left | Bottom | Right,
		TopLeft = Top | Left,
		TopRight = Top | Right,
		BottomLeft = Bottom | Left,
		BottomRight = Bottom | Right,
		
		/// <summary>
		/// These center and middle names are aliases of single edges, so TopCenter equals Top (1),
		/// and ToString on that value may print either name.
		/// </summary>
		TopCenter = Top,
		MiddleLeft = Left,
		MiddleRight = Right,
		BottomCenter = Bottom
	}

	/// <summary>
	/// World through Millimeter (0 to 6) match System.Drawing.GraphicsUnit, and the remaining
	/// members extend the range up to 15.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ScaleUnitConverter))]
	public enum EScaleUnit : byte
	{
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_world",
			Default = true
		)
		]
		World = 0,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_display",
			Default = true
		)
		]
		Display = 1,

		/// <summary>
		/// Pixel, Point, Inch, Millimeter and Centimeter each carry three keys: one marked Default,
		/// one with no flag and one marked FriendlyName. The other units carry only a Default key.
		/// </summary>
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_pixel_px",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_pixel_pixel"
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_pixel_pixels",
			FriendlyName = true
		)
		]
		Pixel = 2,

		[
		StringResource(typeof(ScaleUnitUtility), "unit_point_pt",
		Default = true)
		]
		[
		StringResource(typeof(ScaleUnitUtility), "unit_point_point")
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_point_points",
			FriendlyName = true
		)
		]
		Point = 3,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_inch_in",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_inch_inch"
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_inch_inches",
			FriendlyName = true
		)
		]
		Inch = 4,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_document",
			Default = true
		)
		]
		Document = 5,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_milimeter_mm",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_milimeter_millimeter"
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_milimeter_millimeters",
			FriendlyName = true
		)
		]
		Millimeter = 6,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_centimeter_cm",
			Default = true
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_centimeter_centimeter"
		)
		]
		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_centimeter_centimeters",
			FriendlyName = true
		)
		]
		Centimeter = 7,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_twip",
			Default = true
		)
		]
		Twip = 8,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_pica",
			Default = true
		)
		]
		Pica = 9,

		[
		StringResource
		(
			typeof(ScaleUnitUtility), "unit_himetric",
			Default = true
		)
		]
		Himetric = 10,

		[
		StringResource(typeof(ScaleUnitUtility), "unit_hundreths_per_inch",
		Default = true)
		]
		HundredthsPerInch = 11,

		[
		StringResource(typeof(ScaleUnitUtility), "unit_three_hundreths_per_inch",
		Default = true)
		]
		ThreeHundredthsPerInch = 12,

		[
		StringResource(typeof(ScaleUnitUtility), "unit_tenths_of_a_millimeter",
		Default = true)
		]
		TenthsOfAMillimeter = 13,

		[
		StringResource(typeof(ScaleUnitUtility), "unit_hundreths_of_a_millimeter",
		Default = true)
		]
		HundredthsOfAMillimeter = 14,

		[
		StringResource(typeof(ScaleUnitUtility), "unit_thousandths_of_a_millimeter",
		Default = true)
		]
		ThousandthsOfAMillimeter = 15,

		/// <summary>
		/// GdiCompatible is an alias of HundredthsOfAMillimeter, value 14.
		/// </summary>
		GdiCompatible = HundredthsOfAMillimeter
	}

	public enum EScrollValueReason : byte
	{
		Begin = 0,
		Scroll = 1,
		End = 2
	}

	public enum EShadowMode : byte
	{
		Normal = 0,

		Inverted = 1
	}

	public enum EShellIconSize : byte
	{
		Small = 0,
		Large = 1
	}

	public enum ESnapToGridMode : byte
	{
		Round = 0,
		Floor = 1,
		Ceiling = 2,

		/// <summary>
		/// Default is an alias of Round, value 0.
		/// </summary>
		Default = Round
	}

	public enum ESpeechBalloonShadow : byte
	{
		None = 0,
		TopLeft = 1,
		BottomRight = 2,
		BottomRight3d = 3
	}

	/// <summary>
	/// Each side has three positions, with the sides in the order Top, Left, Right, Bottom. So
	/// value / 3 gives the side and value % 3 gives Near, Center or Far; for example, RightFar = 8
	/// gives side 2 and position 2.
	/// </summary>
	public enum ESpeechBalloonTailLocation : ushort
	{
		TopNear    = 0,
		TopCenter  = 1,
		TopFar     = 2,

		LeftNear   = 3,
		LeftCenter = 4,
		LeftFar    = 5,

		RightNear  = 6,
		RightCenter= 7,
		RightFar   = 8,

		BottomNear = 9,
		BottomCenter = 10,
		BottomFar  = 11
	}

	[Flags]
	public enum EStockIconOptions : uint
	{
		None              = 0x000000000,        // Retrieve the specified icon.
		LinkOverlay       = 0x000008000,        // Add the shortcut image (file-type specific) to the icon.
		Selected          = 0x000010000,        // Blend the icon with the system highlight color.
		/// <summary>
		/// LargeIcon is zero, like None, so the large icon is chosen by leaving SmallIcon clear,
		/// and HasFlag(LargeIcon) is true for every value.
		/// </summary>
		LargeIcon         = 0x000000000,        // Return the large version of the icon (32x32), as determined by GetSystemMetrics(SM_CXICON), GetSystemMetrics(SM_CYICON).
		SmallIcon         = 0x000000001,        // Return the small version of the icon (16x16), as determined by GetSystemMetrics(SM_CXSMICON), GetSystemMetrics(SM_CYSMICON).
		ShellIconSize     = 0x000000004
	}

	/// <summary>
	/// The type's DefaultValue is Default (0), the only member without a string resource.
	/// </summary>
	[
	DefaultValue(ESystemScaleUnit.Default)
	]
	[Serializable]
	public enum ESystemScaleUnit : byte
	{
		Default = 0,

		[
		StringResource
		(
			typeof(SystemScaleUnitUtility), "unit_centimeter",
			Default = true
		)
		]
		Centimeter = 1,

		[
		StringResource
		(
			typeof(SystemScaleUnitUtility), "unit_inch",
			Default = true
		)
		]
		Inch = 2
	}
 
	
	public enum ETrackBarThumbType : byte
	{
		Rectangle = 0,
		LeftPointing  = 1,
		RightPointing = 2,
		TopPointing = 3,
		BottomPointing = 4
	}

	public enum ETriangleDirection : byte
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3
	}

	/// <summary>
	/// Middle is 2, after Bottom, so the numeric order does not follow the visual top-to-bottom
	/// order.
	/// </summary>
	[Serializable]
	public enum EVerticalAlignment : byte
	{
		Top = 0,
		Bottom = 1,
		Middle = 2
	}

	[Serializable]
	public enum EZoomDirection : byte
	{
		In = 0,
		Out = 1
	}

	[Serializable]
	[Flags]
	public enum EZoomOptions : byte
	{
		None = 0,
		ChangedByUser = 1 << 0,

		/// <summary>
		/// Default is an alias of None, value 0.
		/// </summary>
		Default = None
	}
}
