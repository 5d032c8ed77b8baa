using System.Collections.Generic;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram.Organization
{
	/// <summary>
	/// Helpers for the nodes of an organization chart.
	/// </summary>
	public static class OrgChartNodeUtility
	{
		/// <summary>
		/// Gets the node views of the shapes that show organization chart nodes; other shapes are
		/// left out.
		/// </summary>
		public static IOrgChartNodeView[] GetNodesFromShapes(IList<IShape> objShapes)
		{
			List<IOrgChartNodeView> objNodes = new List<IOrgChartNodeView>(objShapes.Count);
			for (int i = 0; i < objShapes.Count; i++)
			{
				IOrgChartNodeShape objNodeShape = objShapes[i] as IOrgChartNodeShape;
				if (objNodeShape != null && objNodeShape.NodeView != null)
					objNodes.Add(objNodeShape.NodeView);
			}
			return objNodes.ToArray();
		}
	}
}
