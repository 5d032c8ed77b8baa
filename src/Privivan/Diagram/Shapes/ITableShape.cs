namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A container shape that arranges its cells in rows and columns.
	/// </summary>
	public interface ITableShape : IContainerShape
	{
	}
}
