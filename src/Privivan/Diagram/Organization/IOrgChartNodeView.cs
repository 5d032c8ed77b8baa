namespace Privivan.Diagram.Organization
{
    /// <summary>
    /// This interface declares basic view capabilities that provide an abstraction layer between the diagram's model and the UI.
    /// </summary>
    public interface IOrgChartNodeView : IOrgChartNode
    {
        /// <summary>
        /// Provides the parent node view within the parent node hierarchy.
        /// </summary>
        IOrgChartNodeView Parent { get; set; }
        
        /// <summary>
        /// The shape being represented by this node view.
        /// </summary>
        IOrgChartNodeShape Shape { get; }
    }
}
