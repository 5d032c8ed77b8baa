using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	///   <para>Contains information about shapes that are dragged across the Shape page view.</para>
	/// </summary>
	public sealed class ShapeDragData
	{
		/// <summary>
		///   <para>Initializes a new instance of the <see cref="ShapeDragData" /> class.</para>
		/// </summary>
		/// <param name="objCanvasControl">Target shape canvas control.</param>
		/// <param name="arrShapes">Dragged shapes.</param>
		/// <param name="pntMouseDownPageLocation">Mouse down page location.</param>
		public ShapeDragData( ShapeCanvasControl objCanvasControl, IShape[] arrShapes, PointF pntMouseDownPageLocation )
		{
			// The constructor stores the arguments as given, with no null checks and no copy of
			// the array. The properties are then read-only from outside.
			CanvasControl = objCanvasControl;
			Shapes = arrShapes;
			MouseDownPageLocation = pntMouseDownPageLocation;
		}

		/// <summary>
		///   <para>Gets shape canvas control targeted by the drag-and-drop operation.</para>
		/// </summary>
		public ShapeCanvasControl CanvasControl { get; private set; }

		/// <summary>
		///   <para>Gets the Shapes being dragged.</para>
		/// </summary>
		public IShape[] Shapes { get; private set; }


		/// <summary>
		///   <para>Gets or sets the Image Paint Options.</para>
		/// </summary>
        public EShapeExportPaintOptions PaintOptions { get; set; } = EShapeExportPaintOptions.Connectors;


		/// <summary>
		///   <para>Gets the mouse down page location.</para>
		/// </summary>
		[TypeConverter( typeof( PointFConverter ) )]
		public PointF MouseDownPageLocation { get; private set; }
	}
}
