namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A closed poly-line shape.
	/// </summary>
	public interface IPolygonShape : IPolyLineShape
	{
	}
}
