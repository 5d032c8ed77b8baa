using Privivan.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Privivan.Ui.Forms.FilterChangedEventArgs
	/// </summary>
	public sealed class FilterChangedEventArgs:EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of this type.
		/// </summary>
		public FilterChangedEventArgs(IEnumerable<string> arrFilters)
		{
			// The list is built lazily by the Filters getter, so it exists before AddRange; an
			// empty sequence makes RemoveFilter true.
			Filters.AddRange(arrFilters);
		}

		/// <summary>
		/// Initializes a new instance of this type.
		/// </summary>
		public FilterChangedEventArgs(bool bRemoveFilter)
		{
			// The flag value is not read; either value leaves the list empty, so RemoveFilter is
			// true.
			Filters.Clear();
		}

		#endregion
		#region -> Filters

		private StringList m_objFilters = null;
		/// <summary>
		/// Gets the filters.
		/// If <see cref="P:RemoveFilter"/> returns true, the collection is empty.
		/// </summary>
		public StringList Filters
		{
			get
			{
				return m_objFilters = ((m_objFilters != null) ? m_objFilters : new StringList());
			}
		}

		#endregion
		#region -> RemoveFilter

		/// <summary>
		/// Gets if the filter must be removed.
		/// </summary>
		public bool RemoveFilter
		{
			// Derived only from the count, so clearing the list after construction also makes this
			// report removal.
			get { return Filters.Count == 0; }
		}

		#endregion
	}
}
