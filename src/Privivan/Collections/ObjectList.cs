using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privivan.Collections
{
	/// <summary>
	/// A list of objects of any type.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{GetType().Name}, Count = {Count}")]
	public class ObjectList : ListBase<object>
	{
		#region Construction

		public ObjectList()
		{
		}

		public ObjectList(int intCapacity)
			: base(intCapacity)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the items of a typed sequence, each boxed as an object, in their order.
		/// </summary>
		public void AddRange<TItem>(IEnumerable<TItem> objItems)
		{
			foreach (TItem objItem in objItems)
			{
				this.Add(objItem);
			}
		}

		#endregion
	}
}
