using System;

using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.Transform;

namespace Belribex.ImagePrint.Client.Data
{
    /// <summary>
    /// Represents a preview shape for a <see cref="BritetecTilesShape"/>.
    /// </summary>
    /// <seealso cref="ContainerPreviewShape" />
    public class BritetecTilesPreviewShape : ContainerPreviewShape
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BritetecTilesPreviewShape"/> class.
        /// </summary>
        /// <param name="objPageView">The page view that creates the preview instance.</param>
        /// <param name="objTransform">The transform of this instance.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="objPageView" /> is null. -or- <paramref name="objTransform" /> is null. (<b>Nothing</b> in VB.NET).
        /// </exception>
        public BritetecTilesPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
            : base(objPageView, objTransform)
        {
        }


        /// <summary>
        /// Gets the source shape of this preview shape.
        /// </summary>
        /// <value>
        /// The source shape of this preview.
        /// </value>
        protected new BritetecTilesShape SourceShape
        {
            get
            {
                return (BritetecTilesShape)base.SourceShape;
            }
        }


        #region Event handler overrides

        /// <summary>
        /// Raises the <see cref="ICanvasElement.Paint" /> event for a preview shape.
        /// </summary>
        /// <param name="e">A <see cref="ShapePaintEventArgs" /> that contains the event data.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="e" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        protected override void OnPaint(ShapePaintEventArgs e)
        {
            // Draws nothing unless the drawing context asks for preview shapes.
            if (e.Drawing.ShouldRenderPreviewShapes)
            {
                BritetecTilesShape objSourceShape = SourceShape;

                TileMarginsF objMarginsF = objSourceShape.Margins;

                BritetecTilesShape.OnPaint( e, objSourceShape, this, objMarginsF );
            }
        } 

        #endregion
    }
}
