using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Serves as the base class for controls that do not support a border and give full access to their
    /// visual appearance.
    /// </summary>
    /// <remarks>
    /// This class cannot display a border, so the border style is always <see cref="BorderStyle" />.None.
    /// </remarks>
    public abstract class NoBorderFixedSizeControl : FixedSizeControl
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="NoBorderFixedSizeControl" /> class.
        /// </summary>
        /// <param name="intStyle">
        /// The <see cref="EFixedSizeControlStyle" />.
        /// </param>
        protected NoBorderFixedSizeControl(EFixedSizeControlStyle intStyle) : base(intStyle)
        {
        }
        #endregion Construction

        #region Protected Properties
        /// <summary>
        /// Always returns <see langword="false" />.
        /// </summary>
        /// <remarks>
        /// The <see cref="NoBorderFixedSizeControl" /> does not support visual styles on its client area.
        /// </remarks>
        protected sealed override bool SupportsVisualStyle
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Throws a <see cref="System.NotSupportedException" />.
        /// </summary>
        /// <remarks>
        /// The <see cref="NoBorderFixedSizeControl" /> does not support visual styles on its client area.
        /// </remarks>
        protected override VisualStyleElement ThemeElement
        {
            get
            {
                // No theme element exists, because SupportsVisualStyle is always false. Base code
                // should not ask for it.
                throw new System.NotSupportedException();
            }
        }
        #endregion Protected Properties

        #region Public Properties
        /// <summary>
        /// Gets <see cref="BorderStyle" />.None.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        // Needs to be hidden from designer to prevent it from serializing it into the
        // imo#Designer.cs which it normally would do the default value being different.
        // This then causes a InvalidOperationException at runtime trying to access the
        // setter of the readonly property.
        public sealed override BorderStyle BorderStyle
        {
            // The border style is fixed at None; the setter discards every value, so the designer
            // and callers cannot change it.
            get
            {
                return System.Windows.Forms.BorderStyle.None;
            }
            set
            {
            }
        }
        #endregion Public Properties
    }
}
