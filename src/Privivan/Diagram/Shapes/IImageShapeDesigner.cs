using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The designer of an image shape.
	/// </summary>
	public interface IImageShapeDesigner : IShapeDesigner
	{
	}
}
