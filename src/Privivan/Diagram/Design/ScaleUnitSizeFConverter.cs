/*
 * A SizeF type converter for the property grid that shows a size as width and height in the scale
 * unit manager's display unit and stores it in the system unit. ConvertFrom splits the text on the
 * culture's list separator and parses each entry with an optional unit. It then converts each
 * entry to the system unit. ConvertTo does the reverse. GetProperties wraps Width and Height in
 * ScaleUnitFloatPropertyDescriptor, so each part converts the same way. Derived converters can
 * force a locked aspect ratio on both the parsed and the recomposed size by overriding the two
 * virtual hooks.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Privivan.Diagram.Design
{
    public class ScaleUnitSizeFConverter : System.Drawing.SizeFConverter
    {
        public ScaleUnitSizeFConverter()
            : base()
        {
        }

        /// <summary>
        /// Returns true only when the context gives an instance and a property descriptor, the hook
        /// agrees to lock, and the property's current value is a SizeF. That current value is
        /// passed as the old size, so the hook can keep the old width-to-height ratio.
        /// </summary>
        private bool TryGetLockAspectRatioSizeInternal(ITypeDescriptorContext objContext, SizeF szNewSize, out SizeF szOutAspectRatioSize)
        {
            if (objContext != null)
            {
                object objInstance = objContext.Instance;
                PropertyDescriptor objPropertyDescriptor = objContext.PropertyDescriptor;
                if ((objInstance != null) &&
                    (objPropertyDescriptor != null) &&
                    ShouldLockAspectRatio(objInstance))
                {
                    object objValue = objPropertyDescriptor.GetValue(objInstance);
                    if (objValue is SizeF)
                    {
                        SizeF szOldSize = (SizeF)objValue;
                        szOutAspectRatioSize = GetLockAspectRatioSize(objInstance, szOldSize, szNewSize);
                        return true;
                    }
                }
            }
            // Any failed check leaves the new size unchanged for the caller.
            szOutAspectRatioSize = default(SizeF);
            return false;
        }
        /// <summary>
        /// Default is never to lock, so the base converter never calls GetLockAspectRatioSize.
        /// </summary>
        protected virtual bool ShouldLockAspectRatio(object objInstance)
        {
            return false;
        }
        /// <summary>
        /// A derived class that makes ShouldLockAspectRatio return true must override this too, or
        /// every conversion that reaches it throws.
        /// </summary>
        protected virtual SizeF GetLockAspectRatioSize(object objInstance, SizeF szOldSize, SizeF szNewSize)
        {
            throw new NotSupportedException();
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value)
        {
            string strValue = value as string;
            // Non-string input, such as an InstanceDescriptor, falls through to SizeFConverter.
            if (strValue != null)
            {
                strValue = strValue.Trim();
                // Blank or whitespace-only text skips parsing and becomes SizeF.Empty at the end
                // of the string branch.
                if (!string.IsNullOrEmpty(strValue))
                {
                    IServiceProvider objServiceProvider = Privivan.Reflection.TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext);
                    System.Globalization.CultureInfo objRequiredCulture = Privivan.Globalization.CultureManagerUtility.GetRequiredCulture(objServiceProvider, objCulture);
                    Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
                    // Without a scale unit manager, non-blank text also becomes SizeF.Empty rather
                    // than being parsed by the base converter.
                    if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out objScaleUnitManager))
                    {
                        string strListSeparator = objRequiredCulture.TextInfo.ListSeparator;
                        // RemoveEmptyEntries drops doubled separators, so with a separator of ';'
                        // the text "3;;4" yields two entries.
                        string[] arrValue = strValue.Split(new string[] { strListSeparator }, StringSplitOptions.RemoveEmptyEntries);
                        float[] arrFloatValue = new float[arrValue.Length];
                        for (int i = 0; i < arrFloatValue.Length; i++)
                        {
                            float fltValue;
                            Privivan.Drawing.EScaleUnit intInputUnit;
                            // DisplayUnit is passed to TryParse. An entry that fails to parse
                            // counts as 0, not as an error.
                            if (!Privivan.Drawing.ScaleUnitUtility.TryParse(objRequiredCulture, arrValue[i], objScaleUnitManager.DisplayUnit, out fltValue, out intInputUnit, out var intMeasurementType))
                            {
                                fltValue = 0;
                            }
                            // EnsureValidUnit may adjust the parsed unit, with DisplayUnit as its
                            // second argument, before the value is converted into the system unit.
                            objScaleUnitManager.EnsureValidUnit(ref intInputUnit, objScaleUnitManager.DisplayUnit);
                            float fltValueInSystemUnit = Privivan.Drawing.ScaleUnitUtility.Convert(fltValue, intInputUnit, objScaleUnitManager.SystemUnit);
                            arrFloatValue[i] = fltValueInSystemUnit;
                        }

                        SizeF szValue = SizeF.Empty;
                        // With ';' as the separator, "3;4;5" gives width 3 and height 4, and the
                        // third entry is ignored. A single entry "5" sets both width and height to
                        // 5. No entries leaves SizeF.Empty.
                        if (arrFloatValue.Length >= 2)
                        {
                            szValue = new SizeF(arrFloatValue[0], arrFloatValue[1]);
                        }
                        else if (arrFloatValue.Length == 1)
                        {
                            szValue = new SizeF(arrFloatValue[0], arrFloatValue[0]);
                        }
                        // The lock hook runs last, on values already in the system unit.
                        if (TryGetLockAspectRatioSizeInternal(objContext, szValue, out var szAspectSize))
                        {
                            szValue = szAspectSize;
                        }
                        return szValue;
                    }
                }
                return SizeF.Empty;
            }
            return base.ConvertFrom(objContext, objCulture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value, System.Type destinationType)
        {
            if (value is SizeF szValue)
            {
                if (destinationType == typeof(string))
                {
                    IServiceProvider objServiceProvider = Privivan.Reflection.TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext);
                    System.Globalization.CultureInfo objRequiredCulture = Privivan.Globalization.CultureManagerUtility.GetRequiredCulture(objServiceProvider, objCulture);
                    Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
                    if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(objServiceProvider, out objScaleUnitManager))
                    {
                        string strListSeparator = objRequiredCulture.TextInfo.ListSeparator;
                        // Both parts use the "0.##" format, so 2.456 shows as 2.46 in the display
                        // unit.
                        string strWidth = Privivan.Drawing.ScaleUnitUtility.ToString(szValue.Width, objRequiredCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", Drawing.EMeasurementType.Normal);
                        string strHeight = Privivan.Drawing.ScaleUnitUtility.ToString(szValue.Height, objRequiredCulture, objScaleUnitManager.SystemUnit, objScaleUnitManager.DisplayUnit, "0.##", Drawing.EMeasurementType.Normal);
                        // A space follows the separator, for example "3; 4". ConvertFrom accepts
                        // that text back because it trims the whole string and hands each entry to
                        // TryParse.
                        return strWidth + strListSeparator + " " + strHeight;
                    }
                }
            }
            return base.ConvertTo(objContext, objCulture, value, destinationType);
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext objContext, object value, Attribute[] attributes)
        {
            IServiceProvider objServiceProvider;
            // Without a UI service provider, the plain SizeF members are used, so they are shown
            // without unit conversion.
            if (Privivan.Reflection.TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
            {
                PropertyDescriptorCollection objPropertyCollection = TypeDescriptor.GetProperties(typeof(SizeF), attributes);
                PropertyDescriptor[] objPropList = new PropertyDescriptor[objPropertyCollection.Count];
                for (int i = 0; i < objPropertyCollection.Count; i++)
                {
                    PropertyDescriptor objProperty = objPropertyCollection[i];
                    objPropList[i] = new ScaleUnitFloatPropertyDescriptor(objProperty, objServiceProvider);
                }

                // Sorting by name list puts Width before Height in the grid.
                return new PropertyDescriptorCollection(objPropList).Sort(new string[] { "Width", "Height" });
            }
            return base.GetProperties(objContext, value, attributes);
        }

        /// <summary>
        /// The cast to float needs both keys to be present and boxed as float; otherwise it throws.
        /// Sealing keeps derived converters on the aspect-ratio hooks instead of this method.
        /// </summary>
        public sealed override object CreateInstance(ITypeDescriptorContext objContext, System.Collections.IDictionary objPropertyValues)
        {
            SizeF szValue = new SizeF(((float)objPropertyValues["Width"]),
                ((float)objPropertyValues["Height"]));
            if (TryGetLockAspectRatioSizeInternal(objContext, szValue, out var szOutAspectRatioSize))
            {
                return szOutAspectRatioSize;
            }
            // When no lock applies, SizeFConverter builds the size from the same dictionary.
            return base.CreateInstance(objContext, objPropertyValues);
        }
    }
}
