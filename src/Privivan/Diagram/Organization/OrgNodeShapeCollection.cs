using Privivan.Diagram.Shapes;

using Privivan.Ui;

namespace Privivan.Diagram.Organization;
/// <summary>
/// Implements a group person shape collection.
/// </summary>
internal class OrgNodeShapeCollection
{
  /// <summary>
  /// Constructor.
  /// </summary>
  public OrgNodeShapeCollection()
  {
  }

}
