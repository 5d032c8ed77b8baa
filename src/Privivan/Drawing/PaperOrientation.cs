/*
 * Wraps each paper orientation value in one shared instance that can draw a page icon and return
 * localized text. The constructor is private, so Portrait and Landscape are the only instances and
 * can be compared by reference. The interface exposes the enum value, and ToString looks up the
 * text through EnumValueResourceManagerUtility in the current UI culture.
 */
using System;
using System.Drawing;
using System.Globalization;
using Privivan.Resource;

namespace Privivan.Drawing
{
	public sealed class PaperOrientation : IItemWithEnumValue<EPaperOrientation>
	{
		public const EPaperOrientation DefaultOrientation = EPaperOrientation.Portrait;

		private PaperOrientation(EPaperOrientation intOrientation) => Orientation = intOrientation;

		public EPaperOrientation Orientation { get; private set; }

		EPaperOrientation IItemWithEnumValue<EPaperOrientation>.Value => Orientation;

		public bool IsLandscape => Orientation == EPaperOrientation.Landscape;

		/// <summary>
		/// Same order as DefaultArray.
		/// </summary>
		public static readonly EPaperOrientation[] OrientationArray = new EPaperOrientation[]
		{
			EPaperOrientation.Portrait,
			EPaperOrientation.Landscape
		};

		public static readonly PaperOrientation Portrait = new PaperOrientation(EPaperOrientation.Portrait);
		public static readonly PaperOrientation Landscape = new PaperOrientation(EPaperOrientation.Landscape);

		/// <summary>
		/// Static fields initialize in textual order, so Default and DefaultArray must stay below
		/// Portrait and Landscape or they would hold null.
		/// </summary>
		public static readonly PaperOrientation Default = Portrait;
		public static readonly PaperOrientation[] DefaultArray = new PaperOrientation[]
		{
			Portrait,
			Landscape
		};

		/// <summary>
		/// Sizes the corner curl from this orientation; the overload taking szCornerCurl ignores
		/// Orientation.
		/// </summary>
		public void Draw(Graphics objGraphics, in RectangleF rcBounds) => PageUtility.DrawIcon(objGraphics, rcBounds, Orientation, EPageDrawIconFillType.Gradient);

		public void Draw(Graphics objGraphics, in RectangleF rcBounds, in SizeF szCornerCurl) => PageUtility.DrawIcon(objGraphics, rcBounds, in szCornerCurl, EPageDrawIconFillType.Gradient);

		public void Draw(Graphics objGraphics, float fltX, float fltY, float fltWidth, float fltHeight) => Draw(objGraphics, new RectangleF(fltX, fltY, fltWidth, fltHeight));

		/// <summary>
		///     Returns a <see cref="string" /> representing the value of this instance.
		/// </summary>
		public override String ToString() => ToString(CultureInfo.CurrentUICulture, EStringResourceOptions.None);

		/// <summary>
		///     Returns a <see cref="string" /> representing the value of this instance.
		/// </summary>
		public String ToString(CultureInfo objCulture, EStringResourceOptions intOptions = EStringResourceOptions.None) => EnumValueResourceManagerUtility.GetString(Orientation, objCulture, intOptions);
	}
}
