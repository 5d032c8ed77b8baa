namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A shape with a fill, a border and a text style (base of the rectangle and container shapes).
	/// </summary>
	public interface IControlShape : IShape
	{
	}
}
