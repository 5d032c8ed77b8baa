/*
 * The page type for image diagrams, adding only a static helper that draws the placeholder prompt.
 * BritetecShapePageLayer.OnPaint calls that helper while the layer is still empty.
 */
namespace Belribex.ImagePrint.Client.Data
{
    using System;
    using System.Drawing;
    using Privivan.Diagram;
    using Privivan.Diagram.Shapes;
    using Privivan.Drawing;
    using Privivan.Ui;

    public class BritetecShapePage : ShapePage
    {
        #region Constructors & Destructors

        public BritetecShapePage()
        {
        }

        #endregion

        #region Methods: Dispose

        /// <summary>
        /// Frees any allocated resources.
        /// </summary>
        /// <param name="bIsDisposing">A <see cref="System.Boolean"/> value indicating whether it is currently being disposed.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // No state of its own to release; the base class handles disposal.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Delegates to the page view, passing the element to draw over and the fixed prompt text,
        /// which describes the layer's double-click action of adding images.
        /// </summary>
        public static void DrawHelpText(Graphics objGraphics, CanvasPageView objPageView, ICanvasElement objElement)
        {
            objPageView.DrawHelpText(objGraphics, objElement, "Double click here to add a new image", 2.0833333f); // 5.0f / 2.40f
        }

        #endregion
    }
}
