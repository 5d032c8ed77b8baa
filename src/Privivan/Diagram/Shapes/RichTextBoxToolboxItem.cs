using Privivan.Ui;
using System.Drawing;
using Privivan.Diagram.Shapes.Tools;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes;

/// <summary>
/// An abstract base class for all rich text box type toolbox items.
/// </summary>
public abstract class RichTextBoxToolboxItem : RectangleToolboxItem
{
    /// <summary>
    /// Creates a new RichTextBoxToolboxItem instance.
    /// </summary>
    public RichTextBoxToolboxItem() {
    }

    /// <summary>
    /// Tries to create shape instances that are to be inserted into the diagram.
    /// </summary>
    /// <param name="objPageView">The target page view.</param>
    /// <param name="objUIManager">The UI manager.</param>
    /// <param name="pntLocation">The location where the user dropped the item on the canvas.</param>
    /// <param name="objResult">Returns the collecting shape instances to insert.</param>
    /// <returns>Returns true if successfull.</returns>
    protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult)
    {
        // Creates the shape at a very small fixed square size at the drop point. Because layout
        // sets the height from the text, only the width stays at this value.
        ShapePage page = objPageView.Page;
        // The size is given in inches and converted to the page's scale unit with no DPI provider.
        float fltSizeInScaleUnits = ScaleUnitUtility.Convert(0.010416667f, EScaleUnit.Inch, page.Unit, (IDpiProvider?)null);
        RectangleF rcBounds = new RectangleF(pntLocation, new SizeF(fltSizeInScaleUnits, fltSizeInScaleUnits));
        // Derived toolbox items decide the concrete shape. This method always reports success.
        RichTextBoxShape shape = CreateRichTextBoxShapeInstance(objPageView, rcBounds);
        objResult.Add(shape);
        return true;
    }

    /// <summary>
    /// Creates a new RichtTextBoxShape instance.
    /// </summary>
    /// <param name="objPageView"></param>
    /// <param name="rcBounds"></param>
    /// <returns></returns>
    protected abstract RichTextBoxShape CreateRichTextBoxShapeInstance(ShapePageView objPageView, RectangleF rcBounds);
}
