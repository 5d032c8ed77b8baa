using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Organization
{
	/// <summary>
	/// The designer of an organization chart node shape (person or group).
	/// </summary>
	public interface IOrgChartNodeShapeDesigner : IShapeDesigner
	{
	}
}
