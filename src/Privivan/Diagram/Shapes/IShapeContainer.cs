namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A canvas element that holds shapes: a shape page layer or a shape with children.
	/// </summary>
	public interface IShapeContainer : ICanvasElement
	{
		/// <summary>
		/// Gets the shapes held.
		/// </summary>
		ShapeCollection Shapes { get; }

		/// <summary>
		/// Gets a value indicating whether the shapes held can be selected.
		/// </summary>
		bool AreShapesSelectable { get; }
	}
}
