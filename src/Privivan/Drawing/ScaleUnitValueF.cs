using System;
using System.Diagnostics;
using System.Globalization;
using Privivan.Resource;

namespace Privivan.Drawing
{
	/// <summary>
	/// A length, area or volume stated in a given unit. An area converts with the square of the
	/// length ratio and a volume with its cube, so 1 square inch is 645.16 square millimetres.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Value = {Value}, Unit = {Unit}, MeasurementType = {MeasurementType}")]
	public class ScaleUnitValueF : IScaleUnitProvider
	{
		#region ScaleUnitValueF()

		public ScaleUnitValueF(float fltValue, EScaleUnit intUnit, EMeasurementType intMeasurementType = EMeasurementType.Normal)
		{
			Value = fltValue;
			Unit = intUnit;
			MeasurementType = intMeasurementType;
		}

		#endregion

		#region Properties

		public float Value { get; }

		public EScaleUnit Unit { get; }

		public EMeasurementType MeasurementType { get; }

		#endregion

		#region IScaleUnitProvider

		EScaleUnit IScaleUnitProvider.GetUnit()
		{
			return Unit;
		}

		#endregion

		#region Methods

		public float ConvertTo(EScaleUnit intUnit, IDpiProvider objDpiProvider = null)
		{
			if (intUnit == Unit)
				return Value;

			double dblRatio = ScaleUnitUtility.Convert(1F, Unit, intUnit, objDpiProvider);

			switch (MeasurementType)
			{
				case EMeasurementType.Area:
					return (float)(Value * dblRatio * dblRatio);
				case EMeasurementType.Volume:
					return (float)(Value * dblRatio * dblRatio * dblRatio);
				default:
					return (float)(Value * dblRatio);
			}
		}

		/// <summary>
		/// The value in the display unit, e.g. "623.7 cm²". The number follows objValueCulture, the
		/// unit name objUnitCulture.
		/// </summary>
		public string ToString(CultureInfo objValueCulture, EScaleUnit intDisplayUnit, string strValueFormat, CultureInfo objUnitCulture)
		{
			float fltValue = ConvertTo(intDisplayUnit);
			string strUnit = ScaleUnitUtility.ToString(intDisplayUnit, objUnitCulture, EStringResourceOptions.None, MeasurementType);

			return fltValue.ToString(strValueFormat, objValueCulture) + " " + strUnit;
		}

		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture, Unit, ScaleUnitUtility.DefaultValueFormat, CultureInfo.CurrentCulture);
		}

		#endregion
	}
}
