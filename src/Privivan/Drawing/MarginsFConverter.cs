using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Globalization;
using Privivan.Reflection;

namespace Privivan.Drawing
{
	/// <summary>
	/// Shows paper margins (a <see cref="PaddingF"/> held in the system unit) in the display unit
	/// of the scale unit manager, as "Left; Top; Right; Bottom" with the unit after each value,
	/// and reads them back in any unit typed ("1 in; 2 cm; ..."). Without a scale unit manager it
	/// converts as <see cref="PaddingFConverter"/> does.
	/// </summary>
	public class MarginsFConverter : PaddingFConverter
	{
		public MarginsFConverter()
		{
		}

		/// <summary>
		/// Four values give Left, Top, Right and Bottom; one value sets all four. A value that
		/// cannot be read counts as 0; a value without a unit is in the display unit.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
		{
			if (value is string strValue &&
				TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out IServiceProvider objServiceProvider) &&
				ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out IScaleUnitManager objScaleUnitManager))
			{
				strValue = strValue.Trim();

				if (strValue.Length == 0)
					return null;

				CultureInfo objRequiredCulture = objServiceProvider.GetRequiredCulture(objCulture);
				string[] arrParts = strValue.Split(new string[] { objRequiredCulture.TextInfo.ListSeparator }, StringSplitOptions.RemoveEmptyEntries);
				float[] arrValues = new float[arrParts.Length];

				for (int intI = 0; intI < arrParts.Length; intI++)
				{
					if (!ScaleUnitUtility.TryParse(objRequiredCulture, arrParts[intI], objScaleUnitManager.DisplayUnit, out float fltValue, out EScaleUnit intUnit, out _))
						fltValue = 0;

					objScaleUnitManager.EnsureValidUnit(ref intUnit, objScaleUnitManager.DisplayUnit);
					arrValues[intI] = ScaleUnitUtility.Convert(fltValue, intUnit, objScaleUnitManager.SystemUnit);
				}

				if (arrValues.Length == 4)
					return new PaddingF(arrValues[0], arrValues[1], arrValues[2], arrValues[3]);

				if (arrValues.Length == 0)
					return null;

				return new PaddingF(arrValues[0]);
			}

			return base.ConvertFrom(objContext, objCulture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type destinationType)
		{
			if (value is PaddingF objMargins && destinationType == typeof(string) &&
				TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out IServiceProvider objServiceProvider) &&
				ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out IScaleUnitManager objScaleUnitManager))
			{
				CultureInfo objRequiredCulture = objServiceProvider.GetRequiredCulture(objCulture);
				string strSeparator = objRequiredCulture.TextInfo.ListSeparator + " ";
				EScaleUnit intSystemUnit = objScaleUnitManager.SystemUnit;
				EScaleUnit intDisplayUnit = objScaleUnitManager.DisplayUnit;

				return ScaleUnitUtility.ToString(objMargins.Left, objRequiredCulture, intSystemUnit, intDisplayUnit) + strSeparator +
					ScaleUnitUtility.ToString(objMargins.Top, objRequiredCulture, intSystemUnit, intDisplayUnit) + strSeparator +
					ScaleUnitUtility.ToString(objMargins.Right, objRequiredCulture, intSystemUnit, intDisplayUnit) + strSeparator +
					ScaleUnitUtility.ToString(objMargins.Bottom, objRequiredCulture, intSystemUnit, intDisplayUnit);
			}

			return base.ConvertTo(objContext, objCulture, value, destinationType);
		}
	}
}
