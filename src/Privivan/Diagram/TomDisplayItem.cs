using System.Drawing;

namespace Privivan.Diagram
{
    /// <summary>
    /// Base class for all Display objects (TomDisplayParagraph, TomDisplayRow and TomDisplayRun)
    /// </summary>
    public abstract class TomDisplayItem
    {
        /// <summary>
        /// Owner is the paragraph for rows and runs, and null for a paragraph.
        /// </summary>
        protected TomDisplayItem(TomDisplayItem objOwner)
        {
            this.Owner = objOwner;
        }

        protected TomDisplayItem()
        {
        }

        /// <summary>
        /// Gets
        /// </summary>
        public TomDisplayItem Owner { get; protected set; }

        /// <summary>
        /// Gets. Defines measure state of this element.
        /// </summary>
        protected ETomDisplayItemMeasureStates MeasureState { get; set; }

        /// <summary>
        /// Gets. 
        /// </summary>
        public PointF Location { get; set; }

        /// <summary>
        /// Gets. 
        /// </summary>
        public SizeF Size { get; set; }

        /// <summary>
        /// Bounds are in the owner's coordinates, which is why painting translates by Location.
        /// </summary>
        public RectangleF GetBounds()
        {
            return new RectangleF(this.Location, this.Size);
        }
    }
}
