using System;
using System.Drawing;

using Privivan.Drawing;
using Privivan.Ui;

using Privivan.Diagram.Shapes.Tools;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Represents a toolbox item that can create instances of the TextBox class.
    /// </summary>
    public abstract class TextBoxToolboxItem : RectangleToolboxItem
    {
        // methods

        /// <summary>
        /// Creates a new shape instance at the specified location.
        /// </summary>
        /// <param name="rcBounds">The rcBounds of the new shape instance.</param>
        /// <returns>The shape instance.</returns>
        protected abstract TextBoxShape CreateTextBoxShapeInstance(ShapePageView objPageView, RectangleF rcBounds);

        /// <summary>
        /// Initializes a new instance of the TextBoxToolboxItem class.
        /// </summary>
        public TextBoxToolboxItem()
        {
        }

        /// <summary>
        /// Creates a new shape instance at the specified point.
        /// </summary>
        /// <returns>A value indicating whether the shape instances could be created successfully.</returns>
        protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult)
        {
            // The new shape starts one device pixel wide and high (1/96 inch converted into the
            // page unit), anchored at the drop point; the caller or a later drag is expected to
            // size it.
            ShapePage page = objPageView.Page;
            Single size = ScaleUnitUtility.Convert(1.0F / 96, EScaleUnit.Inch, page.Unit);
            RectangleF rcBounds = new RectangleF(pntLocation, new SizeF(size, size));
            TextBoxShape shape = CreateTextBoxShapeInstance(objPageView, rcBounds);
            // Always reports success; the only outcome is the single shape added to objResult.
            objResult.Add(shape);
            return true;
        }
    }
}
