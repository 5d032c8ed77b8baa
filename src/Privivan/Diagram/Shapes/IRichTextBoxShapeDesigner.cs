using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The designer of a rich text box shape.
	/// </summary>
	public interface IRichTextBoxShapeDesigner : IShapeDesigner
	{
	}
}
