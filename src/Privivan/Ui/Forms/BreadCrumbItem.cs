/*
 * Common base for breadcrumb entries. It plugs them into the generic flow, arrange, cursor and
 * tooltip interfaces by forwarding each explicit interface member to a typed abstract or virtual
 * member. Location and Size hold the item's layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Privivan.Drawing;
using Privivan.Text;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public abstract class BreadCrumbItem : IFlowItem, IArrangableItem,
        ICursorProvider, ITooltipProvider
    {
        protected BreadCrumbItem()
            : base()
        {
            // Nothing to do.
        }

        [TypeConverter(typeof(PointFConverter))]
        public PointF Location { get; set; }

        public SizeF Size { get; set; }

        /// <summary>
        /// Subclasses override the tooltip members. By default all three supply null or None.
        /// </summary>
        protected virtual string TooltipText => null;

        protected virtual string TooltipTitle => null;

        protected virtual ToolTipIcon TooltipIcon
            => ToolTipIcon.None;

        string ITooltipProvider.TooltipText => this.TooltipText;

        string ITooltipProvider.TooltipTitle => this.TooltipTitle;

        ToolTipIcon ITooltipProvider.TooltipIcon => this.TooltipIcon;

        public abstract void OnPaint(BreadCrumbItemPaintEventArgs e);

        void IFlowItem.OnPaint(IFlowItemPaintEventArgs e)
        {
            // The cast throws if the host passes paint arguments that are not
            // BreadCrumbItemPaintEventArgs.
            this.OnPaint((BreadCrumbItemPaintEventArgs)e);
        }

        public abstract SizeF
            OnMeasure(BreadCrumbItemMeasureEventArgs e,
            float fltMaxWidth);

        SizeF IFlowItem.OnMeasure(IFlowItemMeasureEventArgs e,
            float fltMaxWidth)
        {
            // As with painting, the cast requires BreadCrumbItemMeasureEventArgs.
            return this.OnMeasure((BreadCrumbItemMeasureEventArgs)e,
                fltMaxWidth);
        }

        RectangleF IFlowItem.InvalidateRectangle
        {
            get
            {
                // The area to repaint is the rectangle from GetBounds, grown by 2 units
                // horizontally and vertically so that edge pixels are included.
                RectangleF rcBounds = this.GetBounds();
                RectangleUtility.InflateF(ref rcBounds, 2, 2);
                return rcBounds;
            }
        }

        public abstract bool HitTest(PointF pntLocation);

        public virtual Cursor GetCursor(PointF pntLocation)
        {
            // Every point gets the hand cursor unless a subclass overrides this.
            return Cursors.Hand;
        }
    }
}
