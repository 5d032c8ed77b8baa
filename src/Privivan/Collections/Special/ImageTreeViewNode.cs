/*
 * Gives a tree node a pair of images that subclasses supply, one for expanded and one for
 * collapsed. It also holds a drawing size that starts at 16 by 16 and can be changed. Its default
 * tree view is an ImageNodeTreeView, which reads these members when drawing the node.
 */
using System.Drawing;
using System.ComponentModel;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public abstract class ImageTreeViewNode : TreeViewNode
    {
        private const int DEFAULT_IMAGE_SIZE = 16;

        private Size m_szImageSize = new Size(DEFAULT_IMAGE_SIZE, DEFAULT_IMAGE_SIZE);

        //--------------------------------------------------------------------------------
        protected ImageTreeViewNode()
        {
        }

        /// <summary>
        /// The DefaultValue string must match the 16-pixel constant that initialises the field, or
        /// designers treat the default size as a changed value.
        /// </summary>
        [DefaultValue(typeof(Size), "16, 16")]
        [Browsable(false)]
        public Size ImageSize
        {
            get { return m_szImageSize; }
            set { m_szImageSize = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public abstract Image ImageExpanded { get; }

        [ReadOnly(true)]
        [Browsable(false)]
        public abstract Image ImageCollapsed { get; }

        protected override IBindingTreeView CreateDefaultTreeViewCore()
        {
            // Replaces the base NodeTreeView so the images above are used.
            return new ImageNodeTreeView(this);
        }

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }
    }
}
