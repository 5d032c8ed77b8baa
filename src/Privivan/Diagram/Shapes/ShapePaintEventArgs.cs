using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	///   <para>Provides data for the <see cref="Shape.Paint" /> event.</para>
	/// </summary>
	public class ShapePaintEventArgs : CanvasElementPaintEventArgs
	{
		/// <summary>
		///   <para>Initializes a new instance of the <see cref="ShapePaintEventArgs" /> class.</para>
		/// </summary>
		/// <param name="objDrawing">Painting drawing context.</param>
		/// <param name="objPageView">Target shape page view.</param>
		/// <param name="intPaintOptions">Options used to control element painting.</param>
		/// <param name="intState">State of the shape during painting.</param>
		public ShapePaintEventArgs(ControlDrawingContext objDrawing, ShapePageView objPageView, 
			                       ECanvasElementPaintOptions intPaintOptions, EShapePaintState intState = EShapePaintState.None ) 
			: base( objDrawing, objPageView, intPaintOptions)
		{
			// State is a set of flags. One value can combine Selected, Hover and the other flags,
			// which the Is* properties test one at a time.
			State = intState;
		}


		/// <summary>
		///   <para>Initializes a new instance of the <see cref="ShapePaintEventArgs" /> class from existing arguments.</para>
		/// </summary>
		/// <param name="e">Paint event arguments.</param>
		/// <param name="intState">State of the shape during painting.</param>
		public ShapePaintEventArgs( CanvasElementPaintEventArgs e, EShapePaintState intState )
			: this( e.Drawing, (ShapePageView)e.PageView, e.PaintOptions, intState )
		{

		}

		/// <summary>
		///   <para>Gets the paint state of the shape when its being painted.</para>
		/// </summary>
		public EShapePaintState State { get; private set; }

		/// <summary>
		///   <para>Shape page view used to perform painting.</para>
		/// </summary>
		public new ShapePageView PageView => (ShapePageView)base.PageView;

		/// <summary>
		/// Gets a value indicating whether this instance is selected.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
		/// </value>
		public bool IsSelected => (State & EShapePaintState.Selected) == EShapePaintState.Selected;

		/// <summary>
		/// Gets a value indicating whether this instance is hover.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is hover; otherwise, <c>false</c>.
		/// </value>
		public bool IsHover => (State & EShapePaintState.Hover) == EShapePaintState.Hover;

		/// <summary>
		///   <para>Gets a value indicating whether the shape is hover over a connector sink.</para>
		/// </summary>
		public bool IsHoverConnectSink => (State & EShapePaintState.HoverConnectSink) == EShapePaintState.HoverConnectSink;


		/// <summary>
		///   <para>Gets a value indicating whether this shape is a drop target.</para>
		/// </summary>
		public bool IsDropTarget => (State & EShapePaintState.DropTarget) == EShapePaintState.DropTarget;
	}
}
