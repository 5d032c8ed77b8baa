using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The designer of an attachment shape.
	/// </summary>
	public interface IAttachmentShapeDesigner : IShapeDesigner
	{
	}
}
