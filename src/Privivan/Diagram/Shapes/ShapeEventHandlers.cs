/*
 * Declares the delegate signatures for shape connection-point change events and for shape and page
 * mouse-down events.
 */
namespace Privivan.Diagram.Shapes
{
	public delegate void ShapeConnectionPointChangedEventHandler(object sender, ShapeConnectionPointChangedEventArgs e);
	public delegate void ShapeMouseDownEventHandler(object sender, ShapeMouseEventArgs e);
	public delegate void ShapePageMouseDownEventHandler(object sender, ShapePageMouseEventArgs e);
}
