/*
 * Pairs an enum value with a culture manager and string-resource options, so that ToString yields
 * the value's localized resource text. The culture is looked up from the manager on every ToString
 * call rather than stored, so changing the manager's culture changes the text of existing
 * wrappers.
 */
using System.Globalization;

using Privivan.Reflection;
using Privivan.Resource;

namespace Privivan.Globalization
{
    /// <summary>
    /// Enum type wrapper where ToString returns an enum value in a special resource.
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    public class EnumValueWrapper<TEnum> where TEnum : struct, System.Enum
    {
        public EnumValueWrapper(ICultureManager objCultureManager, TEnum objEnumValue, EStringResourceOptions intOptions)
        {
            this.CultureManager = objCultureManager;
            this.EnumValue = objEnumValue;
            this.Options = intOptions;
        }

        public EnumValueWrapper(ICultureManager objCultureManager, TEnum objEnumValue) : this(objCultureManager, objEnumValue, EStringResourceOptions.Default)
        {
        }

        public ICultureManager CultureManager { get; private set; }
        public TEnum EnumValue { get; private set; }
        public EStringResourceOptions Options { get; private set; }

        protected CultureInfo CurrentCulture {
            get {
                return CultureManagerUtility.GetRequiredCulture(this.CultureManager);
            }
        }

        public override string ToString()
        {
            CultureInfo objCulture = this.CurrentCulture;
            // When no culture is obtained, the fallback is object.ToString, which gives the
            // wrapper's type name.
            if (objCulture != null) {
                return EnumValueResourceManagerUtility.GetString(EnumValue, objCulture, Options);
            }

            return base.ToString();
        }
    }
}
