/*
 * Subclasses the standard-values drop-down editor without adding or changing any behavior.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives


    #endregion

    public class EnumResourceEditor : StandardValuesEditor {
        #region Construction

        public EnumResourceEditor() {}

        #endregion
    }
}
