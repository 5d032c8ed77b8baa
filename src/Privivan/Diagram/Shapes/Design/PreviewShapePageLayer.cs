/*
 * Page layer for preview shapes that reports itself as the preview layer and keeps its children in
 * a PreviewShapeCollection.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	public sealed class PreviewShapePageLayer : ShapePageLayer
	{
		public PreviewShapePageLayer()
		{
		}

		public sealed override ECanvasPageLayerType LayerType
		{
			get { return(ECanvasPageLayerType.Preview); }
		}

		sealed protected override UIElementChildCollection CreateChildrenInstance()
		{
			return(new PreviewShapeCollection(this));
		}

		public static bool IsPreviewShapeLayer(CanvasPageLayer objLayer)
		{
			// The test compares only the layer type, so any layer reporting the preview type
			// matches; a null layer throws.
			return(objLayer.LayerType == ECanvasPageLayerType.Preview);
		}
	}
}
