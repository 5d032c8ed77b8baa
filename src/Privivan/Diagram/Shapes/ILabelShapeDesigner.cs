using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The designer of a label shape.
	/// </summary>
	public interface ILabelShapeDesigner : IShapeDesigner
	{
	}
}
