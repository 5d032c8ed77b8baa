namespace Privivan
{
	/// <summary>
	/// Implemented by values that say whether the multi-edit of several selected objects must give
	/// each object its own copy of the value, or may let them share one instance.
	/// </summary>
	public interface IMultiEditCloneable
	{
		/// <summary>
		/// True if the value is copied for every edited object; false if the instance is shared.
		/// </summary>
		bool IsMultiEditCloneable { get; }
	}
}
