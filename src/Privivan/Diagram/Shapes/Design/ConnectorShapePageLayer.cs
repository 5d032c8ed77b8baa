/*
 * Page layer that holds connector shapes in a ConnectorShapeCollection and reports itself as the
 * connectors layer; dropping onto it is always refused.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	public sealed class ConnectorShapePageLayer : ShapePageLayer
	{
		public ConnectorShapePageLayer()
		{
		}

		public sealed override ECanvasPageLayerType LayerType
		{
			get { return(ECanvasPageLayerType.Connectors); }
		}

		public sealed override bool AllowDrop
		{
			get { return(false); }
			// The setter throws, so code that enables dropping on every layer must skip this one.
			set { throw new NotSupportedException(); }
		}

		sealed protected override UIElementChildCollection CreateChildrenInstance()
		{
			return(new ConnectorShapeCollection(this));
		}
	}
}
