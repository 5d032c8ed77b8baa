/*
 * Supplies the editing designer for tiles shapes; it keeps the container drag handles and creates
 * a BritetecTilesPreviewShape for interactive transforms.
 */
using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.Transform;

namespace Belribex.ImagePrint.Client.Data;
public class BritetecTilesShapeDesigner : ContainerShapeDesigner
{
    public BritetecTilesShapeDesigner(IShape objShape) : base(objShape) {}

    protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
    {
        base.DrawDragHandles(objGraphics, objPageView, intState);
    }

    /// <summary>
    /// Creates a new preview on each call, bound to the given page view and transform.
    /// </summary>
    public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
    {
        return new BritetecTilesPreviewShape(objPageView, objTransform);
    }
}
