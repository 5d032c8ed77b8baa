/*
 * Converts PointF values to and from text in which each coordinate carries a scale unit, so a
 * property grid shows points in the display unit while stored values stay in the system unit.
 * ConvertFrom splits the text on the culture's list separator, parses and converts each part, and
 * passes the point through AfterConvertFrom. ConvertTo passes the point through BeforeConvertTo
 * and writes each coordinate in the display unit. Both directions get the culture and the scale
 * unit manager through the UI service provider taken from the context. GetProperties wraps X and Y
 * in ScaleUnitFloatPropertyDescriptor, so the child rows use that same provider.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Privivan.Diagram.Design
{
    public class ScaleUnitPointFConverter : Privivan.Drawing.PointFConverter
    {
        public ScaleUnitPointFConverter()
            : base()
        {
        }
        /// <summary>
        /// Use this overload for a property whose type may be nullable; ConvertFrom checks
        /// PropertyType to return null rather than PointF.Empty for blank text.
        /// </summary>
        public ScaleUnitPointFConverter(System.Type objPropertyType)
            : base(objPropertyType)
        {
        }

        /// <summary>
        /// Parses the same per-part unit text as the size converter, converting each part into the
        /// system unit before AfterConvertFrom is applied.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value)
        {
            // Values that are not strings skip the unit handling and go to the base converter at
            // the end.
            string strValue = value as string;
            if (strValue != null)
            {
                // Trimmed first, so text made only of whitespace is treated as blank.
                strValue = strValue.Trim();
                if (!string.IsNullOrEmpty(strValue))
                {
                    IServiceProvider objServiceProvider = Privivan.Reflection.TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext);
                    // The culture returned here sets both the list separator and the number
                    // format, so typed text must follow it.
                    System.Globalization.CultureInfo objRequiredCulture = Privivan.Globalization.CultureManagerUtility.GetRequiredCulture(objServiceProvider, objCulture);
                    Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
                    if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out objScaleUnitManager))
                    {
                        string strListSeparator = objRequiredCulture.TextInfo.ListSeparator;
                        // Empty parts are dropped, so with ";" as the separator "4;;6" gives two
                        // values. Text made only of separators gives none, and then neither branch
                        // below returns and the blank-text result is used.
                        string[] arrValue = strValue.Split(new string[] { strListSeparator }, StringSplitOptions.RemoveEmptyEntries);
                        float[] arrFloatValue = new float[arrValue.Length];
                        for (int i = 0; i < arrFloatValue.Length; i++)
                        {
                            float fltValue;
                            Privivan.Drawing.EScaleUnit intInputUnit;
                            // A part that fails to parse becomes zero instead of failing the whole
                            // edit.
                            if (!Privivan.Drawing.ScaleUnitUtility.TryParse(objRequiredCulture, arrValue[i], objScaleUnitManager.DisplayUnit, out fltValue, out intInputUnit, out var intMeasurementType))
                            {
                                fltValue = 0;
                            }
                            // This also runs after a failed parse, so the zero is still converted
                            // with a valid unit.
                            objScaleUnitManager.EnsureValidUnit(ref intInputUnit, objScaleUnitManager.DisplayUnit);
                            // Each stored part is in the system unit, which is the unit ConvertTo
                            // reads coordinates in before it writes them in the display unit.
                            float fltValueInSystemUnit = Privivan.Drawing.ScaleUnitUtility.Convert(fltValue, intInputUnit, objScaleUnitManager.SystemUnit);
                            arrFloatValue[i] = fltValueInSystemUnit;
                        }

                        // Extra parts past the second are ignored; a single value sets both X and
                        // Y.
                        if (arrFloatValue.Length >= 2)
                        {
                            return AfterConvertFrom(objContext,new PointF(arrFloatValue[0], arrFloatValue[1]));
                        }
                        else if (arrFloatValue.Length == 1)
                        {
                            return AfterConvertFrom(objContext,new PointF(arrFloatValue[0], arrFloatValue[0]));
                        }
                    }
                }
                // Blank text, or no scale unit manager, gives null for a nullable property type
                // and PointF.Empty otherwise.
                if (this.PropertyType != null && Privivan.Reflection.NullableUtility.IsNullable(this.PropertyType))
                {
                    return null;
                }
                return PointF.Empty;
            }
            return base.ConvertFrom(objContext, objCulture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value, System.Type destinationType)
        {
            // Only PointF values take the unit path; other values, and PointF converted to types
            // other than string, go to the base ConvertTo.
            if (value is PointF ptValue)
            {
                // Applied before the type check, so the same adjusted point also reaches the base
                // converter.
                ptValue = BeforeConvertTo(objContext, ptValue);
                if (destinationType == typeof(string))
                {
                    IServiceProvider objServiceProvider = Privivan.Reflection.TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext);
                    System.Globalization.CultureInfo objRequiredCulture = Privivan.Globalization.CultureManagerUtility.GetRequiredCulture(objServiceProvider, objCulture);
                    Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
                    // Without a manager the adjusted point falls through to the base converter and
                    // is written without units.
                    if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out objScaleUnitManager))
                    {
                        string strListSeparator = objRequiredCulture.TextInfo.ListSeparator;
                        // Each coordinate is converted from the system unit to the display unit
                        // with at most two decimals, so reading the text back keeps only that
                        // precision.
                        string strX = Privivan.Drawing.ScaleUnitUtility.ToString(ptValue.X, objRequiredCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", Drawing.EMeasurementType.Normal);
                        string strY = Privivan.Drawing.ScaleUnitUtility.ToString(ptValue.Y, objRequiredCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", Drawing.EMeasurementType.Normal);
                        // Joined with the list separator and a space so ConvertFrom can split it
                        // again.
                        return strX + strListSeparator + " " + strY;
                    }
                }
            }
            return base.ConvertTo(objContext, objCulture, value, destinationType);
        }

        /// <summary>
        /// With a UI service provider, X and Y are wrapped so child rows also use units; the order
        /// is fixed to X then Y.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext objContext, object value, Attribute[] attributes)
        {
            IServiceProvider objServiceProvider;
            // Without a UI service provider the base properties are returned, so the child rows
            // show plain floats.
            if (Privivan.Reflection.TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
            {
                PropertyDescriptorCollection objPropertyCollection = TypeDescriptor.GetProperties(typeof(PointF), attributes);
                PropertyDescriptor[] objPropList = new PropertyDescriptor[objPropertyCollection.Count];
                for (int i = 0; i < objPropertyCollection.Count; i++)
                {
                    PropertyDescriptor objProperty = objPropertyCollection[i];
                    // Every wrapper shares the one provider, so an edit to X or Y parses units the
                    // same way as the parent row, and its ValueChanged event refreshes that row.
                    objPropList[i] = new ScaleUnitFloatPropertyDescriptor(objProperty, objServiceProvider);
                }

                // Sort with a name list puts X and then Y first in the returned collection,
                // whatever order TypeDescriptor gave.
                return new PropertyDescriptorCollection(objPropList).Sort(new string[] { "X", "Y" });
            }
            return base.GetProperties(objContext, value, attributes);
        }
    }
}
