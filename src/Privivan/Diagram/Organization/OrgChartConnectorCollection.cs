/*
 * Declares a class whose only member is an empty constructor, holding no state.
 */
using Privivan.Diagram.Shapes;
using Privivan.Ui;

namespace Privivan.Diagram.Organization;
public class OrgChartConnectorCollection
{

  public OrgChartConnectorCollection()
  {

  }

}
