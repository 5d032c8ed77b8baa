using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using Privivan.Resource;

namespace Privivan.Drawing
{
	/// <summary>
	/// A size whose width and height are stated in a given unit. The size and unit are fixed once
	/// built; derived types may open them up.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Unit = {Unit}, Width = {Width}, Height = {Height}")]
	public class ScaleUnitSizeF : IEquatable<ScaleUnitSizeF>, IScaleUnitProvider
	{
		#region ScaleUnitSizeF()

		public ScaleUnitSizeF(float fltWidth, float fltHeight, EScaleUnit intUnit)
		{
			Size = new SizeF(fltWidth, fltHeight);
			Unit = intUnit;
		}

		public ScaleUnitSizeF(in SizeF szSize, EScaleUnit intUnit)
		{
			Size = szSize;
			Unit = intUnit;
		}

		/// <summary>
		/// Copies the size and unit of another instance.
		/// </summary>
		public ScaleUnitSizeF(ScaleUnitSizeF objOther)
		{
			Size = objOther.Size;
			Unit = objOther.Unit;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The size, in <see cref="Unit"/>.
		/// </summary>
		public SizeF Size { get; protected set; }

		public float Width => Size.Width;

		public float Height => Size.Height;

		/// <summary>
		/// The unit the numbers of <see cref="Size"/> are stated in.
		/// </summary>
		public EScaleUnit Unit { get; protected set; }

		#endregion

		#region IScaleUnitProvider

		EScaleUnit IScaleUnitProvider.GetUnit()
		{
			return Unit;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The size converted into the unit given, as a plain SizeF; pixel units need a DPI provider.
		/// </summary>
		public SizeF ConvertTo(EScaleUnit intUnit, IDpiProvider objDpiProvider = null)
		{
			return ScaleUnitUtility.Convert(Size, Unit, intUnit, objDpiProvider);
		}

		/// <summary>
		/// A new instance holding the size converted into the new unit; this one is left as it is.
		/// </summary>
		public virtual ScaleUnitSizeF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
		{
			return new ScaleUnitSizeF(ConvertTo(intNewUnit, objDpiProvider), intNewUnit);
		}

		/// <summary>
		/// "Width x Height unit" in the display unit, with at most two decimals, e.g. "210 x 297 mm".
		/// </summary>
		public string GetSizeString(CultureInfo objCulture, EScaleUnit intDisplayUnit, IDpiProvider objDpiProvider = null)
		{
			SizeF szValue = ConvertTo(intDisplayUnit, objDpiProvider);
			string strUnit = ScaleUnitUtility.ToString(intDisplayUnit, objCulture, EStringResourceOptions.None, EMeasurementType.Normal);

			return szValue.Width.ToString("0.##", objCulture) + " x " + szValue.Height.ToString("0.##", objCulture) + " " + strUnit;
		}

		/// <summary>
		/// As <see cref="GetSizeString"/>, but rounded up at the second decimal, so a limit (a
		/// largest paper, for instance) is never shown smaller than it is: 215.901 gives 215.91.
		/// </summary>
		public string GetSizeCeilingString(CultureInfo objCulture, EScaleUnit intDisplayUnit, IDpiProvider objDpiProvider = null)
		{
			SizeF szValue = ConvertTo(intDisplayUnit, objDpiProvider);
			SizeUtility.CeilingF(ref szValue, 2);
			string strUnit = ScaleUnitUtility.ToString(intDisplayUnit, objCulture, EStringResourceOptions.None, EMeasurementType.Normal);

			return szValue.Width.ToString("0.##", objCulture) + " x " + szValue.Height.ToString("0.##", objCulture) + " " + strUnit;
		}

		#endregion

		#region Equality

		public override int GetHashCode()
		{
			// Converting into another unit multiplies each value by a positive ratio, so sizes that
			// Equals finds equal share the signs of their values, and those make the hash.
			return (Width.CompareTo(0f) + 1) * 3 + Height.CompareTo(0f) + 1;
		}

		public sealed override bool Equals(object obj)
		{
			// Sealed so derived types customise equality through the typed, virtual Equals below.
			return (obj is ScaleUnitSizeF objValue) && Equals(objValue);
		}

		/// <summary>
		/// Sizes in other units are converted into this unit (without a DPI provider) and compared
		/// exactly.
		/// </summary>
		public virtual bool Equals(ScaleUnitSizeF objOther)
		{
			if (ReferenceEquals(this, objOther))
				return true;

			if (objOther is null)
				return false;

			if (Unit == objOther.Unit)
				return Width == objOther.Width && Height == objOther.Height;

			SizeF szOther = objOther.ConvertTo(Unit);
			return Width == szOther.Width && Height == szOther.Height;
		}

		public static bool operator ==(ScaleUnitSizeF objValue1, ScaleUnitSizeF objValue2)
		{
			if (ReferenceEquals(objValue1, objValue2))
				return true;

			if (objValue1 is null)
				return false;

			return objValue1.Equals(objValue2);
		}

		public static bool operator !=(ScaleUnitSizeF objValue1, ScaleUnitSizeF objValue2)
		{
			return !(objValue1 == objValue2);
		}

		#endregion

		#region ToString()

		public override string ToString()
		{
			return GetSizeString(CultureInfo.CurrentCulture, Unit);
		}

		#endregion
	}
}
