/*
 * Designer for orthogonal line connector shapes that views its shape as that type and supplies the
 * orthogonal connector preview shape.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Design;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	public class OrthogonalLineConnectorShapeDesigner : LineConnectorShapeDesigner
	{
		public OrthogonalLineConnectorShapeDesigner(IShape objShape)
		: base(objShape)
		{
		}

		protected IOrthogonalLineConnectorShape Shape
		{
			// The cast throws if the designer was created for a shape that is not an orthogonal
			// line connector.
			get { return((IOrthogonalLineConnectorShape)base.Shape); }
		}

		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return(new OrthogonalLineConnectorPreviewShape(objPageView, objTransform));
		}
	}
}
