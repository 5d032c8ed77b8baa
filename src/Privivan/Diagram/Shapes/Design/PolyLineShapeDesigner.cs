using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of poly-line shapes.
	/// </summary>
	public class PolyLineShapeDesigner : ShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PolyLineShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public PolyLineShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// The preview takes the vertices of the poly-line.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new PolyLinePreviewShape(objPageView, objTransform);
		}	}
}
