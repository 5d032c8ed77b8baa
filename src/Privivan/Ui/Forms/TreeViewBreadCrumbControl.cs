/*
 * A breadcrumb bar tied to a TreeView. It shows the path from the root to the selected node as
 * crumbs separated by delimiters, with an optional trailing "(filtered)" marker. UpdateItems
 * rebuilds the list, followed by AdjustSize, whenever the tree's selection changes or Filtered
 * flips. Clicking a crumb that is not marked selected selects its node in the tree and clears the
 * filter. Painting and measuring go through the FlowItemControl base, which receives fonts,
 * brushes and a format built on each call by CreatePaintEventArgs and CreateMeasureArgs; the
 * nested item classes pick among these by selection and hover state.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Double-clicking the control in the designer wires up FilteredChanged.
    /// </summary>
    [DefaultEvent("FilteredChanged")]
    public class TreeViewBreadCrumbControl : FlowItemControl, IBreadCrumbControl, IFlowItemControl
    {
        /// <summary>
        /// The default filtered value.
        /// </summary>
        public const Boolean DefaultFiltered = false;

        /// <summary>
        /// Raised after the items have been rebuilt and resized for a new Filtered value.
        /// </summary>
        public event EventHandler FilteredChanged;

        /// <summary>
        /// The associated tree-view control.
        /// </summary>
        private TreeView m_objTreeView;

        /// <summary>
        /// <see langword="true"/> when the control is filtered, otherwise <see langword="false"/>.
        /// </summary>
        private Boolean m_bIsFiltered;

        public TreeViewBreadCrumbControl()
        {

        }

        /// <summary>
        /// Turns off themed drawing; ThemeElement below throws if read, and both are sealed
        /// together.
        /// </summary>
        protected sealed override bool SupportsVisualStyle
        {
            get
            {
                return false;
            }
        }

        protected sealed override System.Windows.Forms.VisualStyles.VisualStyleElement ThemeElement
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Items for this control are held in a BreadCrumbItemCollection.
        /// </summary>
        protected override IList CreateItemsInstance()
        {
            return new BreadCrumbItemCollection();
        }

        [DefaultValue(DefaultFiltered)]
        public Boolean Filtered
        {
            get
            {
                return m_bIsFiltered;
            }

            // Only a real change does work. The crumbs are rebuilt so the selected crumb and the
            // filter marker match the new value, the control is resized, and then FilteredChanged
            // fires, so handlers see the updated layout.
            set
            {
                if (m_bIsFiltered != value)
                {
                    m_bIsFiltered = value;
                    UpdateItems();
                    AdjustSize();

                    OnFilteredChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnFilteredChanged(EventArgs e)
        {
            if (FilteredChanged != null)
            {
                FilteredChanged(this, e);
            }
        }

        public TreeView TreeView
        {
            get
            {
                return m_objTreeView;
            }

            // Unhooks the old tree before hooking the new one, so reassigning the same tree leaves
            // a single handler. Assigning a tree does not rebuild the crumbs; they appear on its
            // next AfterSelect or Filtered change.
            set
            {
                if (m_objTreeView != null)
                {
                    m_objTreeView.AfterSelect -= new TreeViewEventHandler(TreeView_AfterSelect);
                }

                m_objTreeView = value;

                if (m_objTreeView != null)
                {
                    m_objTreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
                }
            }
        }

        /// <summary>
        /// Each selection change rebuilds once. When filtered, clearing Filtered rebuilds through
        /// its setter and raises FilteredChanged; otherwise the rebuild happens here.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (Filtered)
            {
                Filtered = false;
            }
            else
            {
                UpdateItems();
                AdjustSize();
            }
        }

        protected override IFlowItemPaintEventArgs CreatePaintEventArgs(PaintEventArgs e, IFlowItem objHoverItem)
        {
            var objGraphics = e.Graphics;
            var objClipRectangle = e.ClipRectangle;

            // New fonts, brushes and format are created on every paint and handed to the event
            // args; this method keeps no reference to them. The hover font has the same Regular
            // style as the normal font, so hovering does not change text width.
            var objNormalFont = CreateFont(FontStyle.Regular);
            var objSelectedFont = CreateFont(FontStyle.Bold);
            var objHoverFont = CreateFont(FontStyle.Regular);

            // Dark gray is passed as the gray-scale brush.
            var objGrayScaleBrush = new SolidBrush(System.Drawing.Color.DarkGray);
            // When the control is disabled, selected and hover text use GrayText instead of
            // ForeColor.
            var objSelectedBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText);
            var objHoverBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText);

            var objFormat = CreateFormat();

            return new BreadCrumbItemPaintEventArgs(
                this, objGraphics,
                objNormalFont, objSelectedFont, objHoverFont,
                objFormat,
                objGrayScaleBrush, objSelectedBrush, objHoverBrush,
                objClipRectangle, objHoverItem);
        }

        /// <summary>
        /// Builds the same fonts and format as painting, so measured widths match what is drawn;
        /// measuring needs no brushes.
        /// </summary>
        protected override IFlowItemMeasureEventArgs CreateMeasureArgs(Graphics objGraphics, IFlowItem objHoverItem)
        {
            var objNormalFont = CreateFont(FontStyle.Regular);
            var objSelectedFont = CreateFont(FontStyle.Bold);
            var objHoverFont = CreateFont(FontStyle.Regular);

            var objFormat = CreateFormat();

            return new BreadCrumbItemMeasureEventArgs(
                this, objGraphics,
                objNormalFont, objSelectedFont, objHoverFont,
                objFormat, objHoverItem);
        }

        /// <summary>
        /// Rebuilds Items from scratch by walking from the selected node up through Parent to the
        /// root, inserting each crumb at the front. For C under B under A the list grows as [C],
        /// then [B, D, C], then [A, D, B, D, C], where D is a delimiter. With no tree or no
        /// selected node the list stays empty.
        /// </summary>
        private void UpdateItems()
        {
            // Access the items
            var objItems = Items;

            // Clear the items
            objItems.Clear();

            // Get the bread crumb nodes if a treeview is associated
            var objTreeView = TreeView;
            if (objTreeView != null)
            {
                // Get the image list
                var objImageList = objTreeView.ImageList;

                var intIndex = 0;
                TreeNode objTreeNode;
                for (objTreeNode = objTreeView.SelectedNode; objTreeNode != null; objTreeNode = objTreeNode.Parent)
                {
                    // A delimiter is inserted only in front of an existing crumb, so the path
                    // never starts with a delimiter.
                    if (objItems.Count > 0)
                    {
                        objItems.Insert(0, new BreadCrumbDelimiter());
                    }

                    // intIndex 0 is the selected node itself. It is shown selected only when not
                    // filtered, which also makes it clickable while filtered.
                    var breadCrumb = new BreadCrumbNode
                    {
                        Node = objTreeNode,
                        IsSelected = intIndex == 0 && !Filtered,

                        ImageList = objImageList
                    };

                    objItems.Insert(0, breadCrumb);
                    intIndex++;
                }

                // The filter marker is appended after the last crumb only when there is a path; an
                // empty path shows nothing even when Filtered is true.
                if (objItems.Count > 0)
                {
                    // Add the filter item
                    if (Filtered)
                    {
                        objItems.Add(new BreadCrumbDelimiter());
                        objItems.Add(new BreadCrumbFilterItem());
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var objTreeView = TreeView;
            if (objTreeView != null)
            {
                // Only BreadCrumbNode hits act on the tree; the filter item never reports a hit,
                // and neither does the crumb marked selected.
                var objItem = HitTest(e.Location) as BreadCrumbNode;
                if (objItem != null)
                {
                    // When this changes the selection, the tree raises AfterSelect, which rebuilds
                    // the crumbs.
                    objTreeView.SelectedNode = objItem.Node;
                    // Clears the filter even when no AfterSelect follows, for example when the
                    // already selected node is clicked while filtered; if the handler has already
                    // cleared it, this does nothing.
                    Filtered = false;
                }
            }

            base.OnMouseDown(e);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                // Detaches from the tree so it stops calling into this control, and drops
                // FilteredChanged subscribers; this happens only on an explicit dispose and only
                // once.
                if (bIsDisposing)
                {
                    // Dereference the tree view
                    if (m_objTreeView != null)
                    {
                        m_objTreeView.AfterSelect -= new TreeViewEventHandler(TreeView_AfterSelect);
                        m_objTreeView = null;
                    }

                    FilteredChanged = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// Explicit interface member that passes the control's own Enabled to the flow items.
        /// </summary>
        Boolean IFlowItemControl.Enabled
        {
            get
            {
                return Enabled;
            }
        }

        /// <summary>
        /// Represents a filter item.
        /// </summary>
        private class BreadCrumbFilterItem : BreadCrumbImageAndTextItem
        {
            public BreadCrumbFilterItem()
            {
            }

            /// <summary>
            /// The marker always uses the selected (bold) font and brush.
            /// </summary>
            protected override void DrawText(BreadCrumbItemPaintEventArgs e, String strText, RectangleF rcTextBounds)
            {
                e.Graphics.DrawString(strText, e.SelectedFont, e.SelectedBrush, rcTextBounds, e.Format);
            }

            /// <summary>
            /// Without an image, DrawImage does nothing and GetImageSize reserves no space.
            /// </summary>
            protected override Boolean HasImage
            {
                get
                {
                    return false;
                }
            }

            protected override void DrawImage(BreadCrumbItemPaintEventArgs e, RectangleF rcImageBounds)
            {

            }

            protected override String GetText()
            {
                return "(filtered)";
            }

            /// <summary>
            /// Measured with the same bold font it is drawn with.
            /// </summary>
            protected override SizeF MeasureText(BreadCrumbItemMeasureEventArgs e, String strText, float fltMaxWidth)
            {
                return GraphicsExtension.MeasureString(e.Graphics, strText, e.SelectedFont, fltMaxWidth, e.Format);
            }

            protected override Size GetImageSize()
            {
                return new Size();
            }

            public override Boolean HitTest(PointF pntLocation)
            {
                // Filter-Items are never hit
                return false;
            }
        }

        /// <summary>
        /// Represents a tree-view node.
        /// </summary>
        private class BreadCrumbNode : BreadCrumbImageAndTextItem
        {
            public BreadCrumbNode()
            {
            }

            /// <summary>
            /// Gets and sets the associated tree-view node.
            /// </summary>
            public TreeNode Node
            {
                get;
                set;
            }

            /// <summary>
            /// Gets and sets the associated image-list.
            /// </summary>
            public ImageList ImageList
            {
                get;
                set;
            }

            /// <summary>
            /// Gets and sets the selection. If <see langword="true"/>, the item is shown selected.
            /// </summary>
            public Boolean IsSelected
            {
                get;
                set;
            }

            /// <summary>
            /// Selection wins over hover: a selected crumb is always drawn with the selected font
            /// and brush.
            /// </summary>
            protected override void DrawText(BreadCrumbItemPaintEventArgs e, String strText, RectangleF rcTextBounds)
            {
                var objGraphics = e.Graphics;
                var bIsHoverItem = e.IsHoverItem(this);

                if (IsSelected)
                {
                    objGraphics.DrawString(strText, e.SelectedFont, e.SelectedBrush, rcTextBounds, e.Format);
                }
                else if (bIsHoverItem)
                {
                    objGraphics.DrawString(strText, e.HoverFont, e.HoverBrush, rcTextBounds, e.Format);
                }
                else
                {
                    objGraphics.DrawString(strText, e.NormalFont, e.NormalBrush, rcTextBounds, e.Format);
                }
            }

            protected override Boolean HasImage
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The selected or hovered crumb is drawn in color, any other crumb through
            /// e.GrayScale. Nothing is drawn without an image list or when the node's ImageIndex
            /// falls outside it, such as -1.
            /// </summary>
            protected override void DrawImage(BreadCrumbItemPaintEventArgs e, RectangleF rcImageBounds)
            {
                var objGraphics = e.Graphics;
                var bIsHoverItem = e.IsHoverItem(this);

                var objImageList = ImageList;
                if (objImageList != null)
                {
                    var intIndex = Node.ImageIndex;
                    if ((intIndex >= 0) && (intIndex < objImageList.Images.Count))
                    {
                        var objImage = objImageList.Images[intIndex];
                        if (IsSelected || bIsHoverItem)
                        {
                            objGraphics.DrawImage(objImage, ImageBounds.Location);
                        }
                        else
                        {
                            objGraphics.DrawImage(objImage, ImageBounds.Location, GraphicsUnit.Pixel, e.GrayScale);
                        }
                    }
                }
            }

            protected override String GetText()
            {
                return Node.Text;
            }

            protected override SizeF MeasureText(BreadCrumbItemMeasureEventArgs e, String strText, float fltMaxWidth)
            {
                var objGraphics = e.Graphics;
                // Crumbs not marked selected are measured with the hover font, which is Regular
                // like the normal font, so the width fits both states.
                var objFont = IsSelected ? e.SelectedFont : e.HoverFont;

                return GraphicsExtension.MeasureString(objGraphics, strText, objFont, fltMaxWidth, e.Format);
            }

            /// <summary>
            /// HasImage is always true, so every crumb reserves the list's full image size even
            /// when its node has no valid image index.
            /// </summary>
            protected override Size GetImageSize()
            {
                var objImageList = ImageList;
                if (objImageList != null)
                {
                    return objImageList.ImageSize;
                }

                return new Size();
            }

            /// <summary>
            /// The crumb marked selected reports no hit, so clicking it does nothing; other crumbs
            /// use the base hit test.
            /// </summary>
            public override Boolean HitTest(PointF pntLocation)
            {
                if (!IsSelected)
                {
                    return base.HitTest(pntLocation);
                }

                return false;
            }

            /// <summary>
            /// Falls back to the node text when the node has no tooltip of its own.
            /// </summary>
            protected override String TooltipText
            {
                get
                {
                    var strToolTipText = Node.ToolTipText;
                    if (!string.IsNullOrEmpty(strToolTipText))
                    {
                        return strToolTipText;
                    }

                    return Node.Text;
                }
            }
        }
    }
}
