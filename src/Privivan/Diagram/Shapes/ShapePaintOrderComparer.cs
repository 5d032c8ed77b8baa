/*
 * Orders shapes by paint order across nested containers. For two shapes, it finds the deepest
 * container that both share. It then compares the positions, in that container's Shapes list, of
 * the two branches that lead to each shape. The two static instances cover ascending and
 * descending sorts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan.Collections;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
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
			// The same reference compares equal, and a null shape sorts before any non-null one.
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
			// Both ancestor chains become stacks. Popping equal tops walks down their common part,
			// and the last common entry popped is the shared container.
			Stack<IShapeContainer> objXAncestors = Privivan.Collections.StackUtility.ToStack(UIElementUtility.GetAncestorsOf<IShapeContainer>(x, true));
			Stack<IShapeContainer> objYAncestors = Privivan.Collections.StackUtility.ToStack(UIElementUtility.GetAncestorsOf<IShapeContainer>(y, true));
			IShapeContainer objSharedContainer = null;
			while (objXAncestors.Count > 0 && objYAncestors.Count > 0 && objXAncestors.Peek() == objYAncestors.Peek())
			{
				objSharedContainer = objXAncestors.Pop();
				objYAncestors.Pop();
			}
			// The next entry on each stack is the branch below the shared container. A shape whose
			// chain has run out sorts as the smaller one.
			IUIElement objXChild = ((objXAncestors.Count > 0) ? objXAncestors.Pop() : null);
			IUIElement objYChild = ((objYAncestors.Count > 0) ? objYAncestors.Pop() : null);
			if (objXChild == null)
			{
				return ECompareResult.Smallest1;
			}
			if (objYChild == null)
			{
				return ECompareResult.Smallest2;
			}
			// If the shared container lists the two branches at indices 2 and 5, x sorts before y
			// in ascending order.
			int intXIndex = objSharedContainer.Shapes.IndexOf(objXChild);
			int intYIndex = objSharedContainer.Shapes.IndexOf(objYChild);
			return Privivan.Collections.CompareUtility.Compare(intXIndex, intYIndex);
		}
	}
}
