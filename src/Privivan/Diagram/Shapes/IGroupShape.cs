namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a group.
	/// </summary>
	public interface IGroupShape : 
		IShape
	{
		#region Properties
		/// <summary>
		/// Gets a value indicating if it is allowed to ungroup this 
		/// shape (the grouping is destroyed).
		/// </summary>
		/// <value><c>true</c> if AllowUngroup.</value>
		bool AllowUngroup
		{
			// When false, the user may not break this group apart into its member shapes.
			get;
		}
		#endregion
	}
}
