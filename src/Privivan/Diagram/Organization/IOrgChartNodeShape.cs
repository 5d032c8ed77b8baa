using Privivan.Diagram.Shapes;

namespace Privivan.Diagram.Organization
{
    /// <summary>
    /// This interface declares basic view capabilities that provide an abstraction layer between the diagram's model and the UI.
    /// </summary>
    public interface IOrgChartNodeShape : IShape
    {
        /// <summary>
        /// The view provided with this node.
        /// </summary>
        IOrgChartNodeView NodeView { get; }

        /// <summary>
        /// Provides the suggested designer to be used with this shape.
        /// </summary>
        IOrgChartNodeShapeDesigner Designer { get; }
    }
}
