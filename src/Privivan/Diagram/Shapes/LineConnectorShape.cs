/*
 * Draws a connector as a polyline through a list of points and adds arc jumps where its segments
 * cross earlier segments of the same line or segments of visible sibling connectors at lower
 * indexes. Subclasses supply the route through GetConnectorLines. UpdateLocationCore passes that
 * route to SetConnectorLines, which replaces Points, rebuilds the jumps, lays the shape out and
 * raises bounds and property notifications. The jump rebuild turns Points and one line style per
 * segment into Geometry.Segments. Depending on option flags, it then makes siblings at other
 * indexes rebuild theirs, so each crossing appears on the later line. OnPaint strokes the
 * resulting geometry with the normal or the selected pen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Point = System.Drawing.Point;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Subclasses only choose the route; point storage, jump calculation, geometry and painting are
    /// handled here.
    /// </summary>
    [Serializable]
    [ShapeDesigner(typeof(LineConnectorShapeDesigner))]
    public abstract class LineConnectorShape : ConnectorShape, ILineConnectorShape
    {
        /// <summary>
        /// 10f/96 evaluates to about 0.104. This value is only the starting JumpRadius and
        /// CornerRadius that UpdateJumpsInternal passes to Segment2DUtility.AppendSegments.
        /// </summary>
        public const float DefaultJumpRadiusInInches = 10f/96;
        public const float DefaultCornerRadiusInInches = 10f/96;
        public const float DefaultSelectedPenWidth = 3;
        public static readonly Color DefaultSelectedPenColor = Color.Blue;

        /// <summary>
        /// Created lazily by the Points getter and set to null on dispose, so Points never returns
        /// null.
        /// </summary>
        private PointFCollection m_objPoints;

        private float m_fltJumpRadius = DefaultJumpRadiusInInches;
        private float m_fltCornerRadius = DefaultCornerRadiusInInches;

        public LineConnectorShape()
        {

        }

        protected LineConnectorShape(
            SerializationInfo objInfo,
            StreamingContext objStreamingContext) :

            base(objInfo, objStreamingContext)
        {

        }

        /// <summary>
        /// Called by UpdateLocationCore with the connector's current source and sink. The returned
        /// points are copied into Points in order, so consecutive entries become the drawn
        /// segments.
        /// </summary>
        protected abstract PointFCollection GetConnectorLines(ShapePage objPage, IConnectionPoint objSource, IConnectionPoint objSink);

        [Category("Appearance")]
        public Pen2D Pen
        {
            get { return Geometry.Pen; }
            set
            {
                // Assigning an equal pen does nothing: no events are raised and no layout runs.
                if (value != Pen)
                {
                    // Changing is raised before the geometry is written and the layout runs, and
                    // Changed is raised afterwards. The Spatial flag marks that the bounds may
                    // differ after the new pen is applied.
                    OnPropertyChanging("Pen", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                    Geometry.Pen = value;
                    PerformLayout();
                    OnPropertyChanged("Pen", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                }
            }
        }

        [Category("Appearance")]
        public Pen2D SelectedPen
        {
            get { return Geometry.SelectedPen; }
            set
            {
                if (value != SelectedPen)
                {
                    OnPropertyChanging("SelectedPen", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                    Geometry.SelectedPen = value;
                    PerformLayout();
                    OnPropertyChanged("SelectedPen", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                }
            }
        }

        [Category("Appearance")]
        [Browsable(false)]
        [DefaultValue(DefaultJumpRadiusInInches)]
        public float JumpRadius
        {
            get { return m_fltJumpRadius; }
            set
            {
                // Unlike Pen, the setter neither lays out nor rebuilds jumps, so a new radius only
                // shows after the next UpdateJumpsInternal.
                if (value != m_fltJumpRadius)
                {
                    OnPropertyChanging("JumpRadius", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                    m_fltJumpRadius = value;
                    OnPropertyChanged("JumpRadius", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                }
            }
        }

        [Category("Appearance")]
        [Browsable(false)]
        [DefaultValue(DefaultCornerRadiusInInches)]
        public float CornerRadius
        {
            get { return m_fltCornerRadius; }
            set
            {
                // Like JumpRadius, a new corner radius reaches the geometry only when
                // UpdateJumpsInternal next calls AppendSegments.
                if (value != m_fltCornerRadius)
                {
                    OnPropertyChanging("CornerRadius", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                    m_fltCornerRadius = value;
                    OnPropertyChanged("CornerRadius", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
                }
            }
        }

        /// <summary>
        /// Replaces the route with one straight segment from the source's page location to the
        /// sink's, bypassing GetConnectorLines. Connector, Source and Sink must not be null.
        /// </summary>
        protected void ResetConnectorLines(ShapePage objPage)
        {
            IConnector objConnector = Connector;

            IConnectionPoint objSource = objConnector.Source;
            IConnectionPoint objSink = objConnector.Sink;

            IShape objSourceShape = objSource.Shape;
            IShape objSinkShape = objSink.Shape;

            PointF ptSource = objSource.GetPageLocation(objPage, EConnectonPointMode.All);
            PointF ptSink = objSink.GetPageLocation(objPage, EConnectonPointMode.All);

            PointFCollection objPoints = new PointFCollection();
            objPoints.Add(ptSource);
            objPoints.Add(ptSink);

            SetConnectorLines(objPoints);
        }

        protected override void UpdateLocationCore(ShapePage objPage)
        {
            IConnector objConnector = Connector;

            // The subclass computes the whole route from the current endpoints on every location
            // update.
            PointFCollection objPoints = GetConnectorLines(objPage, objConnector.Source, objConnector.Sink);

            SetConnectorLines(objPoints);
        }

        /// <summary>
        /// Lets callers that hold only the interface set the route, with the same IsConnected rule.
        /// </summary>
        void ILineConnectorShape.SetConnectorLines(PointFCollection objPoints)
        {
            SetConnectorLines(objPoints);
        }

        /// <summary>
        /// Does nothing while IsConnected is false, so points passed then are dropped. Otherwise
        /// the stored route, the jumps, the layout and the bounds are all brought up to date inside
        /// one Location changing/changed pair.
        /// </summary>
        protected void SetConnectorLines(PointFCollection objPoints)
        {
            if (IsConnected)
            {
                OnPropertyChanging("Location", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
            
                IShapeContainer objParent = Parent;
                ShapePage objPage = objParent.GetPage();

                // Clear followed by AddRange keeps the same Points instance while its contents
                // become the new route.
                Points.Clear();
                Points.AddRange(objPoints);

                // Geometry.Segments is rebuilt from the new points before PerformLayout runs. The
                // Above option also makes higher siblings recheck their crossings with this line.
                UpdateJumpsInternal(objPage, objParent, ELineConnectorUpdateJumpsOptions.UpdateSiblingsAbove);

                PerformLayout();
                OnBoundsChanged(new CanvasElementBoundsChangedEventArgs(ECanvasElementBoundsChangedType.Location));

                OnPropertyChanged("Location", ECanvasElementChangeOptions.Invalidate, ECanvasElementChangeType.Spatial | ECanvasElementChangeType.Visual);
            }
        }

        /// <summary>
        /// A move changes which siblings lie at lower indexes, so the jumps on this line and on
        /// siblings on both sides may be stale.
        /// </summary>
        protected override void OnIndexChanged(IndexChangedEventArgs e)
        {
            base.OnIndexChanged(e);

            if (e.ChangedType == EIndexChangedType.Move)
            {
                if (IsConnected)
                {
                    IShapeContainer objParent = Parent;
                    ShapePage objPage = objParent.GetPage();

                    UpdateJumpsInternal(objPage, objParent, ELineConnectorUpdateJumpsOptions.UpdateSiblingsAll);
                }
            }
        }

        /// <summary>
        /// For each segment i (point i-1 to point i), jumps are collected where it crosses any
        /// earlier segment of this line, then where it crosses any segment of a visible
        /// LineConnectorShape at a lower index in the same parent. With points A, B, C, D, segment
        /// CD is tested against AB and BC, and AB is tested against none of this line's segments.
        /// </summary>
        private void UpdateJumpsInternal(ShapePage objPage, IShapeContainer objParent, ELineConnectorUpdateJumpsOptions intOptions)
        {
            IList<PointF> objPoints = Points;
            // With no points, Geometry.Segments keeps its old value and no sibling is touched.
            if (objPoints.Count > 0)
            {
                // One style per segment, added in segment order, so a line of n points gets n-1
                // styles.
                LineStyle2DCollection objLineStyles = new LineStyle2DCollection(objPoints.Count - 1);
            
                int intIndex = Index;
                // Each jump's Width is 1/96 inch converted to the page unit. JumpRadius is used
                // separately when the segments are built.
                float fltJumpRadius = ScaleUnitUtility.Convert(
                    1 / 96f,
                    EScaleUnit.Inch,
                    objPage.Unit,
                    null);

                Segment2DCollection objSegments;
                for (int intOuter = 1; intOuter < objPoints.Count; intOuter++)
                {
                    PointF ptStart = objPoints[intOuter - 1];
                    PointF ptEnd = objPoints[intOuter];
                    Line2D objInnerLine = new Line2D(ref ptStart, ref ptEnd);

                    LineStyle2D objLineStyle = new LineStyle2D { JumpStyle = ELineJumpType.Arc };
                    objLineStyles.Add(objLineStyle);

                    // The bound intInner < intOuter limits the tests to segments before the
                    // current one. For intOuter 3, segments 0-1 and 1-2 are tested.
                    for (int intInner = 1; intInner < intOuter; intInner++)
                    {
                        ptStart = objPoints[intInner - 1];
                        ptEnd = objPoints[intInner];
                        Line2D objOuterLine = new Line2D(ref ptStart, ref ptEnd);

                        PointF ptIntersection;
                        if (Line2DUtility.TryGetSegmentIntersection(objInnerLine, objOuterLine, false, out ptIntersection))
                        {
                            objLineStyle.LineJumps.Add(
                                new LineJump2D
                                    {
                                        Location = ptIntersection,
                                        Width = fltJumpRadius,
                                    });
                        }
                    }


                    // Relies on Index being this shape's position in objParent.Shapes. Crossings
                    // with lower siblings are appended to this segment's jump list; higher
                    // siblings place their own jumps when they rebuild.
                    for (int intSibling = 0; intSibling < intIndex; intSibling++)
                    {
                        LineConnectorShape objLineShape = objParent.Shapes[intSibling] as LineConnectorShape;
                        if ((objLineShape != null) &&
                            (objLineShape.Visibility == ECanvasElementVisibility.Visible))
                        {
                            objLineShape.PopulateLineJumpsInternal(objPage, objInnerLine, objLineStyle.LineJumps);
                        }
                    }
                }

                // AppendSegments builds the segments from the points, their styles and both radii,
                // and the assignment replaces the previous geometry.
                objSegments = new Segment2DCollection(objPoints.Count);
                Segment2DUtility.AppendSegments(objSegments, objPoints, objLineStyles, JumpRadius, CornerRadius);

                Geometry.Segments = objSegments;
                
                // With Below the range starts at 0, otherwise at Index+1. With Above it ends at
                // the last index, otherwise at Index-1. For Index 3 of 6 shapes, Above alone gives
                // 4..5, Below alone gives 0..2, and both give 0..5, with this line skipped in the
                // loop.
                if ((intOptions & ELineConnectorUpdateJumpsOptions.UpdateSiblingsAll) != 0)
                {
                    int intStartZOrder = (intOptions & ELineConnectorUpdateJumpsOptions.UpdateSiblingsBelow) ==
                                         ELineConnectorUpdateJumpsOptions.UpdateSiblingsBelow
                                             ? 0
                                             : intIndex + 1;
                    int intEndZOrder = (intOptions & ELineConnectorUpdateJumpsOptions.UpdateSiblingsAbove) ==
                                       ELineConnectorUpdateJumpsOptions.UpdateSiblingsAbove
                                           ? objParent.Shapes.Count - 1
                                           : intIndex - 1;

                    UpdateSiblingJumpsInternal(objPage, objParent, intStartZOrder, intEndZOrder);
                }
            }
        }

        /// <summary>
        /// Each sibling is rebuilt with None, so the cascade stops after one level. A range whose
        /// start exceeds its end does nothing.
        /// </summary>
        private void UpdateSiblingJumpsInternal(ShapePage objPage, IShapeContainer objParent, int intStartZOrder, int intEndZOrder)
        {
            for (int intSibling = intStartZOrder; intSibling <= intEndZOrder; intSibling++)
            {
                LineConnectorShape objLineShape = objParent.Shapes[intSibling] as LineConnectorShape;
                if ((objLineShape != null) &&
                    (objLineShape != this) &&
                    (objLineShape.Visibility == ECanvasElementVisibility.Visible))
                {
                    objLineShape.UpdateJumpsInternal(
                        objPage,
                        objLineShape.Parent, ELineConnectorUpdateJumpsOptions.None);
                }
            }
        }

        [Browsable(false)]
        public PointFCollection Points
        {
            get
            {
                if (m_objPoints == null) m_objPoints = new PointFCollection();
                return m_objPoints;
            }
        }

        /// <summary>
        /// Tests objLine against every segment of this line and appends a jump at each crossing to
        /// the caller's list. The result is true when at least one jump was added.
        /// </summary>
        private bool PopulateLineJumpsInternal(ShapePage objPage, Line2D objLine, LineJump2DCollection objLineJumps)
        {
            int intJumpsCount = 0;

            IList<PointF> objPoints = Points;
            if (objPoints.Count > 0)
            {
                float fltJumpRadius = ScaleUnitUtility.Convert(
                    1 / 96f,
                    EScaleUnit.Inch,
                    objPage.Unit,
                    null);

                for (int intOuter = 1; intOuter < objPoints.Count; intOuter++)
                {
                    PointF ptStart = objPoints[intOuter - 1];
                    PointF ptEnd = objPoints[intOuter];
                    Line2D objOuterLine = new Line2D(ref ptStart, ref ptEnd);

                    PointF ptIntersection;
                    if (Line2DUtility.TryGetSegmentIntersection(objLine, objOuterLine, false, out ptIntersection))
                    {
                        objLineJumps.Add(
                            new LineJump2D
                                {
                                    Location = ptIntersection,
                                    Width = fltJumpRadius
                                });

                        intJumpsCount++;
                    }
                }
            }

            return intJumpsCount > 0;
        }

        /// <summary>
        /// Grows the base rectangle by JumpRadius times the control zoom on every side, so arcs
        /// drawn beside the line are repainted. For example, JumpRadius 0.1 at zoom 2 adds 0.4 to
        /// both width and height. A rectangle with no width is returned as is.
        /// </summary>
        public override RectangleF GetInvalidateRectangle(IDpiProvider objDpiProvider, CanvasPageView objPageView)
        {
            ICanvasControl objControl = objPageView.CanvasControl;
            
            RectangleF rcBounds = base.GetInvalidateRectangle(objDpiProvider, objPageView);

            if (rcBounds.Width > 0 && rcBounds.Width > 0)
            {
                float fltZoomFactor = objControl.ZoomFactor;
                float fltJumpRadius = JumpRadius*fltZoomFactor;
                rcBounds.InflateF(fltJumpRadius, fltJumpRadius);
            }

            return rcBounds;
        }

        protected override void OnPaint(ShapePaintEventArgs e)
        {
	        Graphics objGraphics = e.Graphics;
	
	        RectangleF rcControlBounds = NormalizedBounds;
	        // The border is drawn with the origin moved by minus the NormalizedBounds corner, and
	        // the move is undone before base.OnPaint, so the base sees the caller's transform.
	        objGraphics.TranslateTransform(-rcControlBounds.X, -rcControlBounds.Y);
	        
            // A segment encloses no area, so only its border is drawn.
	        
            if (e.IsPreviewControl)
            {
                // A preview always uses the normal pen, even when the shape is selected.
                Geometry.DrawBorder(objGraphics);
            }
            else if (e.IsSelected)
            {
                Geometry.DrawSelectedBorder(objGraphics);
            }
            else
		    {
                Geometry.DrawBorder(objGraphics);
            }

	        objGraphics.TranslateTransform(rcControlBounds.X, rcControlBounds.Y);
            
            base.OnPaint(e);
        }
        
        [Browsable(false)]
        public bool IsVertical
        {
            get { return Geometry.IsVertical; }
        }
        
        [Browsable(false)]
        public bool IsHorizontal
        {
            get { return Geometry.IsHorizontal;  }
        }

        protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
        {
            return new SegmentGeometry2D(this, objTransform);
        }

        /// <summary>
        /// The cast holds because CreateGeometryInstance always creates a SegmentGeometry2D.
        /// </summary>
        protected new SegmentGeometry2D Geometry
        {
            get { return (SegmentGeometry2D)base.Geometry; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The point list is released only on the first disposing call; base.Dispose runs on
            // every call.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objPoints = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// The explicit interface member forwards to the shape's own IsInside.
        /// </summary>
        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            return IsInside(rcRectangle);
        }

        event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            // Handlers attached through the interface go to the base ParentAdded event.
            add { base.ParentAdded += value; }
            remove { base.ParentAdded -= value; }
        }
    }
}
