namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A shape that holds other shapes in its client area.
	/// </summary>
	public interface IContainerShape : IControlShape, IContainerElement
	{
	}
}
