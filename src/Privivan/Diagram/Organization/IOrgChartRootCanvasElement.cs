using Privivan.Ui;

namespace Privivan.Diagram.Organization
{
    /// <summary>
    /// This interface declares basic view capabilities that provide an abstraction layer between the diagram's model and the UI.
    /// </summary>
    public interface IOrgChartRootCanvasElement : IDropTargetElement
    {
        /// <summary>
        /// The root view of this org chart.
        /// </summary>
        IOrgChartNodeView RootNodeView { get; }
    }
}
