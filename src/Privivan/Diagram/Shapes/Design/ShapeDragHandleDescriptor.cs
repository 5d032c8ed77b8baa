/*
 * Immutable record of a shape, one of its handles and the options for moving that handle; the
 * constructor sets all three once.
 */
using Privivan.Ui.EntityModel.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	public class ShapeDragHandleDescriptor
	{
		public IShape Shape { get; private set; }
		public object Handle { get; private set; }
		public EShapeMoveHandleToOptions Options { get; private set; }

		public ShapeDragHandleDescriptor(IShape objShape, object objHandle, EShapeMoveHandleToOptions intOptions)
		{
			this.Shape = objShape;
			this.Handle = objHandle;
			this.Options = intOptions;
		}
	}
}
