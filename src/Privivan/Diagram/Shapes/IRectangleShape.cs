namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A shape whose geometry is a rectangle.
	/// </summary>
	public interface IRectangleShape : IControlShape
	{
	}
}
