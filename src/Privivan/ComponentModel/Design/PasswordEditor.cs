/*
 * Opens a modal dialog for entering a password into a string property, with length limits taken
 * from the property's attributes. EditValue reads the minimum and maximum from
 * StringMinimumLengthAttribute and StringMaximumLengthAttribute, using 0 when an attribute is
 * absent. It passes them to PasswordEditorDialog and returns the entered password only when the
 * dialog ends with OK. On any other result, or without an editor service, the original value is
 * kept. The preview shows one fixed image.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using Resource;

    #endregion

    public class PasswordEditor : UITypeEditorWithStaticImage {
        #region Fields

        /// <summary>
        /// The image is loaded once, when the class initializes, and every PasswordEditor instance
        /// returns this same object.
        /// </summary>
        public static readonly Image DefaultImage = UIResourceManager.GetImage<PasswordEditor>("ProtectFormHS");

        #endregion

        #region Construction

        public PasswordEditor() {}

        #endregion

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext) {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext objContext, IServiceProvider objServiceProvider, object value)
        {
            IWindowsFormsEditorService objService = objServiceProvider.GetService<IWindowsFormsEditorService>();
            if (objService == null) return value;
            Int32 intMinLength = GetMinLength(objContext.PropertyDescriptor);
            Int32 intMaxLength = GetMaxLength(objContext.PropertyDescriptor);
            using (PasswordEditorDialog objForm = new PasswordEditorDialog(intMinLength, intMaxLength)) {
                if (objService.ShowDialog(objForm) == DialogResult.OK)
                    return objForm.Password;
            }
            return value;
        }

        protected override Image GetImage() {
            return DefaultImage;
        }

        /// <summary>
        /// When there is no attribute, the result is 0, and the dialog's trimmed-length check then
        /// accepts any entry, including empty text.
        /// </summary>
        private Int32 GetMinLength(PropertyDescriptor objProperty) {
            Boolean bIsRequired = IsRequired(objProperty);
            StringMinimumLengthAttribute objMinLength = (StringMinimumLengthAttribute)objProperty.Attributes[typeof (StringMinimumLengthAttribute)];
            if (objMinLength != null)
                return objMinLength.Minimum;
            return 0;
        }

        /// <summary>
        /// Returns true only when the attribute is present and its IsRequired flag is set.
        /// </summary>
        private Boolean IsRequired(PropertyDescriptor objProperty) {
            RequiredAttribute objRequired = (RequiredAttribute)objProperty.Attributes[typeof (RequiredAttribute)];
            return objRequired != null && objRequired.IsRequired;
        }

        /// <summary>
        /// The result, 0 when the attribute is absent, becomes the MaxLength of both password text
        /// boxes in the dialog.
        /// </summary>
        private Int32 GetMaxLength(PropertyDescriptor objProperty) {
            StringMaximumLengthAttribute objMaxLength = (StringMaximumLengthAttribute)objProperty.Attributes[typeof (StringMaximumLengthAttribute)];
            if (objMaxLength != null)
                return objMaxLength.Maximum;
            return 0;
        }
    }
}
