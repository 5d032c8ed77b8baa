using System.Drawing;
using System.Drawing.Drawing2D;

using Privivan.Drawing.Transform;
using Privivan.Diagram.Shapes;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Specifies the common functionality for a PreviewShape.
	/// </summary>
	public interface IPreviewShape : 
		IShape
	{
		/// <summary>
		/// Attaches the PreviewShape to a IShape.
		/// </summary>
		/// <param name="objSourceShape">Shape.</param>
		void Attach(IShape objSourceShape);
		
		/// <summary>
		/// Applies the changes back to the original IShapes.
		/// </summary>
		void ApplyChanges();
		
		/// <summary>
		/// Gets the Shape.
		/// </summary>
		/// <value>The Shape.</value>
		IShape SourceShape
		{
			// The shape passed to Attach, which ApplyChanges writes back to.
			get;
		}

		/// <summary>
		/// Moves the handle to.
		/// </summary>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="objPageView">Page view.</param>
		/// <param name="objDragHandle">An object that represents the drag handle.</param>
		/// <param name="pntMouseDownPageClientLocation">PointF.</param>
		/// <param name="pntMouseMovePageClientLocation">PointF.</param>
		/// <param name="intOptions">EShapeMoveHandleToOptions.</param>
		void MoveHandleTo(Graphics objGraphics, ShapePageView objPageView, ShapeDragHandleDescriptor objDragHandle, PointF pntMouseDownPageClientLocation, PointF pntMouseMovePageClientLocation, EShapeMoveHandleToOptions intOptions);
	}
}
