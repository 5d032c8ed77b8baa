using System;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using IConnectionPoint = Privivan.Diagram.Shapes.Design.IConnectionPoint;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Implements conncector shape.
/// </summary>
[Serializable]
[ShapeDesigner(typeof(OrgChartConnectorShapeDesigner))]
public class OrgChartConnectorShape : LineConnectorShape
{
  #region Constructors

  /// <summary>
  /// Initializes a new instance of the <see cref="OrgChartConnectorShape"/> class.
  /// </summary>
  public OrgChartConnectorShape()
  {
  }

  #endregion

  #region 
  /// <summary>
  /// Sealed at false so derived connectors also cannot be selected, keeping the lines fixed.
  /// </summary>
  public sealed override bool IsSelectable
  {
    get
    {
      return false;
    }
  }

  #endregion

  #region LineConnectorShape Members

  /// <summary>
  /// Gets normalized shape lines.
  /// </summary>
  /// <param name="objPage">The shape page.</param>
  /// <param name="objSource">The source connection point</param>
  /// <param name="objSink">The sink connection point.</param>
  /// <returns>The shape lines.</returns>
  protected override PointFCollection GetConnectorLines(ShapePage objPage, IConnectionPoint objSource, IConnectionPoint objSink)
  {
    // Routing is delegated to the shared connector utility, so all org chart connectors follow one
    // line layout.
    return ConnectorShapeUtility.GetConnectorLines(objPage, objSource, objSink);
  }
  #endregion

}
