namespace Privivan.Diagram.Organization
{
	/// <summary>
	/// A node of an organization chart tree.
	/// </summary>
	public interface IOrgChartNode
	{
		/// <summary>
		/// Gets or sets the parent node.
		/// </summary>
		IOrgChartNode Parent { get; set; }
	}
}
