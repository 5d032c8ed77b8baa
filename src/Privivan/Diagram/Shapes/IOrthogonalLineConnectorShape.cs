namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// A line connector whose path, made of horizontal and vertical segments, is found by the path finder.
	/// </summary>
	public interface IOrthogonalLineConnectorShape : ILineConnectorShape
	{
		/// <summary>
		/// Gets the connector that joins the source and sink connection points.
		/// </summary>
		IConnector Connector { get; }
	}
}
