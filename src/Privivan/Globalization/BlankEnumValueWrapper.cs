/*
 * Wraps an enum value exactly like the base class but overrides ToString to return an empty
 * string, so anything displayed through ToString shows blank while the wrapper still carries the
 * enum value.
 */
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Resource;

namespace Privivan.Globalization
{
    /// <summary>
    /// Enum value wrapper that returns string.empty.
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    public class BlankEnumValueWrapper<TEnum> : EnumValueWrapper<TEnum> where TEnum : struct, System.Enum
    {
        public BlankEnumValueWrapper(ICultureManager objCultureManager, TEnum objEnumValue) : base(objCultureManager, objEnumValue)
        {
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
