using System;
using System.ComponentModel;

namespace Privivan.ComponentModel {
    /// <summary>
    /// This attribute provides display names on enumerations
    /// </summary>
    [System.AttributeUsage(
        AttributeTargets.Field, // only applies to enumerations
        AllowMultiple = false, // first occurrance counts...
        Inherited = true       // definately inherited!
    )]
    [System.Serializable]
    public class EnumDisplayNameAttribute : Attribute {

        #region Public Instance Constructors --------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="strDisplayName">Display name</param>
        public EnumDisplayNameAttribute(string strDisplayName) {
            DisplayName = strDisplayName;
        }

        #endregion

        #region Public Instance Properties -----------------------------------

        /// <summary>
        /// DisplayName
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName {
            get;
            private set;
        }

        #endregion

        #region Public Static Methods ---------------------------------------

        /// <summary>
        /// Gets the display name of an enumeration value.
        /// </summary>
        public static string GetDisplayName<T>(object objValue) where T : struct {
            return GetDisplayName(typeof(T), objValue);
        }

        /// <summary>
        /// Gets the display name of an enumeration value.
        /// </summary>
        public static string GetDisplayName(Type objType, object objValue) {
            var objAttribute = Privivan.EnumUtility.GetCustomAttributeOfEnumValue<EnumDisplayNameAttribute>(objValue);
            if (objAttribute == null) {
                // Values without the attribute fall back to their enum member name.
                return objValue.ToString();
            }
            return objAttribute.DisplayName;
        }


        #endregion


    }
}
