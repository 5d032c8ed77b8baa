using System;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using IShape = Privivan.Diagram.Shapes.IShape;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Designer for group boxes in an organisation chart; it offers only side and bottom resize handles
/// and takes no connector endpoints.
/// </summary>
public class OrgChartGroupShapeDesigner : SwimLaneShapeDesigner, IOrgChartNodeShapeDesigner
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
  /// Initializes a new instance of the <see cref="OrgChartGroupShapeDesigner"/> class.
  /// </summary>
  /// <param name="objShape">The shape.</param>
  public OrgChartGroupShapeDesigner(IShape objShape) : base(objShape)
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
    // Returns the same shared array for every option value; callers must not modify it, as all
    // instances share it.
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
    // The preview used while dragging or resizing is the group-specific preview shape.
    return new OrgChartGroupPreviewShape(objPageView, objTransform);
  }

  /// <summary>
  /// Draws the tracker.
  /// </summary>
  /// <param name="objGraphics">The graphics.</param>
  /// <param name="objPageView">The page view.</param>
  /// <param name="intState">The state.</param>
  protected override void DrawTracker(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
  {
    // While the shape is a drop target, a drop tracker replaces the normal selection tracker.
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
    // Group boxes never accept connection points, so connectors attach only by other means.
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
    // Always empty, matching SupportsConnectionPoints returning false, whatever direction or mode
    // is asked.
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

    // Always throws, since this designer exposes no connection point whose location could be asked
    // for.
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
    // No designer-specific state to release; base disposal still runs.
    if (!IsDisposed)
    {
    }

    base.Dispose(bIsDisposing);
  }
  #endregion
}
