using System;
using System.Drawing;

using Privivan.Drawing;
using Privivan.Ui;

using Privivan.Diagram.Shapes.Tools;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Represents a toolbox item that can create instances of the AttachmentShape class.
    /// </summary>
    public abstract class AttachmentToolboxItem : RectangleToolboxItem
    {
        // methods

        /// <summary>
        /// Creates a new shape instance at the specified location.
        /// </summary>
        /// <param name="rcBounds">The rcBounds of the new shape instance.</param>
        /// <returns>The shape instance.</returns>
        protected abstract AttachmentShape CreateAttachmentShapeInstance(ShapePageView objPageView, in RectangleF rcBounds);

        /// <summary>
        /// Initializes a new instance of the AttachmentToolboxItem class.
        /// </summary>
        public AttachmentToolboxItem()
        {
        }

        /// <summary>
        /// Creates a new shape instance at the specified location.
        /// </summary>
        /// <returns>A value indicating whether the shape instances could be created successfully.</returns>
        protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult)
        {
            ShapePage page = objPageView.Page;
            // Same start size as the text box item: one device pixel (1/96 inch) in the page unit
            // at the drop point.
            Single size = ScaleUnitUtility.Convert(1.0F / 96, EScaleUnit.Inch, page.Unit);
            RectangleF rcBounds = new RectangleF(pntLocation, new SizeF(size, size));
            AttachmentShape shape = CreateAttachmentShapeInstance(objPageView, rcBounds);
            objResult.Add(shape);
            return true;
        }
    }
}
