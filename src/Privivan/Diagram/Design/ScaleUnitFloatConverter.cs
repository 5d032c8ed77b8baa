/*
 * Converts float values to and from display strings for property editing, scaling between the
 * system unit and the display unit of a scale unit manager found through the context's UI service
 * provider. Both directions resolve that service provider and the localization culture first, then
 * ask for the manager. Formatting falls back to the base converter when no manager is found.
 * Parsing instead returns zero for blank or unparseable text.
 */
namespace Privivan.Diagram.Design {
	
	public class ScaleUnitFloatConverter : System.ComponentModel.TypeConverter {

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext objContext, System.Type objDestinationType) {
			if (typeof(string).Equals(objDestinationType)) return true;
			return base.CanConvertTo(objContext, objDestinationType);
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value, System.Type objDestinationType) {
			// Only a float going to string is formatted here; any other pair, or a missing
			// manager, falls through to the base converter.
			if (typeof(string).Equals(objDestinationType) && value is float) {
				float fltValue = (float)value;
				System.IServiceProvider objServiceProvider = Privivan.Reflection.TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext);
				System.Globalization.CultureInfo localizationCulture = Privivan.Globalization.CultureManagerUtility.GetRequiredCulture(objServiceProvider, objCulture);

				Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
				if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out objScaleUnitManager)) {
					// The value is read as system units and shown in display units with at most
					// two decimals, so 3 renders without a fractional part.
					return Privivan.Drawing.ScaleUnitUtility.ToString(
						fltValue, localizationCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", Privivan.Drawing.EMeasurementType.Normal);
				}
			}
			return base.ConvertTo(objContext, objCulture, value, objDestinationType);
		}

		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType) {
			if (typeof(string).Equals(sourceType)) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value) {
			string strValue = value as string;
			if (strValue != null) {
				// Trimming first makes whitespace-only input count as empty.
				strValue = strValue.Trim();
				if (!string.IsNullOrEmpty(strValue)) {
					System.IServiceProvider objServiceProvider = Privivan.Reflection.TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext);
					System.Globalization.CultureInfo localizationCulture = Privivan.Globalization.CultureManagerUtility.GetRequiredCulture(objServiceProvider, objCulture);

					Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
					float fltValue; Privivan.Drawing.EScaleUnit enumUnit; Privivan.Drawing.EMeasurementType enumMeasurementType;
					if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out objScaleUnitManager)
						&& Privivan.Drawing.ScaleUnitUtility.TryParse(localizationCulture, strValue, objScaleUnitManager.DisplayUnit, out fltValue, out enumUnit, out enumMeasurementType)) {

						// The parsed unit is checked by the manager, with the display unit passed
						// as fallback, before the number is converted into the system unit.
						objScaleUnitManager.EnsureValidUnit(ref enumUnit, objScaleUnitManager.DisplayUnit);
						return Privivan.Drawing.ScaleUnitUtility.Convert(fltValue, enumUnit, objScaleUnitManager.SystemUnit, null);
					}
				}
				// Blank text, a missing manager or a failed parse all yield 0f rather than an
				// exception.
				return 0f;
			}
			return base.ConvertFrom(objContext, objCulture, value);
		}
	}

}
