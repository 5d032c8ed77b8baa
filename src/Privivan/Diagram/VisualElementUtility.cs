/*
 * Extension helpers for canvas elements. They cover keyboard focus through a ShapePageView, the
 * total rotation along the parent chain, and the bounds of one or many elements in an ancestor's
 * coordinates. The list overloads convert each item with the single-element GetParentBounds and
 * union the results. The Try forms report whether any item contributed, and the plain forms return
 * an empty rectangle otherwise.
 */
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Privivan.Diagram
{
    public static class VisualElementUtility
    {

        /// <summary>
        /// Test if current item has Keyboard Focus
        /// </summary>
        public static bool IsFocused(this IVisualElement objElement, CanvasPageView objPageView)
        {
            // Any page view that is not a ShapePageView counts as unfocused.
            ShapePageView objShapePageView = objPageView as ShapePageView;
            return objShapePageView != null && objShapePageView.HasKeyboardFocus(objElement);
        }

        public static void Focus(this IVisualElement objElement, CanvasPageView objPageView)
        {
            ShapePageView objShapePageView = objPageView as ShapePageView;
            // Focus is set only when the element does not already hold it; for other page-view
            // types nothing happens.
            if (objShapePageView != null && objShapePageView.HasKeyboardFocus(objElement) == false)
                objShapePageView.SetKeyboardFocusItem(objElement, false);
        }

        public static void Focus(this IVisualElement objElement)
        {
            // Announces a focus change with ElementChanging first and then ElementChanged, the
            // second asking for ElementInvalidate.
            CanvasElementUtility.ElementChanging(objElement, ECanvasElementChangeOptions.None, ECanvasElementChangeType.Focus);
            CanvasElementUtility.ElementChanged(objElement, ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Focus);
        }

        /// <summary>
        /// Gets the cumulative rotation of all ancestors
        /// </summary>
        public static float GetOuterRotationInDegrees(this ICanvasElement objItem)
        {
            // Starts at the element itself, so its own rotation counts along with every
            // ancestor's: 30 degrees on the element and 15 on its parent give 45. Elements without
            // transform support add nothing, and the walk ends at a null Parent.
            float fltRotation = 0.0f;
            while (objItem != null)
            {
                if (objItem.SupportsTransform)
                {
                    var itransform = objItem.GetTransform();
                    float rotation = itransform.GetRotationAngleInDegrees();
                    fltRotation += rotation;
                }
                objItem = objItem.Parent;
            }
            return fltRotation;
        }

        public static bool TryGetParentBounds<T>(this IList<T> objItems, ICanvasElement objParent, EElementBoundType2D intBoundType, ETransformOptions intOptions, Predicate<T> objPredicate, out RectangleF rcOutBounds) where T : IVisualElement
        {
            // The first matching item seeds the result and later matches are unioned into it. With
            // no match the result stays default and false is returned.
            rcOutBounds = default(RectangleF);
            int count = 0;
            for (int i = 0; i < objItems.Count; i++)
            {
                T item = objItems[i];
                if (objPredicate(item))
                {
                    if (count == 0)
                        rcOutBounds = item.GetParentBounds(objParent, intBoundType, intOptions);
                    else
                    {
                        var rc = item.GetParentBounds(objParent, intBoundType, intOptions);
                        RectangleUtility.UnionF(ref rcOutBounds, rc);
                    }
                    count++;
                }
            }
            return count > 0;
        }

        public static RectangleF GetParentBounds<T>(this IList<T> objItems, ICanvasElement objParent, EElementBoundType2D intBoundType, ETransformOptions intOptions, Predicate<T> objPredicate) where T : IVisualElement
        {
            // A default rectangle comes back both when nothing matched and when the union is
            // itself empty; the Try form tells these cases apart.
            if (TryGetParentBounds(objItems, objParent, intBoundType, intOptions, objPredicate, out var rcBounds))
                return rcBounds;
            return default(RectangleF);
        }

        public static RectangleF GetParentBounds<T>(this IList<T> objItems, ICanvasElement objParent, EElementBoundType2D intBoundType,
            ETransformOptions intOptions = ETransformOptions.None) where T : IVisualElement
        {
            if (TryGetParentBounds(objItems, objParent, intBoundType, intOptions, out RectangleF rcBounds))
                return rcBounds;
            return default(RectangleF);
        }

        public static bool TryGetParentBounds<T>(this IList<T> objItems, ICanvasElement objParent, EElementBoundType2D intBoundType, 
            ETransformOptions intOptions, out RectangleF rcOutBounds) where T : IVisualElement
        {
            rcOutBounds = default(RectangleF);
            // An empty list gives false and a default rectangle. Otherwise the first item seeds
            // the union and the rest are added to it.
            if (objItems.Count > 0)
            {
                rcOutBounds = objItems[0].GetParentBounds(objParent, intBoundType, intOptions);
                for (int i = 1; i < objItems.Count; i++)
                {
                    RectangleF rc = objItems[i].GetParentBounds(objParent, intBoundType, intOptions);
                    RectangleUtility.UnionF(ref rcOutBounds, rc);
                }                        
                return true;
            }
            return false;
        }

        public static RectangleF GetParentBounds(this IVisualElement objItem, ICanvasElement objParent, EElementBoundType2D intBoundType,
            ETransformOptions intOptions = ETransformOptions.None)
        {
            // Bounds are taken in the item's own space, mapped from the item's parent up to
            // objParent with the given options, and then normalized.
            RectangleF rc = objItem.GetBounds(intBoundType);
            rc = CanvasElementUtility.ElementToParent(objItem.Parent, objParent, intOptions, rc);
            RectangleUtility.NormalizeRectangleF(ref rc);
            return rc;
        }
    }
}
