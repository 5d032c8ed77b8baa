namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A shape whose subordinates (the shapes its outgoing connectors lead to) can be collapsed:
	/// its designer tells which outgoing connection points are collapsed.
	/// </summary>
	public interface ICollapsibleSuperiorShape : IShape
	{
		/// <summary>
		/// Gets a value indicating whether the subordinates can be collapsed.
		/// </summary>
		bool SupportsSubordinateCollapse { get; }
	}
}
