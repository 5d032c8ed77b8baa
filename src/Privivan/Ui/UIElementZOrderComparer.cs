/*
 * Sorts UI elements by their Index, with one shared instance per direction. The direction goes to
 * the base class, and the override only defines the ascending order before any reversal.
 */
using System.ComponentModel;
using Privivan.Collections;

namespace Privivan.Ui
{
	/// <summary>
	/// Orders elements by Index. Null sorts before any element, and the same reference compares
	/// equal.
	/// </summary>
	public class UIElementZOrderComparer<T> : ComparerBase<T> where T : class, IUIElement
	{
		public static readonly UIElementZOrderComparer<T> DefaultAscending = new UIElementZOrderComparer<T>(ListSortDirection.Ascending);
		public static readonly UIElementZOrderComparer<T> DefaultDescending = new UIElementZOrderComparer<T>(ListSortDirection.Descending);

		public UIElementZOrderComparer(ListSortDirection intDirection = ListSortDirection.Ascending) : base(intDirection)
		{ }

		protected override ECompareResult CompareAscending(T x, T y)
		{
			// Checked first, so two nulls compare equal instead of reaching the null branches.
			if(ReferenceEquals(x,y))
			{
				return ECompareResult.Equal;
			}
			else if (ReferenceEquals(x, null))
			{
				return ECompareResult.Smallest1;
			}
			else if (ReferenceEquals(y, null))
			{
				return ECompareResult.Smallest2;
			}

			// Distinct elements with the same Index reach this line too and are not told apart by
			// reference.
			return CompareUtility.Compare(x.Index, y.Index);
		}
	}
}
