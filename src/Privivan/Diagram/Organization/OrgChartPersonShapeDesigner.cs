using System;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using IShape = Privivan.Diagram.Shapes.IShape;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Designer for person boxes; same handle set and connection rules as the group designer, on a
/// rectangle base.
/// </summary>
public class OrgChartPersonShapeDesigner : RectangleShapeDesigner, IOrgChartNodeShapeDesigner
{
  #region Private Constants

  /// <summary>
  /// The handles.
  /// </summary>
  private static readonly object[] s_arrHandles = new object[]
  {
          ShapeDesigner.MiddleLeftHandle,
          ShapeDesigner.MiddleRightHandle,
          ShapeDesigner.BottomLeftHandle,
          ShapeDesigner.BottomCenterHandle,
          ShapeDesigner.BottomRightHandle
  };

  #endregion

  #region Constructor

  /// <summary>
  /// Initializes a new instance of the <see cref="OrgChartPersonShapeDesigner"/> class.
  /// </summary>
  /// <param name="objShape">The shape.</param>
  public OrgChartPersonShapeDesigner(IShape objShape) : base(objShape)
  {
  }

  #endregion

  #region IShapeDesigner Members

  /// <summary>
  /// Gets the shape handles.
  /// </summary>
  /// <param name="intOptions">The options.</param>
  /// <returns>Array of the handles.</returns>
  public override object[] GetHandles(EShapeHandleOptions intOptions)
  {
    // Shared static array returned for every option value; callers must not modify it.
    return s_arrHandles;
  }

  /// <summary>
  /// Create preview shape.
  /// </summary>
  /// <param name="objPageView">The paga view.</param>
  /// <param name="objTransform">The preview transform</param>
  /// <returns>The preview shape.</returns>
  public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
  {
    // Dragging or resizing a person box shows the person-specific preview shape.
    return new OrgChartPersonPreviewShape(objPageView, objTransform);
  }

  /// <summary>
  /// Draws the tracker.
  /// </summary>
  /// <param name="objGraphics">The graphics.</param>
  /// <param name="objPageView">The page view.</param>
  /// <param name="intState">The state.</param>
  protected override void DrawTracker(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
  {
    // A drop tracker is drawn only in the Drop state; every other state uses the base tracker.
    if (intState == ETrackerState.Drop)
    {
      Privivan.Diagram.Shapes.ShapeUtility.DrawDropTracker(objGraphics, objPageView, Shape);
    }
    else
    {
      base.DrawTracker(
        objGraphics,
        objPageView,
        intState);
    }
  }

  #endregion

  #region IConnectorTargetShapeDesigner Members

  /// <summary>
  /// Returns true, if the specified connection point supports connections at hte specified mode.
  /// </summary>
  /// <returns>True or false.</returns>
  public override bool SupportsConnectionPoints
  {
    // Person boxes take no connection points.
    get { return false; }
  }

  /// <summary>
  /// Gets a connection point array of the specified type.
  /// </summary>
  /// <param name="intDirection">The direction.</param>
  /// <param name="intMode">The collection mode.</param>
  /// <returns>The connection point array</returns>
  public override IEnumerable<IConnectionPoint> GetConnectionPoints(EConnectionPointDirection intDirection, EConnectonPointMode intMode)
  {
    // Always empty, consistent with SupportsConnectionPoints being false.
    return ConnectionPoint.EmptyArray;
  }

  /// <summary>
  /// Gets the absolute location of the specified connection point.
  /// </summary>
  /// <param name="objPage">The ShapePage.</param>
  /// <param name="objConnectionPoint">The connection point.</param>
  /// <param name="intMode">The connection point mode.</param>
  /// <returns>The absolute connection point location.</returns>
  public override PointF GetConnectionPointLocation(ShapePage objPage, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode)
  {
    RectangleF rcBounds = Shape.RelativeBounds;

    // Always throws, because no connection point on this shape is valid.
    throw new ArgumentException("Invalid connection point!", "objConnectionPoint");
  }

  #endregion

  #region Dispose Overrides

  /// <summary>
  /// Release managed and unmanaged resources.
  /// </summary>
  /// <param name="bIsDisposing"><b>True</b>, to release resources, otherwise <b>false</b>.</param>
  protected override void Dispose(bool bIsDisposing)
  {
    // No extra state to release here; base disposal always runs.
    if (!IsDisposed)
    {
    }

    base.Dispose(bIsDisposing);
  }
  #endregion
}
