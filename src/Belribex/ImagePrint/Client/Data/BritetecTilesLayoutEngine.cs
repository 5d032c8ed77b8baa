using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Privivan;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Data
{
    /// <summary>
    /// Provides an engine for the <see cref="BritetecTilesShape"/>.
    /// </summary>
    /// <seealso cref="CanvasLayoutEngine" />
    public sealed class BritetecTilesLayoutEngine : CanvasLayoutEngine
    {
        /// <summary>
        /// Gets the static instance of this class.
        /// </summary>
        public static readonly BritetecTilesLayoutEngine Instance = new BritetecTilesLayoutEngine();


        /// <summary>
        /// Initializes a new instance of the <see cref="BritetecTilesLayoutEngine"/> class.
        /// </summary>
        public BritetecTilesLayoutEngine()
        {
        }


        /// <summary>
        /// Initializes the specified child of a specified container.
        /// </summary>
        /// <param name="objContainerElement">The <see cref="ICanvasElement" /> containing the specified child.</param>
        /// <param name="intSpecified">A set of <see cref="ECanvasElementBoundsChangedType" /> values indicating which of the bounds properties are specified.</param>
        public override void InitializeChild(ICanvasElement objContainerElement, ECanvasElementBoundsChangedType intSpecified)
        {
        }

        /// <summary>
        /// Applies the layout engine for the specified <see cref="ICanvasElementContainer" />.
        /// </summary>
        /// <param name="objContainer">An <see cref="ICanvasElementContainer" /> for which to apply the layout engine.</param>
        /// <param name="e">A <see cref="CanvasElementLayoutEventArgs" /> which contains the event data.</param>
        /// <returns>
        /// <b>true</b> if the layout has changed; otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="objContainer" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        [SuppressMessage("Code Quality", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public override bool PerformLayout(ICanvasElement objContainer, CanvasElementLayoutEventArgs e)
        {
            // Places the children inside the client rectangle. The container is always
            // invalidated, yet the result is always false.
            PerformLayoutInternal(objContainer, objContainer.ClientRectangle, false);

            CanvasElementUtility.Invalidate(objContainer);

            // The children are placed past the change service, which the property grid follows,
            // so the grid is told to read the values it shows again (a pasted or dropped image's
            // location is its slot's).
            if (((IServiceProvider)objContainer).TryGetService(out IUIPropertyGridService objPropertyGrid))
            {
                objPropertyGrid.SuspendValueRefresh();
                objPropertyGrid.ResumeValueRefresh(true);
            }

            return false;
        }

        /// <summary>
        /// Lays the visible children out left to right in rows that wrap at the right edge. It
        /// returns SizeF.Empty in every case, and bShouldMeasureOnly is ignored.
        /// </summary>
        private SizeF PerformLayoutInternal(ICanvasElement objContainer, in RectangleF rcDisplayRectangle, Boolean bShouldMeasureOnly)
        {
            IUIElement objParent = objContainer;

            if (objParent.HasChildren)
            {
                TileMarginsF objMargins = ((BritetecTilesShape)objContainer).Margins;

                // Negative margins are clamped to 0, so tiles never overlap because of them.
                Single sngMarginWidth = Math.Max(0, objMargins.Horizontal);
                Single sngMarginHeight = Math.Max(0, objMargins.Vertical);

                PointF pntLocation = rcDisplayRectangle.Location;

                Int32 intIndexInRow = 0;

                Single sngMaxHeightInRow = 0;



                // The index advances only when a child is placed or skipped. A wrap keeps the same
                // child and tries it again on the new row.
                for (Int32 intChildIndex = 0; intChildIndex < objParent.Children.Count; )
                {
                    IVisualElement curChildShape = (IVisualElement)objParent.Children[intChildIndex];

                    ECanvasElementVisibility intVisibility = curChildShape.Visibility;
                    // Hidden children are skipped and take no space, while collapsed ones still
                    // take a slot.
                    if (intVisibility == ECanvasElementVisibility.Visible || intVisibility == ECanvasElementVisibility.Collapsed)
                    {
                        SizeF szItemSize = curChildShape.Size;

                        RectangleF rcElementBounds = curChildShape.GetBounds(EElementBoundType2D.TransformedPathBounds);

                        RectangleF rcNormalizedBounds = curChildShape.NormalizedBounds;

                        // Offset from a child's display bounds to its location, so the visible
                        // bounds, not the location point, land at the slot.
                        PointF pntLocationOffset = new PointF(rcNormalizedBounds.X - rcElementBounds.X, rcNormalizedBounds.Y - rcElementBounds.Y);


                        // A negative size means the shape is flipped, so its location sits on the
                        // far edge and the offset is moved by that amount.
                        if (szItemSize.Width < 0)
                        {
                            pntLocationOffset.X -= szItemSize.Width;
                        }

                        if (szItemSize.Height < 0)
                        {
                            pntLocationOffset.Y -= szItemSize.Height;
                        }


                        RectangleUtility.NormalizeRectangleF(ref rcElementBounds);

                        SizeF szItemSizeWithMargins = rcElementBounds.Size;

                        // The first tile of a row is always placed, even if wider than the area.
                        // This stops endless wrapping. Later tiles must end strictly before the
                        // right edge.
                        if (intIndexInRow == 0 || pntLocation.X + szItemSizeWithMargins.Width < rcDisplayRectangle.Right)
                        {
                            curChildShape.Location = new PointF(
                                pntLocation.X + pntLocationOffset.X, pntLocation.Y + pntLocationOffset.Y
                            );


                            // Margins are added after placing the tile, so they act as spacing
                            // after each tile and below each row.
                            szItemSizeWithMargins.Width += sngMarginWidth;

                            szItemSizeWithMargins.Height += sngMarginHeight;


                            if (szItemSizeWithMargins.Height > sngMaxHeightInRow)
                            {
                                sngMaxHeightInRow = szItemSizeWithMargins.Height;
                            }


                            pntLocation.X += szItemSizeWithMargins.Width;


                            intChildIndex++;

                            intIndexInRow++;
                        }
                        else
                        {
                            pntLocation.X = rcDisplayRectangle.X;
                            // The next row starts below the tallest tile of this row plus the
                            // vertical margin.
                            pntLocation.Y += sngMaxHeightInRow;

                            intIndexInRow = 0;

                            sngMaxHeightInRow = 0;
                        }
                    }
                    else
                    {
                        intChildIndex++;
                    }
                }
            }

            return SizeF.Empty;
        }

        /// <summary>
        /// Called when the layout engine should perform layout after one to more suspended layout counts were released for the specified <paramref name="objContainerElement" />.
        /// This method is only called if the specified container was invalidated at least once while one or more suspended layout counts were relesaed.
        /// </summary>
        /// <param name="objContainerElement">The container which suspended layout state was changed.</param>
        /// <param name="e">The event data.</param>
        [SuppressMessage("Code Quality", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public override void ProcessSuspendedLayoutEventArgs(ICanvasElement objContainerElement, CanvasElementLayoutEventArgs e)
        {
        }
    }
}
