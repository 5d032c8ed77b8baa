using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Privivan.Ui;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes.Design
{
	#region EShapeHandleOptions
	/// <summary>
	/// Use this enumeration when requesting shape drag handles.
	/// </summary>
	[Flags]
	public enum EShapeHandleOptions : byte
	{
		/// <summary>None.</summary>
		None = 0,
		/// <summary>New.</summary>
		New = 0x0001,
		/// <summary>Default.</summary>
		Default = 0
	}
	#endregion

	#region EShapeMoveHandleToOptions
	/// <summary>
	/// EShapeMoveHandleToOptions.
	/// </summary>
	[Flags]
	public enum EShapeMoveHandleToOptions : byte
	{
		/// <summary>None.</summary>
		None = 0x0000,
		/// <summary>Locks the aspectratio.</summary>
		LockAspectRatio = 0x0001,
		/// <summary>Snap to grid or objects.</summary>
		SnapToGridOrObjects = 0x0002,
		/// <summary>New.</summary>
		New = 0x0004,
		/// <summary>Default.</summary>
		Default = 0x0000
	}
	#endregion

	#region ETrackerState
	/// <summary>
	/// Tracker state. Used for drawing the shape borders at design time.
	/// </summary>
	[Serializable]
	public enum ETrackerState : byte
	{
		/// <summary>Normal.</summary>
		Normal = 0,
		/// <summary>Selected.</summary>
		Selected,
		/// <summary>Active.</summary>
		Active,
		/// <summary>Drop.</summary>
		Drop
	}
	#endregion
	
	/// <summary>
	/// Specifies the functionality for a shape designer.
	/// Most likely, you won't need to use this interface.
	/// </summary>
	public interface IShapeDesigner : 
		IDisposable,
		IServiceProvider
	{
		#region Properties
		/// <summary>
		/// Gets the Shape.
		/// </summary>
		/// <value>The Shape.</value>
		IShape Shape
		{
			// The shape this designer works for.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the shape supports negative size.
		/// </summary>
		/// <value><c>true</c> if negative size is allowed; otherwise, <c>false</c>.</value>
		bool AllowNegativeSize
		{
			// When true, a resize may push width or height below zero, for example by dragging one
			// edge past the opposite one.
			get;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Shoulds the lock aspect ratio.
		/// </summary>
		/// <param name="intOptions">EShapeMoveHandleToOptions.</param>
		/// <returns><c>true</c> if should lock aspect ratio; 
		/// otherwise, <c>false</c>.</returns>
		bool ShouldLockAspectRatio(EShapeMoveHandleToOptions intOptions);

		/// <summary>
		/// Gets the aspect ratio size.
		/// </summary>
		/// <param name="intOptions">EShapeMoveHandleToOptions.</param>
		/// <returns>SizeF.</returns>
		SizeF GetAspectRatioSize(EShapeMoveHandleToOptions intOptions);
		
		/// <summary>
		/// Hits the test.
		/// </summary>
		/// <param name="objPageView">Page view.</param>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="pntPageClientLocation">PointF.</param>
		/// <param name="fltHitTestBorderInZoomedScaleUnits">HitTestBorderInZoomedScaleUnits.</param>
		/// <param name="objIgnore">IList.</param>
		/// <param name="intOptions">EVisualElementHitTestOptions.</param>
		/// <returns>IShape.</returns>
		IShape HitTest(ShapePageView objPageView, Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions);
		
		/// <summary>
		/// Hits the test children.
		/// </summary>
		/// <param name="objPageView">Page view.</param>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="pntShapeClientLocation">PointF.</param>
		/// <param name="fltHitTestBorderInZoomedScaleUnits">HitTestBorderInZoomedScaleUnits.</param>
		/// <param name="objIgnore">IList.</param>
		/// <param name="intOptions">EVisualElementHitTestOptions.</param>
		/// <returns>IShape.</returns>
		IShape HitTestChildren(ShapePageView objPageView, Graphics objGraphics, in PointF pntShapeClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions);

		/// <summary>
		/// Populates the intersects with.
		/// </summary>
		/// <param name="objPageView">Page view.</param>
		/// <param name="rcPageIntersect">RectangleF.</param>
		/// <param name="objResult">Result.</param>
		/// <param name="intOptions">EVisualElementHitTestOptions.</param>
		bool PopulateIntersectsWith(ShapePageView objPageView, in RectangleF rcPageIntersect, IList<IShape> objResult, EVisualElementHitTestOptions intOptions);
		
		/// <summary>
		/// Intersectses the with children.
		/// </summary>
		/// <param name="objPageView">Page view.</param>
		/// <param name="rcPageIntersect">RectangleF.</param>
		/// <param name="objResult">Result.</param>
		/// <param name="intOptions">EVisualElementHitTestOptions.</param>
		bool IntersectsWithChildren(ShapePageView objPageView, in RectangleF rcPageIntersect, IList<IShape> objResult, EVisualElementHitTestOptions intOptions);
		
		/// <summary>
		/// Determines whether dragging is supported for the specified shape.
		/// </summary>
		/// <param name="objHitTestDragShape">The shape to test.</param>
		/// <returns>
		/// 	<c>true</c> if dragging is supported; otherwise, <c>false</c>.
		/// </returns>
		bool SupportsDragging(IShape objHitTestDragShape);

		/// <summary>
		/// Creates a new PreviewShape instance.
		/// </summary>
		/// <param name="objPageView">Page view.</param>
		/// <param name="objTransform">ElementTransform2D.</param>
		/// <returns>New PreviewShape instance.</returns>
		PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform);

		/// <summary>
		/// Checks if the drag handle has hit the shape.
		/// </summary>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="objPageView">ShapePageView.</param>
		/// <param name="pntPageClientLocation">Point where the mouse is in page client space.</param>
		/// <returns>An object that hit test the handle.</returns>
		object HitTestDragHandle(Graphics objGraphics, ShapePageView objPageView, PointF pntPageClientLocation);
		
		/// <summary>
		/// Gets the list of handles.
		/// </summary>
		/// <param name="intOptions">EShapeHandleOptions.</param>
		/// <returns>Array of objects that represent a handle.</returns>
		object[] GetHandles(EShapeHandleOptions intOptions);

		/// <summary>
		/// Supports the handle.
		/// </summary>
		/// <param name="objDragHandle">DragHandle.</param>
		/// <param name="intOptions">EShapeHandleOptions.</param>
		bool SupportsHandle(ShapeDragHandleDescriptor objDragHandle, EShapeHandleOptions intOptions);
		
		/// <summary>
		/// Gets the HandleSizeF.
		/// </summary>
		/// <param name="objPageView">PageView.</param>
		/// <param name="objGraphics">Graphics.</param>
		/// <returns>SizeF.</returns>
		SizeF GetHandleSizeF(ShapePageView objPageView, Graphics objGraphics);
		
		/// <summary>
		/// Gets the rectangle of a handle.
		/// </summary>
		/// <returns>The rectangle of the handle.</returns>
		RectangleF GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize);
		
		/// <summary>
		/// Gets the handle location in page client space.
		/// </summary>
		/// <param name="objPageView">ShapePageView.</param>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="objHandle">An object that represents the handle.</param>
		/// <returns>The Location in page client space for the handle.</returns>
		PointF GetHandleLocation(ShapePageView objPageView, Graphics objGraphics, object objHandle);

		/// <summary>
		/// Gets the cursor for a handle.
		/// </summary>
		/// <param name="objHandle">An object that represents the handle to check.</param>
		/// <returns>The Cursor that represents the handle.</returns>
		Cursor GetHandleCursor(object objHandle);

		/// <summary>
		/// Gets the default resize DragHandle.
		/// </summary>
		object GetDefaultResizeHandle();
		#endregion
		
		#region ConnectionPoints
		/// <summary>
		/// Gets a value indicating if it supports connection points.
		/// </summary>
		/// <value><c>true</c> if 
		/// it supports; otherwise, <c>false</c>.</value>
		bool SupportsConnectionPoints
		{
			// When false, the connection point members are not meant to be called.
			get;
		}

		/// <summary>
		/// Gets the ConnectionPoints.
		/// </summary>
		/// <param name="intDirection">Direction.</param>
		/// <param name="intMode">Mode.</param>
		/// <returns>ConnectionPoints.</returns>
		IEnumerable<IConnectionPoint> GetConnectionPoints(EConnectionPointDirection intDirection, EConnectonPointMode intMode);
		
		/// <summary>
		/// Hits the test a connection point.
		/// </summary>
		/// <param name="objPageView">PageView.</param>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="pntPageClientLocation">PageClientLocation.</param>
		/// <param name="intDirection">Direction.</param>
		/// <param name="intMode">Mode.</param>
		/// <returns>IConnectionPoint.</returns>
		IConnectionPoint HitTestConnectionPoint(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, EConnectionPointDirection intDirection, EConnectonPointMode intMode);
		
		/// <summary>
		/// Determines whether the connection point is collapsed.
		/// </summary>
		/// <param name="objConnectionPoint">ConnectionPoint.</param>
		/// <returns>
		/// 	<c>true</c> if the connection point is collapsed; otherwise, <c>false</c>.
		/// </returns>
		bool IsConnectionPointCollapsed(IConnectionPoint objConnectionPoint);
		
		/// <summary>
		/// Gets the default connection point.
		/// </summary>
		/// <param name="intDirection">Direction.</param>
		/// <param name="pntShapeLocation">ShapeLocation.</param>
		/// <returns>IConnectionPoint.</returns>
		IConnectionPoint GetDefaultConnectionPoint(EConnectionPointDirection intDirection, PointF pntShapeLocation);
		
		/// <summary>
		/// Gets the default connection point.
		/// </summary>
		/// <param name="intDirection">Direction.</param>
		/// <returns>IConnectionPoint.</returns>
		IConnectionPoint GetDefaultConnectionPoint(EConnectionPointDirection intDirection);
		
		/// <summary>
		/// Gets the connection point by id.
		/// </summary>
		/// <param name="intDirection">Direction.</param>
		/// <param name="objConnectionPointId">ConnectionPointId.</param>
		/// <returns>IConnectionPoint.</returns>
		IConnectionPoint GetConnectionPointById(EConnectionPointDirection intDirection, object objConnectionPointId);
		
		/// <summary>
		/// Gets the ConnectionPointLocation.
		/// </summary>
		/// <param name="objPage">Page.</param>
		/// <param name="objConnectionPoint">ConnectionPoint.</param>
		/// <param name="intMode">Mode.</param>
		/// <returns>PointF.</returns>
		PointF GetConnectionPointLocation(ShapePage objPage, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode);
		
		/// <summary>
		/// Gets the ConnectionPointRectangleF.
		/// </summary>
		/// <param name="objPageView">PageView.</param>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="objConnectionPoint">ConnectionPoint.</param>
		/// <param name="intMode">Mode.</param>
		/// <returns>RectangleF.</returns>
		RectangleF GetConnectionPointRectangleF(ShapePageView objPageView, Graphics objGraphics, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode);

		/// <summary>
		/// Gets the connection point cursor.
		/// </summary>
		/// <param name="objConnectionPoint">ConnectionPoint.</param>
		/// <param name="objSourceConnector">SourceConnector.</param>
		/// <returns>Cursor.</returns>
		Cursor GetConnectionPointCursor(IConnectionPoint objConnectionPoint, IConnectionPoint objSourceConnector);
		
		/// <summary>
		/// Draws the connection points.
		/// </summary>
		/// <param name="objGraphics">Graphics.</param>
		/// <param name="objPageView">PageView.</param>
		/// <param name="intDirection">Direction.</param>
		void DrawConnectionPoints(Graphics objGraphics, ShapePageView objPageView, EConnectionPointDirection intDirection);

		/// <summary>
		/// Gets a value indicating whether connection points are shown on hover.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if connection points are shown on hover; otherwise, <c>false</c>.
		/// </value>
		bool ShowConnectionPointsOnHover
		{
			// When true, connection points are drawn while the pointer is over the shape, not only
			// during a connect drag.
			get;
		}
		
		/// <summary>
		/// Called when a connection point is dropped.
		/// </summary>
		/// <param name="e">ShapeConnectionPointDragDropEventArgs.</param>
		void OnConnectionPointDragDrop(ShapeConnectionPointDragDropEventArgs e);
		#endregion
	}
}
