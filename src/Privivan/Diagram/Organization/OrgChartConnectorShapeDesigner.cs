using System;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.Transform;
using IShape = Privivan.Diagram.Shapes.IShape;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Designer for the fixed connector lines between chart nodes; they show no handles and cannot be
/// previewed.
/// </summary>
public class OrgChartConnectorShapeDesigner : LineConnectorShapeDesigner
{
  #region Constructor

  /// <summary>
  /// Initializes a new instance of the <see cref="OrgChartConnectorShapeDesigner"/> class.
  /// </summary>
  /// <param name="objShape">The shape.</param>
  public OrgChartConnectorShapeDesigner(IShape objShape) : base(objShape)
  {
  }

  #endregion

  #region LineConnectorShapeDesigner Members

  /// <summary>
  /// Gets the shape handles.
  /// </summary>
  /// <param name="intOptions">The options.</param>
  /// <returns>Array of the handles.</returns>
  public override object[] GetHandles(EShapeHandleOptions intOptions)
  {
    // No handles, so users cannot reshape or reroute a connector by hand.
    return NoHandles;
  }

  /// <summary>
  /// Create preview shape.
  /// </summary>
  /// <param name="objPageView">The paga view.</param>
  /// <param name="objTransform">The preview transform</param>
  /// <returns>The preview shape.</returns>
  public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
  {
    // Connectors are never previewed; any caller that asks for a preview gets this exception.
    throw new NotSupportedException();
  }

  #endregion
}
