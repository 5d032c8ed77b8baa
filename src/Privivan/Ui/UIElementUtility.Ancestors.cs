/*
 * Walks upward from an element through its Parents collections, which can hold several parents per
 * element, and yields the ancestors that are of a requested type.
 */
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Ui
{
	public static partial class UIElementUtility
	{
		#region Ancestors
		/// <summary>
		/// Uses a stack, so the parents of the most recently yielded ancestor are explored before
		/// earlier siblings. The first parent that is not a T ends the scan of that element's
		/// remaining parents. When bShouldAddSelf is true, the element itself is cast and yielded
		/// first, so it must itself be a T.
		/// </summary>
		public static IEnumerable<T> GetAncestorsOf<T>(this IUIElement objElement, bool bShouldAddSelf = false) where T : class, IUIElement
		{
			if (bShouldAddSelf)
			{
				yield return (T)objElement;
			}

			Stack<IUIElement> objStack = new Stack<IUIElement>();
			objStack.Push(objElement);

			while (objStack.Count > 0)
			{
				IUIElement objChild = objStack.Pop();

				if (objChild.SupportsParents)
				{
					for (int intLoop = 0; intLoop < objChild.Parents.Count; intLoop++)
					{
						IUIElement objParent = objChild.Parents[intLoop];
						T objResult = objParent as T;

						if (objResult == null)
						{
							break;
						}
						else
						{
							yield return objResult;

							objStack.Push(objParent);
						}
					}
				}
			}
		}
		#endregion
	}
}
