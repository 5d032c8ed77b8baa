using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The designer of a text box shape.
	/// </summary>
	public interface ITextBoxShapeDesigner : IShapeDesigner
	{
	}
}
