/*
 * Gives each printer color mode one shared instance with localized text; the private constructor
 * leaves Color and GrayScale as the only instances. ToString resolves text in the current culture,
 * not the current UI culture.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using Privivan.Resource;

namespace Privivan.Drawing
{
	public sealed class PrinterColorMode : IItemWithEnumValue<EPrinterColorMode>
	{
		public const EPrinterColorMode DefaultColorMode = EPrinterColorMode.Color;

		private PrinterColorMode(EPrinterColorMode intOrientation) => ColorMode = intOrientation;

		public EPrinterColorMode ColorMode { get; private set; }

		EPrinterColorMode IItemWithEnumValue<EPrinterColorMode>.Value => ColorMode;

		/// <summary>
		/// True only for Color; GrayScale gives false.
		/// </summary>
		public bool UseColor => ColorMode == EPrinterColorMode.Color;

		/// <summary>
		/// Holds the color mode values in the same order as DefaultArray.
		/// </summary>
		public static readonly EPrinterColorMode[] OrientationArray = new EPrinterColorMode[]
		{
			EPrinterColorMode.Color,
			EPrinterColorMode.GrayScale

		};

		public static readonly PrinterColorMode Color = new PrinterColorMode(EPrinterColorMode.Color);
		public static readonly PrinterColorMode GrayScale = new PrinterColorMode(EPrinterColorMode.GrayScale);

		/// <summary>
		/// Default and DefaultArray rely on textual static initialization order and must follow
		/// Color and GrayScale, or they would hold null.
		/// </summary>
		public static readonly PrinterColorMode Default = Color;
		public static readonly PrinterColorMode[] DefaultArray = new PrinterColorMode[]
		{
			Color,
			GrayScale
		};

		/// <summary>
		///     Returns a <see cref="string" /> representing the value of this instance.
		/// </summary>
		public override String ToString() => ToString(CultureInfo.CurrentCulture, EStringResourceOptions.None);

		/// <summary>
		///     Returns a <see cref="string" /> representing the value of this instance.
		/// </summary>
		public String ToString(CultureInfo objCulture, EStringResourceOptions intOptions = EStringResourceOptions.None) => EnumValueResourceManagerUtility.GetString(ColorMode, objCulture, intOptions);
	}

}
