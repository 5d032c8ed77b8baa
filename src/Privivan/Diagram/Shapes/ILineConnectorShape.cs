using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// ILineConnectorShape interface.
	/// </summary>
	public interface ILineConnectorShape : 
		IConnectorShape
	{
		#region Methods
		/// <summary>
		/// Sets the Connector lines.
		/// </summary>
		/// <param name="objPoints">Collection of PointF.</param>
		void SetConnectorLines(PointFCollection objPoints);
		#endregion

		#region Properties
		/// <summary>
		/// Gets the Points (vertices).
		/// </summary>
		/// <value>The Points.</value>
		PointFCollection Points
		{
			// The vertices of the connector path, as last set through SetConnectorLines.
			get;
		}
		#endregion
	}
}
