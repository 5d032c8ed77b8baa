/*
 * Abstract standard-values editor that always reports preview support. It paints the image that
 * GetImage picks, scaled into the cell by UITypeEditorUtility. Subclasses can block painting for a
 * given value through ShouldPaintValue, and a null image paints nothing.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;

    #endregion

    [Serializable]
    public abstract class UITypeEditorWithImage : StandardValuesEditor {
        #region Methods

        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context) {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e) {
            if (ShouldPaintValue(e)) {
                Image objImage = GetImage(e);
                if (objImage != null)
                    UITypeEditorUtility.PaintValue(e, objImage);
            }
        }
        #endregion

        protected virtual Boolean ShouldPaintValue(PaintValueEventArgs e) {
            return true;
        }

        #region Abstract

        /// <summary>
        /// Receives the paint arguments, so the image can depend on the value being drawn.
        /// </summary>
        protected abstract Image GetImage(PaintValueEventArgs e);

        #endregion
    }
}
