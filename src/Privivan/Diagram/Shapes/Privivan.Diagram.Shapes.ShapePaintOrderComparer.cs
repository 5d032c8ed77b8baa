using System;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan.Collections;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Orders shapes by paint order: a null shape sorts first, and an ancestor sorts before its
	/// descendants.
	/// </summary>
	public class ShapePaintOrderComparer : ComparerBase<IShape>
	{
		public static readonly ShapePaintOrderComparer DefaultAscending = new ShapePaintOrderComparer(ListSortDirection.Ascending);

		public static readonly ShapePaintOrderComparer DefaultDescending = new ShapePaintOrderComparer(ListSortDirection.Descending);

		public ShapePaintOrderComparer(ListSortDirection intDirection = ListSortDirection.Ascending)
			: base(intDirection)
		{
		}

		protected override ECompareResult CompareAscending(IShape x, IShape y)
		{
			if (x == y)
			{
				return ECompareResult.Equal;
			}
			if (x == null)
			{
				return ECompareResult.Smallest1;
			}
			if (y == null)
			{
				return ECompareResult.Smallest2;
			}
			// Both chains run root-first, so popping while the tops match walks down to the
			// deepest shared container.
			Stack<IShapeContainer> stack = Privivan.Collections.StackUtility.ToStack(UIElementUtility.GetAncestorsOf<IShapeContainer>(x, true));
			Stack<IShapeContainer> stack2 = Privivan.Collections.StackUtility.ToStack(UIElementUtility.GetAncestorsOf<IShapeContainer>(y, true));
			IShapeContainer shapeContainer = null;
			while (stack.Count > 0 && stack2.Count > 0 && stack.Peek() == stack2.Peek())
			{
				shapeContainer = stack.Pop();
				stack2.Pop();
			}
			IUIElement uIElement = ((stack.Count > 0) ? stack.Pop() : null);
			IUIElement uIElement2 = ((stack2.Count > 0) ? stack2.Pop() : null);
			// If x's chain runs out, x is that shared container or an ancestor of y, so it is
			// painted first.
			if (uIElement == null)
			{
				return ECompareResult.Smallest1;
			}
			if (uIElement2 == null)
			{
				return ECompareResult.Smallest2;
			}
			// Siblings under the shared container are compared by their index in its Shapes list;
			// a lower index is painted earlier.
			int item = shapeContainer.Shapes.IndexOf(uIElement);
			int item2 = shapeContainer.Shapes.IndexOf(uIElement2);
			return Privivan.Collections.CompareUtility.Compare(item, item2);
		}
	}
}
