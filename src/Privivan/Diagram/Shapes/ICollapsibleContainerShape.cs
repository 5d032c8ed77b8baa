namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A container that can collapse; the shapes in a collapsed container are not shown.
	/// </summary>
	public interface ICollapsibleContainerShape : IShapeContainer
	{
		/// <summary>
		/// Gets a value indicating whether the container can collapse.
		/// </summary>
		bool SupportsContainerCollapse { get; }

		/// <summary>
		/// Gets a value indicating whether the container is collapsed.
		/// </summary>
		bool IsContainerCollapsed { get; }
	}
}
