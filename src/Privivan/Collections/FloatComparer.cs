using System;
using System.ComponentModel;

namespace Privivan.Collections
{
	/// <summary>
	/// Compares floating point values with a tolerance: two values that lie at most
	/// <see cref="Tolerance"/> apart count as equal. Sorting with it keeps close values together,
	/// and <see cref="Equals(float, float)"/> then tells the near duplicates apart (for example grid
	/// lines closer together than 2 mm).
	/// </summary>
	public class FloatComparer : ComparerBase<float>
	{
		#region Constructor

		/// <summary>
		/// fltTolerance is the largest difference at which two values still count as equal; a
		/// negative tolerance is taken as zero.
		/// </summary>
		public FloatComparer(float fltTolerance, ListSortDirection intDirection = ListSortDirection.Ascending)
			: base(intDirection)
		{
			Tolerance = Math.Max(0f, fltTolerance);
		}

		#endregion Constructor
		#region Properties

		public float Tolerance
		{
			get;
			private set;
		}

		#endregion Properties
		#region Methods

		/// <summary>
		/// True when the two values lie at most <see cref="Tolerance"/> apart.
		/// </summary>
		public bool Equals(float x, float y)
		{
			return Math.Abs(x - y) <= Tolerance;
		}

		protected override ECompareResult CompareAscending(float x, float y)
		{
			if (Equals(x, y))
				return ECompareResult.Equal;

			return x < y ? ECompareResult.Smallest1 : ECompareResult.Smallest2;
		}

		#endregion Methods
	}
}
