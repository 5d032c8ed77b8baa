using System;

namespace Privivan.Collections
{
	/// <summary>
	/// Base of the typed, changeable collections: a <see cref="ListBase{T}"/> (with its change
	/// events, sorting and overridable insert and remove steps) that derived collections extend
	/// with their own lookups.
	/// </summary>
	public class CollectionBase<T> : ListBase<T>
	{
		#region CollectionBase()

		public CollectionBase()
		{
		}

		public CollectionBase(int intCapacity)
			: base(intCapacity)
		{
		}

		#endregion
	}
}
