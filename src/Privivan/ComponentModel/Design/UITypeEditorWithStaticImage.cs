/*
 * Supplies one image per editor instance. The parameterless GetImage is called on the first paint
 * and its result is cached. A null result is requested again on the next paint.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Drawing.Design;

    #endregion

    [Serializable]
    public abstract class UITypeEditorWithStaticImage : UITypeEditorWithImage {
        #region Fields

        private Image m_objImage;

        #endregion

        protected sealed override Image GetImage(PaintValueEventArgs e) {
            if (m_objImage == null) {
                m_objImage = GetImage();
            }
            return m_objImage;
        }

        #region Abstract

        protected abstract Image GetImage();

        #endregion
    }
}
