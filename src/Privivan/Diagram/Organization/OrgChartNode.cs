using Privivan.Ui;

namespace Privivan.Diagram.Organization
{
	/// <summary>
	/// A node of the organization chart model. A node with children is shown as a group, a leaf
	/// as a person.
	/// </summary>
	public class OrgChartNode : UIElement, IOrgChartNode
	{
		public OrgChartNode()
		{
		}

		public override bool SupportsChildren
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets the parent node.
		/// </summary>
		public new OrgChartNode Parent
		{
			get { return (OrgChartNode)base.Parent; }
			set { base.Parent = value; }
		}

		IOrgChartNode IOrgChartNode.Parent
		{
			get { return this.Parent; }
			// A value that is not an OrgChartNode throws InvalidCastException here.
			set { this.Parent = (OrgChartNode)value; }
		}

		/// <summary>
		/// Gets a value indicating whether the node has no child nodes.
		/// </summary>
		public virtual bool IsLeaf
		{
			get { return this.HasChildren == false; }
		}

		/// <summary>
		/// Creates the shape that shows the node in a view: a group for a node with children, a
		/// person for a leaf.
		/// </summary>
		public virtual IOrgChartNodeShape CreateShape(UIManager objUIManager, OrgChartNodeView objNodeView)
		{
			IOrgChartNodeShape objShape = this.IsLeaf
				? (IOrgChartNodeShape)new OrgChartPersonShape(objNodeView)
				: new OrgChartGroupShape(objNodeView);
			objUIManager.InitializeObject(objShape);
			return objShape;
		}
	}
}
