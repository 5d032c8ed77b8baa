using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Encapsulates an arbitrary printer resolution.
	/// </summary>
	public sealed class PrinterDeviceResolution
	{
		/// <summary>
		/// Gets or sets the printer resolution.
		/// </summary>
		/// <value>The printer resolution</value>
		[DefaultValue(DefaultPrinterResolutionKind)]
		public PrinterResolutionKind Kind { get; private set; }

		/// <summary>
		/// Gets or sets the horizontal resolution.
		/// </summary>
		/// <value>The horizontal resolution</value>
		/// <remarks>Only valid if <see cref="Kind"/> is <see cref="PrinterResolutionKind.Custom"/>.</remarks>
		public int DpiX { get; private set; }

		/// <summary>
		/// Gets or sets the vertical resolution.
		/// </summary>
		/// <value>The vertical resolution</value>
		/// <remarks>Only valid if <see cref="Kind"/> is <see cref="PrinterResolutionKind.Custom"/>.</remarks>
		public int DpiY { get; private set; }

		/// <summary>
		/// The default value for <see cref="Kind"/>.
		/// </summary>
		public const PrinterResolutionKind DefaultPrinterResolutionKind = PrinterResolutionKind.Custom;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDeviceResolution"/> class.
		/// </summary>
		/// <param name="intKind">The printer resolution kind.</param>
		/// <param name="intDpiX">The horizontal resolution.</param>
		/// <param name="intDpiY">The vertical resolution.</param>
		public PrinterDeviceResolution(PrinterResolutionKind intKind, int intDpiX, int intDpiY)
		{
			// Values are stored unchecked, and DpiX and DpiY are kept even for non-Custom kinds.
			// The private setters mean an instance cannot change after construction.
			Kind = intKind;
			DpiX = intDpiX;
			DpiY = intDpiY;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Custom settings show their DPI and preset kinds show only the kind name. The
			// invariant culture gives the same text under any locale, e.g.
			// "[PrinterDeviceResolution X=600 Y=300]".
			if (Kind == PrinterResolutionKind.Custom)
				return "[" + GetType().Name + " X=" + DpiX.ToString(CultureInfo.InvariantCulture) + " Y=" + DpiY.ToString(CultureInfo.InvariantCulture) + "]";
			return "[" + GetType().Name + " Kind=" + Kind.ToString() + "]";
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="System.Object" />.
		/// </returns>
		/// <remarks>
		/// Gets a hash value. For <see cref="PrinterResolutionKind.Custom"/> the hash value is computed as the exclusive disjunction (XOR) of the <see cref="Kind"/>, <see cref="DpiX"/> and <see cref="DpiY"/>; otherwise it is computed from <see cref="Kind"/> alone.
		/// </remarks>
		public override int GetHashCode()
		{
			if (Kind != PrinterResolutionKind.Custom) return Kind.GetHashCode();
			return Kind.GetHashCode() ^ DpiX ^ DpiY;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A null or non-PrinterDeviceResolution argument fails the pattern and yields false.
			// Otherwise the comparison is the same as the == operator.
			return obj as PrinterDeviceResolution is PrinterDeviceResolution eprdOther && this == eprdOther;
		}

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="objValue1">The first value.</param>
		/// <param name="objValue2">The second value.</param>
		/// <returns>The result of the operator.</returns>
		/// <remarks>Returns <see langword="true"/> if the objects are both <see langword="null"/> or both instances of the same resolution.</remarks>
		public static bool operator ==(PrinterDeviceResolution objValue1, PrinterDeviceResolution objValue2)
		{
			// This also covers both arguments being null. ReferenceEquals and "is null" are used
			// because writing "== null" here would call this operator again and recurse.
			if (ReferenceEquals(objValue1, objValue2)) return true;
			if (objValue1 is null) return false;
			if (objValue2 is null) return false;
			// Only Custom settings compare their DPI values, so two settings of the same preset
			// kind are equal even when their DpiX and DpiY differ.
			return objValue1.Kind == objValue2.Kind && (objValue1.Kind != PrinterResolutionKind.Custom || objValue1.DpiX == objValue2.DpiX && objValue1.DpiY == objValue2.DpiY);
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="objValue1">The first value.</param>
		/// <param name="objValue2">The second value.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator !=(PrinterDeviceResolution objValue1, PrinterDeviceResolution objValue2)
		{
			return !(objValue1 == objValue2);
		}
	}
}
