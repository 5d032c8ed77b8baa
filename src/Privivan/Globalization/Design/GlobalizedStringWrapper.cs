/*
 * The root UI element that holds one GlobalizedString for the editor. Its children are
 * GlobalizedStringValueWrapper rows, each reading the string back through its Parent, so this
 * element must be their parent. The child collection's default view is typed to
 * GlobalizedStringValueWrapper.
 */
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Globalization.Design
{
    public class GlobalizedStringWrapper : UIElement
    {
        private GlobalizedString m_objString;

        #region Construction
        public GlobalizedStringWrapper(GlobalizedString objString)
        {
            // Kept by reference, so edits made through the child rows change this same object.
            m_objString = objString;
        }

        #endregion

        #region Properties

        public override bool SupportsMultipleParents
        {
            get
            {
                return false;
            }
        }

        public GlobalizedString GlobalizedString
        {
            get { return m_objString; }
        }
        #endregion

        #region Overridables

        /// <summary>
        /// Swaps in a collection whose default view lists value wrappers.
        /// </summary>
        protected override UIElementChildCollection CreateChildrenInstance()
        {
            return new GlobalizedStringWrapperChildCollection(this);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Only the reference is dropped; the string itself is not disposed here.
                    m_objString = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
        #endregion

        #region built-in classes
        private class GlobalizedStringWrapperChildCollection : UIElementChildCollection
        {
            public GlobalizedStringWrapperChildCollection(GlobalizedStringWrapper objOwner)
                : base(objOwner)
            {
            }

            /// <summary>
            /// The view works on GlobalizedStringValueWrapper children for any view mode.
            /// </summary>
            protected override UIObject.IChildCollectionView CreateDefaultViewCore(UIObject.EChildCollectionViewMode intMode)
            {
                return new UIElementChildCollectionView<GlobalizedStringValueWrapper>(this, intMode);
            }
        }
        #endregion
    }
}
