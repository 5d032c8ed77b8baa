/*
 * Collection type for the child shapes of a preview page layer.
 */
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Design;

namespace Privivan.Diagram.Shapes.Design
{
	public sealed class PreviewShapeCollection : ShapeCollection
	{
		public PreviewShapeCollection(PreviewShapePageLayer objOwner)
		: base(objOwner)
		{
		}
	}
}
