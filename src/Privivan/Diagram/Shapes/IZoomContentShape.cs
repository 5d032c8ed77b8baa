namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A shape that shows its content zoomed to fit its bounds.
	/// </summary>
	public interface IZoomContentShape : IShape
	{
	}
}
