/*
 * Lets a size editor keep proportions for visual elements: an IVisualElement's LockAspectRatio
 * flag decides, and other objects defer to the base converter.
 */
using System.Drawing;
using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Design
{
    public class LockAspectRatioScaleUnitSizeFConverter : ScaleUnitSizeFConverter
    {
        protected override bool ShouldLockAspectRatio(object objInstance)
        {
            IVisualElement visualElement = objInstance as IVisualElement;
            if (visualElement != null)
            {
                return visualElement.LockAspectRatio;
            }
            return base.ShouldLockAspectRatio(objInstance);
        }

        protected override SizeF GetLockAspectRatioSize(object objInstance, SizeF szOldSize, SizeF szNewSize)
        {
            // The new size is reshaped by reference against the old size's aspect ratio, then
            // returned.
            ShapeDesigner.AdjustSizeToAspectRatio(szOldSize, ref szNewSize, szOldSize);
            return szNewSize;
        }
    }
}
