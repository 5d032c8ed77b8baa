/*
 * Answers structural questions about the element tree: depth from an ancestor, depth of the
 * subtree below, ancestor and descendant tests, and the search for the nearest common ancestor.
 * Elements can have one Parent or several Parents. The descendant test walks the single Parent
 * chain until it meets an element with several parents, then switches to recursion over each of
 * them. The ancestor tests are the descendant test with its arguments swapped, and the
 * common-ancestor search builds on them. Every relation is strict: an element is never its own
 * child or ancestor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privivan.Ui
{
	public static partial class UIElementUtility
	{
		/// <summary>
		/// Default for the ancestor-type lookups; false means the search starts at the element's
		/// Parent, not the element itself.
		/// </summary>
		public const bool DefaultAncestorCheckSelf = false;

		#region Validate
		/// <summary>
		/// Conditional on DEBUG, so in other builds calls to this method are removed along with
		/// their argument evaluation.
		/// </summary>
		[Conditional("DEBUG")]
		public static void ValidateNotSupportsMultipleParents(this IUIElement objItem)
		{
			if(objItem.SupportsMultipleParents)
			{
				throw new ArgumentException("SupportsMultipleParents not allowed!", nameof(objItem));
			}
		}
		#endregion

		#region Ancestor
		/// <summary>
		/// Counts steps along the single Parent chain only. Example: item under P under root R
		/// gives 2 for R and 0 for the item itself. When the ancestor is never reached the result
		/// is -1, except that a null ancestor matches the end of the chain, so the same item gives
		/// 3.
		/// </summary>
		public static int GetLevelFromAncestor(this IUIElement objItem, IUIElement objAncestor)
		{
			int intLevel = 0;

			while (objItem != null && objItem != objAncestor)
			{
				intLevel++;
				objItem = objItem.Parent;
			}

			if (objItem == objAncestor)
			{
				return intLevel;
			}

			return -1;
		}

        /// <summary>
        /// Counts levels including the element itself: a leaf gives 1, and an element whose deepest
        /// descendant sits two levels below gives 3. Recursion depth grows with tree depth.
        /// </summary>
        public static int GetMaximumChildrenLevels(this IUIElement objAncestor)
        {
            if (objAncestor.SupportsChildren && objAncestor.HasChildren)
            {
                int intMaxLevels = 0;
                int intCount = objAncestor.Children.Count;

                for (int intLoop = 0; intLoop < intCount; intLoop++)
                {
                    IUIElement objItem = objAncestor.Children[intLoop];

                    int intNewLevels = objItem.GetMaximumChildrenLevels();

                    if (intNewLevels > intMaxLevels)
                    {
                        intMaxLevels = intNewLevels;
                    }
                }

                return 1 + intMaxLevels;
            }
            else
            {
                return 1;
            }
        }

		/// <summary>
		/// True when either element lies strictly below the other; an element compared with itself
		/// gives false.
		/// </summary>
		public static bool IsRelativeOf(this IUIElement objItem1, IUIElement objItem2)
		{
            return objItem1.IsChildOf(objItem2) || objItem1.IsAncestorOf(objItem2);
		}

		/// <summary>
		/// True only when objItem lies strictly below objAncestor and objChild lies strictly below
		/// objItem.
		/// </summary>
		public static bool IsBetweenRelatives(this IUIElement objItem, IUIElement objAncestor, IUIElement objChild)
		{
			return IsAncestorOf(objAncestor, objItem) && IsChildOf(objChild, objItem);
		}

        /// <summary>
        /// Swaps the arguments of IsChildOf, so it inherits the rule that an element is not its own
        /// ancestor.
        /// </summary>
        public static bool IsAncestorOf(this IUIElement objAncestor, IUIElement objChild)
        {
            return objChild.IsChildOf(objAncestor);
        }

        /// <summary>
        /// Unlike the Validate methods marked DEBUG, this check runs in every build.
        /// </summary>
        public static void ValidateAncestorOf(this IUIElement objAncestor, IUIElement objChild)
        {
            if (!objAncestor.IsAncestorOf(objChild))
                throw new ArgumentException("objAncestor is not ancestor of objChild!", nameof(objAncestor));
        }

        /// <summary>
        /// Returns at the first match; an empty list gives false.
        /// </summary>
        public static bool IsAncestorOfAny<T>(this IUIElement objAncestor, IList<T> objChildren) where T:IUIElement
        {
            for(int intLoop=0;intLoop<objChildren.Count;intLoop++)
            {
                IUIElement objChild = objChildren[intLoop];

                if(objAncestor.IsAncestorOf(objChild))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses DefaultAncestorCheckSelf, so the element itself is never returned.
        /// </summary>
        public static bool TryGetAncestorOfType<T>(this IUIElement objElement, out T objOutAncestor) where T : class, IUIElement
        {
            return objElement.TryGetAncestorOfType(DefaultAncestorCheckSelf, out objOutAncestor);
        }

        /// <summary>
        /// Walks the single Parent chain and returns the nearest match; other entries in Parents
        /// are not visited.
        /// </summary>
        public static bool TryGetAncestorOfType<T>(this IUIElement objElement, bool bCheckSelf, out T objOutAncestor) where T : class, IUIElement
        {
            for(IUIElement objAncestor = bCheckSelf ? objElement : objElement.Parent; objAncestor != null; objAncestor = objAncestor.Parent)
            {
                if(objAncestor is T objMatchAncestor)
                {
                    objOutAncestor = objMatchAncestor;
                    return true;
                }
            }

            objOutAncestor = null;

            return false;
        }

        /// <summary>
        /// Returns null when no ancestor of type T exists.
        /// </summary>
        public static T GetAncestorOfType<T>(this IUIElement objElement, bool bCheckSelf = DefaultAncestorCheckSelf) where T : class, IUIElement
        {
            return objElement.TryGetAncestorOfType(bCheckSelf, out T objMatchAncestor) ? objMatchAncestor : null;
        }

        /// <summary>
        /// Arrays implement IList&lt;T&gt;, so the params array goes straight to the list overload
        /// with no options.
        /// </summary>
        public static IUIElement GetCommonAncestor<T>(params T[] arrItems) where T : IUIElement
        {
            return GetCommonAncestor(arrItems, ESharedAncestorOptions.None);
        }

        public static IUIElement GetCommonAncestor<T>(IList<T> objItems, ESharedAncestorOptions intOptions = ESharedAncestorOptions.None) where T:IUIElement
        {
            return TryGetCommonAncestor(objItems, intOptions, out IUIElement objCommonAncestor) ? objCommonAncestor : null;
        }

        /// <summary>
        /// An empty list gives false. Otherwise the search climbs from the first item's parents,
        /// because any common ancestor must be above that item.
        /// </summary>
        public static bool TryGetCommonAncestor<TItem>(IList<TItem> objItems, ESharedAncestorOptions intOptions, out IUIElement objOutCommonAncestor) where TItem:IUIElement
        {
            if (objItems.Count > 0)
            {
                IUIElement objElement = objItems[0];

                return objElement.TryGetCommonAncestorInternal(objItems, intOptions, out objOutCommonAncestor);
            }
            else
            {
                objOutCommonAncestor = null;
                return false;
            }
        }

        /// <summary>
        /// Depth-first over the first item's Parents. Each parent is tested against the other
        /// items; if it is above all of them and passes the options, it is returned. Otherwise that
        /// parent's own parents are searched before the next parent is tried. Example: items A and
        /// B both under P, which is under R: P is returned, or R if P fails the options.
        /// </summary>
        private static bool TryGetCommonAncestorInternal<TItem>(this IUIElement objElement, IList<TItem> objItems, ESharedAncestorOptions intOptions, out IUIElement objOutCommonAncestor) where TItem : IUIElement
        {
            // Assigned first so the out value is null when the element has no parents or no
            // candidate matches.
            objOutCommonAncestor = null;

            IList<IUIElement> objParents = objElement.Parents;
            int intCountParents = objParents.Count;
            int intCountChildren = objItems.Count;

            for(int intLoopParents=0;intLoopParents<intCountParents;intLoopParents++)
            {
                IUIElement objParentInLoop = objParents[intLoopParents];

                bool bIsMatch = true;

                // Starts at index 1 because the candidate was reached through the first item's
                // parents and is already above it. With a single item the loop is empty, so the
                // first parent that passes the options is returned.
                for(int intLoopChildren=1;intLoopChildren<intCountChildren;intLoopChildren++)
                {
                    TItem objItem = objItems[intLoopChildren];

                    if(!(objParentInLoop.IsAncestorOf(objItem)))
                    {
                        bIsMatch = false;
                        break;
                    }
                }

                if(bIsMatch)
                {
                    if (CheckCommonAncestorOptionsInternal(objParentInLoop, intOptions))
                    {
                        objOutCommonAncestor = objParentInLoop;
                        return true;
                    }
                }

                // Runs even after a match fails the options, so a higher ancestor that does allow
                // them can still be found.
                if (TryGetCommonAncestorInternal(objParentInLoop, objItems, intOptions, out objOutCommonAncestor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only AllowInsertChildren adds a condition: the candidate is accepted only if an Add-mode
        /// view of its children allows insertion. The view is disposed straight away. Any other
        /// flag set accepts every candidate.
        /// </summary>
        private static bool CheckCommonAncestorOptionsInternal(IUIElement objItem, ESharedAncestorOptions intOptions)
        {
            if (intOptions != ESharedAncestorOptions.None && (intOptions & ESharedAncestorOptions.AllowInsertChildren) == ESharedAncestorOptions.AllowInsertChildren)
            {
                using (UIObject.IChildCollectionView objView = objItem.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
                {
                    if (!objView.AllowInsert)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
		#endregion

		#region Child
        /// <summary>
        /// Rejects the element itself, since IsChildOfInternal treats equality as a match.
        /// </summary>
        public static bool IsChildOf(this IUIElement objElement, IUIElement objParent)
        {
            if (objElement == objParent)
            {
                return false;
            }

            return IsChildOfInternal(objElement, objParent);
        }

        /// <summary>
        /// Equality here means the search reached objParent. For an element with several parents,
        /// each parent is searched recursively. Otherwise the Parent chain is walked, and the first
        /// ancestor with several parents hands the rest of the search to recursion from that
        /// ancestor.
        /// </summary>
        private static bool IsChildOfInternal(IUIElement objElement, IUIElement objParent)
        {
            if (objElement == objParent)
            {
                return true;
            }

            if (objElement.SupportsMultipleParents)
            {
                UIElement.ParentCollection objParents = objElement.Parents;

                for (int intLoop = 0; intLoop < objParents.Count; intLoop++)
                {
                    if (IsChildOfInternal(objParents[intLoop], objParent))
                    {
                        return true;
                    }
                }
            }
            else
            {
                for (IUIElement objAncestor = objElement.Parent; objAncestor != null; objAncestor = objAncestor.Parent)
                {
                    // Checked before the equality test, but the recursive call tests equality
                    // first, so a multi-parent ancestor that is objParent still matches.
                    if (objAncestor.SupportsMultipleParents)
                    {
                        return IsChildOfInternal(objAncestor, objParent);
                    }

                    if (objAncestor == objParent)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as the element lies strictly below any listed parent; an empty list gives
        /// false.
        /// </summary>
        public static bool IsChildOfAny<T>(this IUIElement objElement, IList<T> objParents) where T : IUIElement
        {
            for (int intLoop = 0; intLoop < objParents.Count; intLoop++)
            {
                IUIElement objParent = objParents[intLoop];

                if (objElement.IsChildOf(objParent))
                {
                    return true;
                }
            }

            return false;
        }
		#endregion
    }
}
