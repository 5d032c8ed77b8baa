using System;


namespace Privivan.ComponentModel {


    /// <summary>
    /// Applied if a value retrieved is automatically increased onto the previous / default value in the property field.
    /// </summary>
    [System.Serializable]
    [System.AttributeUsage(
        AttributeTargets.Property, // valid on properties
        AllowMultiple = false, // multiple attributes disallowed
        Inherited = true // inherited
    )]
    public class AutoIncrementAttribute : Attribute {

        #region Public Instance Constructors --------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoIncrementAttribute"/> class.
        /// </summary>
        /// <param name="bIsAutoIncrement">true if auto increment</param>
        public AutoIncrementAttribute(bool bIsAutoIncrement) {
            IsAutoIncrement=bIsAutoIncrement;
        }


        #endregion

        #region Public Static Fields ----------------------------------------


        /// <summary>
        /// Gets the default attribute.
        /// </summary>
        public static readonly AutoIncrementAttribute Default = new AutoIncrementAttribute(false);


        #endregion

        #region Public Instance Properties ----------------------------------

        /// <summary>
        /// Gets a value indicating whether this instance is auto increment.
        /// </summary>
        /// <value>true if this instance is auto increment; otherwise, false.</value>
        public bool IsAutoIncrement {
            get;
            private set;
        }

        #endregion

        #region Overrides ---------------------------------------------------

        /// <summary>
        /// When overridden in a derived class, returns whether the value of this instance is the default value for the derived class.
        /// </summary>
        /// <returns>
        /// true if the specified value is the default value for the attribute's derived type; otherwise, false.
        /// </returns>
        public override bool IsDefaultAttribute() {
            // Reference comparison: only the shared Default instance counts as default, not
            // another instance built with false.
            return this == Default;
        }

        #endregion

    }

}
