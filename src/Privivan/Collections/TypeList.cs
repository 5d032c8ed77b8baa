/*
 * A ListBase of Type that adds only its two constructors.
 */
using System;
using System.Diagnostics;

namespace Privivan.Collections
{
	/// <summary>
	/// A list of types.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{GetType().Name}, Count = {Count}")]
	public class TypeList : ListBase<Type>
	{
		#region Construction

		public TypeList()
		{
		}

		/// <summary>
		/// The capacity is passed straight to ListBase.
		/// </summary>
		public TypeList(int intCapacity)
			: base(intCapacity)
		{
		}

		#endregion
	}
}
