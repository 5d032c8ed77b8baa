/*
 * Extends NodeTreeView so that nodes deriving from ImageTreeViewNode are drawn with an image. The
 * image is picked from the node's expanded or collapsed image according to the event's expand
 * state. A node reports image support only when that image is not null, and the size comes from
 * the node's ImageSize setting rather than from the image. Nodes of other types get no image.
 */
using System.Drawing;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public class ImageNodeTreeView : NodeTreeView
    {
        //--------------------------------------------------------------------------------
        public ImageNodeTreeView(TreeViewNode objOwner)
            : base(objOwner)
        {
        }

        //--------------------------------------------------------------------------------
        private Image GetImageInternal(BindingTreeViewImageEventArgs e)
        {
            // Chooses the image by the node's current expand state; returns null when the node
            // is not an ImageTreeViewNode.
            ImageTreeViewNode objNode = this.GetNode<ImageTreeViewNode>(e.Node);
            if (objNode == null)
            {
                return null;
            }

            if (e.IsExpanded)
            {
                return objNode.ImageExpanded;
            }

            return objNode.ImageCollapsed;
        }

        //--------------------------------------------------------------------------------
        protected override bool SupportsImageCore(BindingTreeViewImageEventArgs e)
        {
            // Support depends on the current state, so a node may show an image when expanded and
            // none when collapsed.
            return GetImageInternal(e) != null;
        }

        protected override Size GetImageSizeCore(BindingTreeViewImageEventArgs e)
        {
            ImageTreeViewNode objNode = this.GetNode<ImageTreeViewNode>(e.Node);
            if (objNode != null)
            {
                // The configured ImageSize is returned even when the image for the current state
                // is null or has another size.
                return objNode.ImageSize;
            }

            // Reached only when the node is not an ImageTreeViewNode, which has no image.
            Image objImage = GetImageInternal(e);
            return objImage != null ? objImage.Size : Size.Empty;
        }

        protected override void PaintImageCore(BindingTreeViewPaintImageEventArgs e)
        {
            Image objImage = GetImageInternal(e);
            // Passing explicit width and height scales the image to fill ImageBounds.
            e.Graphics.DrawImage(
                objImage,
                e.ImageBounds.X,
                e.ImageBounds.Y,
                e.ImageBounds.Width,
                e.ImageBounds.Height);
        }
    }
}
