namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A rectangle shape that shows a time line.
	/// </summary>
	public interface ITimelineShape : IRectangleShape
	{
	}
}
