/*
 * Tracks where dragged items would be inserted into a tiles container and carries out the drop.
 * OnDragOver hit-tests the pointer against the container's children, treating them as rows read
 * left to right, to get an insertion index. It stores that index in the target field and
 * invalidates the owner when the index changes. OnPaint reads the field to draw an insertion I-bar
 * before a child, after the last child, or at the container's top-left when there is no index.
 * OnDragDrop hit-tests again, places dragged shapes inside one UI transaction or pastes other data
 * at the stored index, and then resets the field to -1, as OnDragLeave also does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Data
{
    /// <summary>
    /// Manages the drop target for a container.
    /// </summary>
    /// <seealso cref="BritetecTilesShape" />
    public class BritetecTilesDropTargetManager : DropTargetManager
    {
        /// <summary>
        /// Marks "no insertion index". HitTestIndex returns it when the owner cannot take children
        /// or has none, and OnPaint treats any negative index as this case.
        /// </summary>
        private const Int32 INVALID_DROPTARGET = -1;

        /// <summary>
        /// Written by OnDragOver and reset to INVALID_DROPTARGET after a drop or when the drag
        /// leaves. OnPaint reads it through TargetIndex, and the paste branch of OnDragDrop uses it
        /// as the z-order.
        /// </summary>
        private Int32 m_intTargetIndex = INVALID_DROPTARGET;


        /// <summary>
        /// Initializes a new instance of the <see cref="BritetecTilesDropTargetManager"/> class.
        /// </summary>
        /// <param name="objOwner">The owner of this manager.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="objOwner" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        public BritetecTilesDropTargetManager(BritetecTilesShape objOwner)
            : base(objOwner)
        {
            m_intTargetIndex = INVALID_DROPTARGET;
        }


        /// <summary>
        /// Gets the owner of this manager.
        /// </summary>
        /// <value>The owner of this manager.</value>
        [Browsable(false)]
        public new BritetecTilesShape Owner
        {
            get
            {
                return (BritetecTilesShape)base.Owner;
            }
        }

        /// <summary>
        /// Gets the index of the current target.
        /// </summary>
        public Int32 TargetIndex
        {
            get { return m_intTargetIndex; }
        }

        private RectangleF GetChildBoundsInternal(Int32 intIndex, in PaddingF objMargins)
        {
            // Transformed path bounds include rotation and scaling. HitTestIndex inflates them by
            // the hit-test margins so the gap between two tiles still falls inside one of them.
            // OnPaint passes PaddingF.Empty to get the tile's own edges.
            RectangleF rc = Owner.Children[intIndex].GetBounds(EElementBoundType2D.TransformedPathBounds);
            rc.InflateF(objMargins);

            return rc;
        }

        /// <summary>
        /// Performs a hit test to determine the index of the child closest to the specified <paramref name="pntPageLocation" /> in the coordinate system of the specified <paramref name="objPageView" />.
        /// </summary>
        /// <param name="objPageView">The <see cref="ShapePageView" /> in which the <paramref name="pntPageLocation" /> is specified.</param>
        /// <param name="pntPageLocation">The page point to perform a hit test for.</param>
        /// <returns>
        /// The index of the child closest to <paramref name="pntPageLocation" />, otherwise -1.
        /// </returns>
        protected Int32 HitTestIndex(ShapePageView objPageView, in PointF pntPageLocation)
        {
            BritetecTilesShape objOwner = Owner;

            // Without children there is no index to compute. INVALID_DROPTARGET makes OnPaint draw
            // its I-bar at the container's top-left.
            if (objOwner.SupportsChildren && objOwner.HasChildren)
            {
                CanvasPage objPage = objPageView.Page;

                // Child bounds are in the owner's element space, so the page point is converted
                // into that space before any comparison.
                PointF pntElementLocation =
                    CanvasElementUtility.ParentToElement(
                        objOwner, objPage, ETransformOptions.Spatial, pntPageLocation
                    );


                PaddingF objMargins = objOwner.Margins.ToHitTestPaddingF();

                // Set once the point's Y falls inside some child's vertical band, meaning the
                // point is on that row. The first later child whose band does not contain the
                // point then starts the next row, so the point lies past the row's end.
                Boolean bIsLeftOfLine = false;

                // Read once outside the loop because the per-child check below only needs to know
                // whether the drag began in this view's control.
                Boolean bIsDragSourceControl = objPageView.IsDragSourceControl;

                for (Int32 intIndex = 0; intIndex < objOwner.Children.Count; intIndex++)
                {
                    IShape objChild = objOwner.Children[intIndex];

                    // Children hidden because they are being dragged from this control are
                    // skipped, so the pointer can pass over their empty slots. They still count in
                    // the returned index.
                    if (!IsDraggingInternal(
                        objPageView, objChild, bIsDragSourceControl
                    ))
                    {
                        RectangleF rcChild = GetChildBoundsInternal(intIndex, objMargins);

                        if (pntElementLocation.Y >= rcChild.Top && pntElementLocation.Y <= rcChild.Bottom)
                        {
                            bIsLeftOfLine = true;


                            // A point left of this child, or inside it, inserts before it. A point
                            // right of the child falls through to the next child in the row.
                            // Example: if children 0 to 2 form the first row and child 3 starts
                            // the second, a point on the first row right of child 2 fails both
                            // tests for children 0 to 2, and child 3 returns 3 through the
                            // bIsLeftOfLine branch.
                            if (pntElementLocation.X < rcChild.Left)
                            {
                                return intIndex;
                            }
                            else if (pntElementLocation.X >= rcChild.Left && pntElementLocation.X <= rcChild.Right)
                            {
                                return intIndex;
                            }
                        }
                        else if (bIsLeftOfLine)
                        {
                            return intIndex;
                        }
                    }
                }

                // Reached when the point is past the end of the last row, or when its Y never
                // matched any child's band. The result means "append after all children".
                return objOwner.Children.Count;
            }
            else
            {
                return INVALID_DROPTARGET;
            }
        }

        private static Boolean IsDraggingInternal(
            ShapePageView objPageView, IShape objShape, Boolean bIsDragSourceControl
          )
        {
            // Both conditions are needed: SystemHiddenShapes alone could hold shapes hidden for a
            // drag that started in another control.
            return bIsDragSourceControl && objPageView.SystemHiddenShapes.Contains(objShape);
        }


        #region Event overrides


        /// <summary>
        /// Raises the <see cref="ICanvasElement.Paint" /> event.
        /// </summary>
        /// <param name="e">A <see cref="CanvasElementPaintEventArgs" /> that contains the event data.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="e" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        public override void OnPaint(CanvasElementPaintEventArgs e)
        {
            CanvasPageView objPageView = e.PageView;

            // Draws only while this manager is the active drop target. Otherwise the container
            // paints with no I-bar.
            if (IsDropTargetElement)
            {
                BritetecTilesShape objOwner = Owner;

                if (objOwner.SupportsChildren)
                {
                    Graphics objGraphics = e.Graphics;

                    GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

                    CanvasPage objPage = e.PageView.Page;

                    // The three sizes below are given in screen pixels and converted to zoomed
                    // page units, so the I-bar looks the same size at any zoom: a 1-pixel outline,
                    // 7-pixel caps and a 2-pixel stem.
                    Single sngOutlineWidth = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 1, objDpiProvider);


                    Single sngIBarSize = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 7f, objDpiProvider);

                    SizeF szIBarSize = new SizeF(sngIBarSize, sngIBarSize);


                    Single sngIBarOutlineWidth = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 2f, objDpiProvider);


                    Brush objBackBrush = Brushes.White;

                    Brush objForeBrush = Brushes.Blue;


                    Int32 intTargetIndex = TargetIndex;

                    // A negative index happens when the owner has no children. The bar then takes
                    // the height of the default placeholder image, converted from inches to the
                    // page unit, so it matches the size of a first tile.
                    if (intTargetIndex < 0)
                    {
                        // Drawing total I with draw as is
                        RectangleF rc = objOwner.ClientRectangle;

                        SizeF objDefaultSize = BritetecTilesShape.DefaultPlaceholderImageSizeInInches;

                        Single sngHeight = ScaleUnitUtility.Convert(objDefaultSize.Height, EScaleUnit.Inch, objPage.Unit, objDpiProvider);

                        // The stem length is the full height minus the two caps, so caps plus stem
                        // span exactly the intended height.
                        objGraphics.DrawDropIBar(
                            new PointF(rc.Left, rc.Top), szIBarSize, new SizeF(sngIBarOutlineWidth, sngHeight - szIBarSize.Height * 2f), objForeBrush, FlowDirection.LeftToRight, sngOutlineWidth, objBackBrush
                        );
                    }
                    else if (intTargetIndex >= objOwner.Children.Count)
                    {
                        // Drawing I located at the end of all children
                        RectangleF rcChildAtEnd = GetChildBoundsInternal(
                            objOwner.Children.Count - 1, PaddingF.Empty
                        );

                        // Half the horizontal margin puts the bar in the middle of the gap a new
                        // tile would occupy after the last child.
                        Single sngRight = rcChildAtEnd.Right + objOwner.Margins.Horizontal / 2;

                        PointF pntLocation = new PointF(sngRight, rcChildAtEnd.Top);


                        RectangleF rc = objOwner.ClientRectangle;

                        // If the bar would reach the container's right edge, it is drawn instead
                        // just inside the last child's right edge, so it stays within the client
                        // area.
                        if (pntLocation.X + szIBarSize.Width < rc.Right)
                        {
                            objGraphics.DrawDropIBar(
                                pntLocation, szIBarSize, new SizeF(sngIBarOutlineWidth, rcChildAtEnd.Height - szIBarSize.Height * 2f), objForeBrush, FlowDirection.LeftToRight, sngOutlineWidth, objBackBrush
                            );
                        }
                        else
                        {
                            objGraphics.DrawDropIBar(
                                new PointF(rcChildAtEnd.Right - szIBarSize.Width, rcChildAtEnd.Top), szIBarSize, new SizeF(sngIBarOutlineWidth, rcChildAtEnd.Height - szIBarSize.Height * 2f), objForeBrush, FlowDirection.LeftToRight, sngOutlineWidth, objBackBrush
                            );
                        }
                    }
                    else
                    {
                        // Drawing I in the middle.
                        RectangleF rcChild = GetChildBoundsInternal(
                            intTargetIndex, PaddingF.Empty
                        );

                        if (intTargetIndex > 0)
                        {
                            RectangleF rcChildBefore = GetChildBoundsInternal(
                                intTargetIndex - 1, PaddingF.Empty
                            );

                            // The vertical ranges of the two children overlap only when they are
                            // on the same row. In that case the bar is centred in the gap between
                            // them. Example: previous right 100, child left 120, cap width 7 gives
                            // x = 100 + (20 − 7) / 2 = 106.5, so the bar spans 106.5 to 113.5
                            // around 110.
                            if (rcChild.Top <= rcChildBefore.Bottom
                                && rcChild.Bottom >= rcChildBefore.Top
                              )
                            {
                                objGraphics.DrawDropIBar(
                                    new PointF(rcChildBefore.Right + (rcChild.Left - rcChildBefore.Right - szIBarSize.Width) / 2, rcChild.Top), szIBarSize, new SizeF(sngIBarOutlineWidth, rcChild.Height - szIBarSize.Height * 2f), objForeBrush, FlowDirection.LeftToRight, sngOutlineWidth, objBackBrush
                                );

                                // Returning here skips the fallback below, which draws at the
                                // child's left edge when the child starts a new row or is the
                                // first child.
                                return;
                            }
                        }

                        objGraphics.DrawDropIBar(
                            new PointF(rcChild.Left, rcChild.Top), szIBarSize, new SizeF(sngIBarOutlineWidth, rcChild.Height - szIBarSize.Height * 2f), objForeBrush, FlowDirection.LeftToRight, sngOutlineWidth, objBackBrush
                        );
                    }
                }
            }
        }


        /// <summary>
        /// Raises the <see cref="IDropTargetElement.DragOver" /> event.
        /// </summary>
        /// <param name="e">A <see cref="DropTargetElementDragEventArgs" /> that contains the event data.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="e" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        public override void OnDragOver(DropTargetElementDragEventArgs e)
        {
            base.OnDragOver(e);

            if (IsDropTargetElement)
            {
                IShape objOwner = Owner;

                ShapePageView objPageView = (ShapePageView)e.PageView;

                Int32 intIndex = HitTestIndex(objPageView, e.PageLocation);

                // A changed index triggers a repaint that moves the I-bar. An invalid index also
                // triggers a repaint on every DragOver event.
                if (intIndex == INVALID_DROPTARGET || intIndex != m_intTargetIndex)
                {
                    m_intTargetIndex = intIndex;

                    CanvasElementUtility.Invalidate(objOwner);
                }
            }
            else
            {
                // Clearing the index when this is not the drop target keeps OnPaint and a later
                // paste from using an index left over from an earlier drag.
                m_intTargetIndex = INVALID_DROPTARGET;
            }
        }

        /// <summary>
        /// Raises the <see cref="IDropTargetElement.DragDrop" /> event.
        /// </summary>
        /// <param name="e">A <see cref="DropTargetElementDragEventArgs" /> that contains the event data.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="e" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        public override void OnDragDrop(DropTargetElementDragEventArgs e)
        {
            base.OnDragDrop(e);

            if (IsDropTargetElement)
            {
                #region Drop

                BritetecTilesShape objOwner = Owner;

                ShapePageView objPageView = (ShapePageView)e.PageView;

                // The index is recomputed at the drop point rather than read from the field, so it
                // matches where the mouse was released.
                Int32 intIndex = HitTestIndex(objPageView, e.PageLocation);

                // Repaints the owner so the I-bar is removed once the drop is processed.
                CanvasElementUtility.Invalidate(objOwner);

                ShapeCanvasControl objControl = (ShapeCanvasControl)e.CanvasControl;

                using (ICustomDataObject objCDO = CustomDataObjectUtility.GetCustomDataObject(e.Data))
                {
                    if (ShapeDragDataUtility.TryGetShapeDragData(objControl, objCDO, out ShapeDragData objDragData))
                    {
                        IShape[] acolDropped = objDragData.Shapes;

                        if (acolDropped != null && acolDropped.Length > 0)
                        {
                            Graphics objGraphics = e.Graphics;

                            UIManager objUIManager = objOwner.GetRequiredUIManager();

                            // Placing the shapes, setting their z-order and committing all happen
                            // in one transaction. If an exception escapes before Commit, the
                            // transaction is disposed without committing.
                            using (UITransaction objTransaction = objUIManager.CreateTransaction("Drop"))
                            {
                                // DropInContainer decides which shapes actually end up in the
                                // owner. The loop below checks Parent afterwards instead of
                                // assuming that every dropped shape arrived.
                                ShapeUtility.DropInContainer(
                                    objUIManager, objGraphics, objPageView, objPageView, objOwner, acolDropped, objDragData.MouseDownPageLocation, e.PageLocation
                                   );

                                if (e.ShouldCopy)
                                {
                                    e.Effect = DragDropEffects.Copy;
                                }
                                else if (e.PageView.IsDropTargetControl)
                                {
                                    // NOTE: Nothing we can do, they drop in same control, the move action would be to same position
                                    //		 A copy action would also be incorrect.
                                    e.Effect = DragDropEffects.None;
                                }
                                else
                                {
                                    e.Effect = DragDropEffects.Move;
                                }

                                // A single Move view is used for all the reordering of the owner's
                                // children.
                                using (UIObject.IChildCollectionView objChildView = objOwner.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Move)) // We do not need to copy, single op.
                                {
                                    // Set z-order of successfully moved items.
                                    for (Int32 intIndex2 = acolDropped.Length - 1; intIndex2 >= 0; intIndex2--) // Order by descending Z-Order.
                                    {
                                        IShape objShape = acolDropped[intIndex2];
                                        if (objShape.Parent == objOwner) // Only set the ZOrder of the actually moved items.
                                        {
                                            Int32 intOldZOrder = objChildView.IndexOf(objShape);

                                            IList<IUIElement> objChildren = objOwner.Children;

                                            Int32 intNewZOrder = intIndex;

                                            // Once the shape leaves its old slot, every child
                                            // after that slot shifts down by one. So a target past
                                            // the old slot is lowered by one. Example: target 3
                                            // with the shape at 1 moves it to 2, which is the slot
                                            // before the child that was at 3.
                                            if (intOldZOrder < intNewZOrder)
                                            {
                                                intNewZOrder--;
                                            }

                                            intNewZOrder.Clamp(0, objChildren.Count - 1);

                                            if (intOldZOrder != intNewZOrder)
                                            {
                                                objChildView.Move(intOldZOrder, intNewZOrder);
                                            }
                                        }
                                    }
                                }

                                objTransaction.Commit();
                            }

                            // Handled is set only when the drag carried at least one shape. An
                            // empty shape list leaves the event unhandled.
                            e.Handled = true;
                        }
                    }
                    else if (objControl.PasteFormats.CanPaste(objCDO))
                    {
                        DataObjectFormatPasteSettings objPasteSettings = new DataObjectFormatPasteSettings
                        {
                            MouseLocation = e.PageLocation,
                            ZOrder = Math.Max(TargetIndex, 0)
                        };

                        if (objControl.HasPreferredPasteFormats)
                        {
                            objPasteSettings.PreferredFormats.AddRange(objControl.PreferredPasteFormats);
                        }

                        try
                        {
                            objControl.PasteFormats.Paste(objCDO, objPasteSettings);

                            e.Effect = DragDropEffects.Copy;

                            e.Handled = true;
                        }
                        catch (Exception err)
                        {
                            // A failed paste is reported to the user and does not propagate.
                            // Handled and Effect keep the values they had before the paste was
                            // attempted.
                            MessageBox.Show(
                                objControl, "An error occured while droping the data:\r\n\r\n " + err.Message + "!", "Drop failed", MessageBoxButtons.OK, MessageBoxIcon.Error
                               );
                        }
                    }
                }

                #endregion
            }

            base.OnDragDrop(e);

            // Reset after every drop, including when this was not the drop target, so the next
            // drag starts with no insertion index.
            m_intTargetIndex = INVALID_DROPTARGET;
        }

        /// <summary>
        /// Raises the <see cref="IDropTargetElement.DragLeave" /> event.
        /// </summary>
        /// <param name="e">A <see cref="DropTargetElementEventArgs" /> that contains the event data.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="e" /> is null (<b>Nothing</b> in VB.NET).
        /// </exception>
        public override void OnDragLeave(DropTargetElementEventArgs e)
        {
            base.OnDragLeave(e);

            // Without this reset, OnPaint would keep drawing the last I-bar after the pointer
            // leaves the container.
            m_intTargetIndex = INVALID_DROPTARGET;
        }


        #endregion
    }
}
