/*
 * Decides where a dragged element may land. AllowDrop needs the target's own flag, the target's
 * consent to the child and the child's consent to the target, checked in that order and stopping
 * at the first refusal. TryGetDropTarget climbs from a start target and returns the first that
 * allows the drop.
 */
using System;

namespace Privivan.Diagram
{
    public static class DropTargetElementUtility
    {
        public static Boolean AllowDrop(this IDropTargetElement objDropTargetElement, IVisualElement objChildElement)
        {
            if (objDropTargetElement.AllowDrop == false)
            {
                return false;
            }

            if (objDropTargetElement.AllowDropFrom(objChildElement) == false)
            {
                return false;
            }

            if (objChildElement.AllowDropTo(objDropTargetElement) == false)
            {
                return false;
            }

            return (true);
        }

        public static Boolean TryGetDropTarget(IDropTargetElement objDropTargetElement, IVisualElement objChildElement, out IDropTargetElement objOutResultDropTargetElement)
        {
            IDropTargetElement objTargetElement = objDropTargetElement;
            while (objTargetElement != null)
            {
                if (AllowDrop(objTargetElement, objChildElement) == true)
                {
                    objOutResultDropTargetElement = objTargetElement;
                    return (true);
                }

                // The climb ends at the first parent that is not a drop target, since the cast
                // then yields null, even if ancestors above it would accept.
                objTargetElement = objTargetElement.Parent as IDropTargetElement;
            }
            objOutResultDropTargetElement = null;
            return (false);
        }

    }
}
