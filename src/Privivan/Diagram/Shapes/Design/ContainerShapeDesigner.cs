using System.Collections;
using System.Drawing;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of container shapes.
	/// </summary>
	public class ContainerShapeDesigner : ControlShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ContainerShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public ContainerShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// Dragging or resizing a container shows a container preview.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new ContainerPreviewShape(objPageView, objTransform);
		}

		/// <summary>
		/// A point on a child of the container hits the child, elsewhere on the container the
		/// container.
		/// </summary>
		public override IShape HitTest(ShapePageView objPageView, Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
		{
			IShape objShape = HitTestDefault(objPageView, objGraphics, in pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions);
			if (objShape == null)
				return null;

			PointF pntShapeLocation = CanvasElementUtility.ParentToElement(objShape, objShape.Parent, ETransformOptions.ParentClient, pntPageClientLocation);
			return HitTestChildren(objPageView, objGraphics, in pntShapeLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions) ?? objShape;
		}
	}
}
