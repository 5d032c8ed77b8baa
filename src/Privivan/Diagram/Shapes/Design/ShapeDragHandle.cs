namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Identifies one drag handle of a shape designer (a resize corner or edge, or the rotation
	/// handle). Handles are compared by reference; the name only describes the handle.
	/// </summary>
	public sealed class ShapeDragHandle
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ShapeDragHandle" />.
		/// </summary>
		/// <param name="strName">Name of the handle.</param>
		public ShapeDragHandle(string strName)
		{
			this.Name = strName;
		}

		/// <summary>
		/// Gets the name of the handle.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Returns the name of the handle.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}
	}
}
