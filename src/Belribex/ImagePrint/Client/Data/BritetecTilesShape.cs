/*
 * Defines a container shape that paints its child images again and again as a grid of tiles across
 * its client area, spaced by configurable margins, and that accepts only image shapes as children.
 * The static OnPaint does the tiling for both the live shape and a preview shape. It draws faded
 * placeholder tiles when the shape is empty or is being edited on screen. Drag-and-drop events go
 * to a drop target manager that is created on first use and released in Dispose. Static factory
 * methods build a default 4 by 4 inch shape and add it to a page view through the undo-aware
 * AddShape helper.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Ui;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Data
{
    /// <summary>
    /// Editing uses BritetecTilesShapeDesigner, and child placement uses the shared layout engine
    /// that TryGetLayoutEngine hands out.
    /// </summary>
    [ShapeDesigner(typeof(BritetecTilesShapeDesigner))]
    [UIObjectName(typeof(BritetecTilesShape), "DisplayName", Default = true)]
    [UIObjectName(typeof(BritetecTilesShape), "DisplayNamePlural", Plural = true)]
    public class BritetecTilesShape : ContainerShape, IBritetecTilesShape
    {
        /// <summary>
        /// Default horizontal and vertical margins, in inches; ShouldSerializeMargins compares
        /// against this so that unchanged margins are not persisted.
        /// </summary>
        public static readonly TileMarginsF DefaultMarginsInInches = new TileMarginsF(0.5f, 0.5f);

        public const float DefaultWidthInInches = 4.0f;

        public const float DefaultHeightInInches = 4.0f;

        /// <summary>
        /// Size of a placeholder tile, in inches, used for children with no size and for the
        /// empty-shape grid; OnPaint converts it into the page unit before use.
        /// </summary>
        public static readonly SizeF DefaultPlaceholderImageSizeInInches = new SizeF(1.0f, 1.5f);

        public static readonly ScaleUnitSizeF DefaultSize = new ScaleUnitSizeF(DefaultWidthInInches, DefaultHeightInInches, EScaleUnit.Inch);

        private TileMarginsF m_objMargins = DefaultMarginsInInches;

        /// <summary>
        /// Created on first access of DropTargetManager and disposed in Dispose.
        /// </summary>
        private BritetecTilesDropTargetManager m_objDropTargetManager;

        public BritetecTilesShape() {}

        [Browsable(false)]
        public virtual EBritetecShapeSupportedTypes ShapeType => EBritetecShapeSupportedTypes.TilesShape;

        [Browsable(false)]
        public DropTargetManager DropTargetManager
        {
            get
            {
                // The manager is allocated only once a drag handler or another caller first asks
                // for it.
                if (m_objDropTargetManager == null)
                {
                    m_objDropTargetManager = new BritetecTilesDropTargetManager(this);
                }

                return m_objDropTargetManager;
            }
        }

        public override bool SupportsScrolling => false;

        [Category("Appearance")]
        [TypeConverter(typeof(ScaleUnitTileMarginsFConverter))]
        public TileMarginsF Margins
        {
            get
            {
                return m_objMargins;
            }

            set
            {
                // Equal values return early, so no change notifications or layout run. The order
                // is changing notice, store, layout, changed notice, and the changed notice passes
                // LayoutPerformed because PerformLayout has already run by then.
                if (value != m_objMargins)
                {
                    OnPropertyChanging("Margins", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Style);
                    m_objMargins = value;
                    PerformLayout();
                    OnPropertyChanged("Margins", ECanvasElementChangeOptions.LayoutPerformed, ECanvasElementChangeType.Style);
                }
            }
        }

        /// <summary>
        /// Follows the designer serialization convention: Margins is written only when it differs
        /// from DefaultMarginsInInches.
        /// </summary>
        private bool ShouldSerializeMargins()
        {
            return Margins != DefaultMarginsInInches;
        }

        /// <summary>
        /// Hidden from the property grid; the getter returns the base fill and the setter discards
        /// any value, so the fill cannot be changed through this property.
        /// </summary>
        [Browsable(false)]
        public override Brush2D Fill
        {
            get { return base.Fill; }
            set { }
        }

        /// <summary>
        /// Sealed so that derived shapes keep the default minimum size.
        /// </summary>
        public sealed override SizeF GetMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics)
        {
            return GetDefaultMinimumSizeInScaleUnits(objPageView, objGraphics);
        }

        /// <summary>
        /// Always succeeds and hands back the single shared BritetecTilesLayoutEngine instance.
        /// </summary>
        public override bool TryGetLayoutEngine(out CanvasLayoutEngine objOutLayoutEngine)
        {
            objOutLayoutEngine = BritetecTilesLayoutEngine.Instance;
            return true;
        }

        /// <summary>
        /// The shape acts as both source and preview and uses its own margins.
        /// </summary>
        protected override void OnPaint(ShapePaintEventArgs e)
        {
            OnPaint(e, this, this, Margins);
        }

        /// <summary>
        /// Static so that a preview shape can reuse it. Children, child count and the
        /// selected-child test come from objSourceShape, while the tiled area, the preview flag and
        /// the selection border come from objPreviewShape. Returns at once when that area has no
        /// width or height.
        /// </summary>
        public static void OnPaint(ShapePaintEventArgs e, IShape? objSourceShape, IShape? objPreviewShape, in TileMarginsF objMargins)
        {
            RectangleF rcPreview = objPreviewShape.ClientRectangle;

            if (rcPreview.Width <= 0 || 
                rcPreview.Height <= 0)
            {
                return;
            }

            ShapePageView objPageView = e.PageView;
            ShapePage objPage = objPageView.Page;
            Graphics objGraphics = e.Graphics;

            bool bIsPreview = objPreviewShape.IsPreview();

            // True when any child is selected; this keeps placeholders and the selection border
            // visible while a child is being edited.
            bool bHasSelectedChildShapes = objPageView.HasSelectedShapes &&
                objPageView.SelectedShapes.ContainsAny(objSourceShape.Children);

            // The inverted world transform maps the pixel clip rectangle back into shape
            // coordinates, so tiles outside the visible area can be skipped without painting.
            using (Matrix objLocalTransform = objGraphics.Transform)
            {
                objLocalTransform.Invert();

                RectangleF rcClipBounds = RectangleUtility.IntersectF(objLocalTransform.TransformRectangleF(e.Drawing.ClipRectangleInPixels),
                    in rcPreview);

                // Nothing is tiled when the visible part of the shape is empty, but the selection
                // border below is still drawn.
                if (rcClipBounds.Width > 0 &&
                    rcClipBounds.Height > 0)
                {
                    PaddingF objSpaces = objMargins.ToPaintPaddingF();

                    GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
                    // Placeholder outlines are half a point thick at the current zoom.
                    float fltThicknessInPixels = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Point, 0.5f, objDpiProvider);

                    SizeF szPlaceholderImageSize = ScaleUnitUtility.Convert(DefaultPlaceholderImageSizeInInches, EScaleUnit.Inch,
                        objPage.Unit, objDpiProvider);

                    if (objSourceShape.HasChildren)
                    {
                        int cntChildren = objSourceShape.Children.Count;

                        int intIndex = 0;
                        // Only on screen, outside previews, and while the shape is selected,
                        // hovered or has a selected child, the repeated copies are drawn as faint
                        // placeholders instead of as real image paint.
                        bool bDrawPlaceholder = !e.IsPrinting && !e.IsPreviewControl && !e.IsExportToImage &&
                            (e.IsSelected || bHasSelectedChildShapes || e.IsHover)
                            && !bIsPreview;

                        using (Region objSaveClip = objGraphics.Clip)
                        {
                            // Tiles are clipped to the client area, and the saved clip is restored
                            // after the loops.
                            objGraphics.IntersectClip(rcPreview);

                            PointF pntTop = PointF.Empty;
                            pntTop.Y = rcPreview.Top;

                            // Fills rows from top to bottom; each row starts at the left edge and
                            // ends when the next tile would not fit.
                            while (pntTop.Y <= rcPreview.Bottom)
                            {
                                int intColumnIndex = 0;
                                float fltMaxHeight = 0;
                                pntTop.X = rcPreview.Left;

                                while (true)
                                {
                                    // intIndex counts tiles across all rows, so the modulo cycles
                                    // through the children in order and repeats them: with 3
                                    // children, tiles 0 to 5 show children 0, 1, 2, 0, 1, 2.
                                    int intLoopIndex = intIndex % cntChildren;
                                    Shape objChild = (Shape)objSourceShape.Children[intLoopIndex];
                                    RectangleF rcBounds = objChild.GetBounds(EElementBoundType2D.TransformedPathBounds);
                                    RectangleF rcItem = objChild.NormalizedBounds;

                                    bool bUsePlaceholderImage = false;

                                    // A child with zero or negative size gets a placeholder-sized
                                    // rectangle at its location and is drawn as a red placeholder
                                    // instead of being painted.
                                    if (rcItem.Width <= 0 || rcItem.Height <= 0)
                                    {
                                        rcItem = new RectangleF(rcBounds.Location, szPlaceholderImageSize);
                                        rcBounds = rcItem;
                                        bUsePlaceholderImage = true;
                                    }

                                    RectangleF rcItemBounds = RectangleUtility.NormalizeRectangleF(rcBounds);

                                    SizeF szGap = rcItemBounds.Size;

                                    // The first tile of a row is always placed even if it
                                    // overflows, so a wide child still appears; later tiles must
                                    // end strictly before the right edge. Example with 1-unit
                                    // tiles, 0.5 horizontal spacing and a 4-unit area starting at
                                    // 0: tiles go at 0 and 1.5, then 3 + 1 is not below 4, so the
                                    // row ends with two tiles.
                                    if (intColumnIndex > 0 &&
                                        !(pntTop.X + szGap.Width < rcPreview.Right))
                                    {
                                        break;
                                    }

                                    RectangleF rcDestination = new RectangleF(pntTop, rcItemBounds.Size);

                                    // Outside previews the first cntChildren tiles are skipped
                                    // here, and FirePaintClientArea runs after the loops; tiles
                                    // outside the visible clip are skipped too, but every skipped
                                    // tile still advances the position.
                                    if (!bIsPreview && intIndex < cntChildren ||
                                        !rcClipBounds.IntersectsWithF(ref rcDestination, true))
                                    {
                                        // Ignore
                                    }
                                    else
                                    {
                                        using (Matrix objSaveMatrix = objGraphics.Transform)
                                        {
                                            // Prepending both translations moves the child's own
                                            // bound origin onto the tile position; the child's
                                            // transform is prepended last, so it applies before
                                            // the shift.
                                            objGraphics.TranslateTransform(pntTop.X, pntTop.Y, MatrixOrder.Prepend);
                                            objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y, MatrixOrder.Prepend);

                                            if (objChild.SupportsTransform)
                                            {
                                                Matrix2D objChildTransform = objChild.GetTransform();
                                                objGraphics.MultiplyTransform(ref objChildTransform, MatrixOrder.Prepend);
                                            }

                                            if (bDrawPlaceholder || bUsePlaceholderImage)
                                            {
                                                RectangleF rcImagePlaceholderRect = new RectangleF(PointF.Empty, rcItem.Size);

                                                Color objBackColor = bUsePlaceholderImage ? Color.FromArgb(100, Color.Red) : Color.FromArgb(100, Color.White);
                                                Color objForeColor = bUsePlaceholderImage ? Color.FromArgb(100, Color.DarkRed) : Color.FromArgb(100, Color.LightGray);
                                                
                                                using (LinearGradientBrush objBrush = new LinearGradientBrush(rcImagePlaceholderRect, objBackColor, objForeColor, LinearGradientMode.Vertical))
                                                {
                                                    objBrush.WrapMode = WrapMode.TileFlipXY;

                                                    objGraphics.FillRectangle(objBrush, rcImagePlaceholderRect);
                                                }

                                                using (Pen objPen = new Pen(objForeColor, fltThicknessInPixels))
                                                {
                                                    objGraphics.DrawRectangle(objPen, ref rcImagePlaceholderRect);
                                                }
                                            }
                                            else
                                            {
                                                objChild.FireOnPaint(e);
                                            }

                                            // Restores the transform so the next tile starts again
                                            // from the shape's coordinates.
                                            objGraphics.Transform = objSaveMatrix;
                                        }
                                    }

                                    // The step to the next tile is the tile size plus the spacing,
                                    // and the tallest step in the row sets the row height.
                                    szGap.Width += objSpaces.Horizontal;
                                    szGap.Height += objSpaces.Vertical;

                                    if (szGap.Height > fltMaxHeight)
                                    {
                                        fltMaxHeight = szGap.Height;
                                    }

                                    pntTop.X += szGap.Width;
                                    intIndex++;
                                    intColumnIndex++;
                                }

                                pntTop.Y += fltMaxHeight;

                                // A zero row height would never advance Y, so the loop stops here
                                // instead of repeating forever.
                                if (fltMaxHeight <= 0)
                                {
                                    break;
                                } 
                            }

                            // Only the real shape, not a preview, paints its client area after the
                            // tiled copies.
                            if (!bIsPreview)
                            {
                                objSourceShape.FirePaintClientArea(e);
                            }

                            objGraphics.Clip = objSaveClip;
                        }
                    }
                    else
                    {
                        // Empty shape border fill area

                        if (!e.IsPrinting && !e.IsPreviewControl && !e.IsExportToImage)
                        {
                            // With no children, and only on screen, the area is covered with a
                            // grid of placeholder-sized ghost tiles that follow the same row rules
                            // as above, and the help text is drawn afterwards.
                            using (Region objSaveClip = objGraphics.Clip)
                            {
                                objGraphics.IntersectClip(rcPreview);

                                PointF pntTop = PointF.Empty;
                                pntTop.Y = rcPreview.Top;

                                while (pntTop.Y <= rcPreview.Bottom)
                                {
                                    float fltMaxHeight = 0;
                                    int intColumnIndex = 0;
                                    pntTop.X = rcPreview.Left;

                                    while (true)
                                    {
                                        SizeF szGap = szPlaceholderImageSize;

                                        if (intColumnIndex > 0 &&
                                            !(pntTop.X + szGap.Width < rcPreview.Right))
                                        {
                                            break;
                                        }

                                        RectangleF rcDestination = new RectangleF(pntTop, szGap);

                                        if (!rcClipBounds.IntersectsWithF(ref rcDestination, true))
                                        {
                                            // Ignore
                                        }
                                        else
                                        {
                                            using (Matrix objSaveMatrix = objGraphics.Transform)
                                            {
                                                objGraphics.TranslateTransform(pntTop.X, pntTop.Y, MatrixOrder.Prepend);

                                                RectangleF rcImagePlaceholderRect = new RectangleF(PointF.Empty, szGap);

                                                using (LinearGradientBrush objBrush = new LinearGradientBrush(rcImagePlaceholderRect, Color.FromArgb(100, Color.White), Color.FromArgb(100, Color.LightGray), LinearGradientMode.Vertical))
                                                {
                                                    objBrush.WrapMode = WrapMode.TileFlipXY;

                                                    objGraphics.FillRectangle(objBrush, rcImagePlaceholderRect);
                                                }

                                                using (Pen objPen = new Pen(Color.LightGray, fltThicknessInPixels))
                                                {
                                                    objGraphics.DrawRectangle(objPen, ref rcImagePlaceholderRect);
                                                }

                                                objGraphics.Transform = objSaveMatrix;
                                            }
                                        }

                                        szGap.Width += objSpaces.Horizontal;
                                        szGap.Height += objSpaces.Vertical;

                                        if (szGap.Height > fltMaxHeight)
                                        {
                                            fltMaxHeight = szGap.Height;
                                        }

                                        pntTop.X += szGap.Width;
                                        intColumnIndex++;
                                    }

                                    pntTop.Y += fltMaxHeight;

                                    if (fltMaxHeight <= 0)
                                    {
                                        break;
                                    }
                                }

                                objGraphics.Clip = objSaveClip;
                            }

                            // Drawn after the clip is restored, on top of the ghost tiles.
                            objPageView.DrawHelpText(objGraphics, objPreviewShape, "Double click here to add a new image", 2.0833333f, Color.FromArgb(150, Color.White));
                        }
                    }
                }

                // The selection border is drawn after all tiling, whether or not anything was
                // tiled.
                if ((bIsPreview || e.IsSelected || e.IsDropTarget) || bHasSelectedChildShapes)
                {
                    ShapeDesigner.DrawSelectedBorderRectangle(objGraphics, objPageView, objPreviewShape);
                }
            }
        }

        /// <summary>
        /// A left double click adds images at the pointer location into this shape with undo
        /// support and marks the event handled; the base handler still runs for every button.
        /// </summary>
        protected override void OnMouseDoubleClick(ShapeMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                e.Handled = true;

                ShapePageView objPageView = e.PageView;
                PointF pntLocation = e.Location;

                BritetecImageShape.AddImages(objPageView, pntLocation, this, EAddShapeOptions.Current | EAddShapeOptions.SupportUndo);
            }

            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Accepts only BritetecImageShape children, and only after the base container rules allow
        /// the drop.
        /// </summary>
        public override bool AllowDropFrom(ICanvasElement objNewChild)
        {
            if (!base.AllowDropFrom(objNewChild))
            {
                return false;
            }

            if (objNewChild is BritetecImageShape)
            {
                return true;
            }

            return false;
        }

        protected override void OnDragEnter(DropTargetElementDragEventArgs e)
        {
            DropTargetManager.OnDragEnter(e);
            base.OnDragEnter(e);
        }

        protected override void OnDragLeave(DropTargetElementEventArgs e)
        {
            DropTargetManager.OnDragLeave(e);
            base.OnDragLeave(e);
        }

        /// <summary>
        /// The container drop check runs before the manager sees the event.
        /// </summary>
        protected override void OnDragOver(DropTargetElementDragEventArgs e)
        {
            ShapeUtility.CanDropInContainer(e, this);
            DropTargetManager.OnDragOver(e);
            base.OnDragOver(e);
        }

        /// <summary>
        /// Applies the effect cursor before the manager gives its own feedback.
        /// </summary>
        protected override void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
        {
            e.TryApplyEffectCursor(true);
            DropTargetManager.OnGiveFeedback(e);
            base.OnGiveFeedback(e);
        }

        protected override void OnDragDrop(DropTargetElementDragEventArgs e)
        {
            DropTargetManager.OnDragDrop(e);
            base.OnDragDrop(e);
        }

        /// <summary>
        /// The manager is released only once, and only on explicit disposal, and the field is
        /// cleared after it.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing && m_objDropTargetManager != null)
                {
                    m_objDropTargetManager.Dispose();
                    m_objDropTargetManager = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// Builds an unattached shape at rcBounds with drag, drop and grouping enabled, then lets
        /// the page's required UI manager initialize it.
        /// </summary>
        public static BritetecTilesShape CreateDefault(ShapePage objPage, in RectangleF rcBounds, EBritetecShapeCreateOptions intOptions)
        {
            UIManager objUIManager = objPage.GetRequiredUIManager();

            BritetecTilesShape objShape = new BritetecTilesShape
            {
                AllowDrag = true,
                AllowDrop = true,
                AllowGroup = true,
                Bounds = rcBounds
            };

            objUIManager.InitializeObject(objShape);

            return objShape;
        }

        /// <summary>
        /// Ends any in-place edit first, then adds a default-size tiles shape at the top-left of
        /// the drop target layer's visible area on the selected page view. Nothing is added without
        /// a selected page view and a drop target layer.
        /// </summary>
        public static void AddTilesShape(ShapeCanvasControl objCanvasControl, EAddShapeOptions intOptions = EAddShapeOptions.DefaultSupportUndo)
        {
            objCanvasControl.EndInPlaceEdit();

            if (objCanvasControl.TryGetSelectedPageView(out ShapePageView objPageView) && 
                objPageView.TryGetDropTargetLayer(out ShapePageLayer objDropTargetLayer))
            {
                using (Graphics objGraphics = objPageView.CreateGraphics())
                {
                    // If the visible bounds cannot be found, an empty rectangle is used, so the
                    // location is aligned within an empty area.
                    if (!objPageView.TryGetElementVisibleRelativeBounds(objGraphics, objDropTargetLayer, out RectangleF rcDropTargetBounds))
                    {
                        rcDropTargetBounds = RectangleF.Empty;
                    }

                    ScaleUnitSizeF objSize = DefaultSize;

                    PointF pntLocation;
                    {
                        SizeF szSizeInScaleUnits = objSize.Size;

                        pntLocation = LayoutUtility.GetAlignmentLocation(in szSizeInScaleUnits, in rcDropTargetBounds, EItemAlignment.TopLeft);
                    }

                    // The result is discarded; AddShape receives the undo label and a factory that
                    // calls CreateDefault with the final page view and bounds.
                    _ = ShapeUtility.AddShape(objPageView, pntLocation, objSize, objDropTargetLayer, "Add Tiles", intOptions,
                        (ShapePageView objPageView2, in RectangleF rcBounds2) => CreateDefault(objPageView2.Page, in rcBounds2, EBritetecShapeCreateOptions.DefaultNew));
                }
            }
        }

        /// <summary>
        /// Adds a default-size tiles shape at a given location and drop target, using the same
        /// factory as the overload above.
        /// </summary>
        public static void AddTilesShape(ShapePageView objPageView, PointF pntLocation, IDropTargetElement? objDropTarget, EAddShapeOptions intOptions = EAddShapeOptions.DefaultSupportUndo)
        {
            ShapeUtility.AddShape(objPageView, pntLocation, DefaultSize, objDropTarget, "Add Tiles", intOptions, 
                (ShapePageView objPageView2, in RectangleF rcBounds2) => CreateDefault(objPageView2.Page, in rcBounds2, EBritetecShapeCreateOptions.DefaultNew));
        }
    }
}
