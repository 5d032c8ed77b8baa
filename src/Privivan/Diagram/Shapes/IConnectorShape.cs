using Privivan.Ui;
using Privivan.Diagram.Shapes.Design;
namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for a connector shape.
	/// </summary>
	public interface IConnectorShape : 
		IShape
	{
		#region Methods
		/// <summary>
		/// Connects the SourceShape with the SinkShape.
		/// </summary>
		/// <param name="objSource">Source source.</param>
		/// <param name="objSink">Source sink.</param>
		void Connect(IConnectionPoint objSource, IConnectionPoint objSink);
		
		/// <summary>
		/// Disconnects the SourceShape from the SinkShape.
		/// </summary>
		void Disconnect();
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets a value indicating if connected.
		/// </summary>
		/// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
		bool IsConnected
		{
			// True between a Connect call and the matching Disconnect.
			get;
		}

		/// <summary>
		/// Gets the Connector.
		/// </summary>
		/// <value>The Connector.</value>
		IConnector Connector
		{
			// The connector object that records the source and sink this shape links.
			get;
		}
		#endregion

		#region Update
		/// <summary>
		/// Suspends the update location.
		/// </summary>
		bool SuspendUpdateLocation();
		
		/// <summary>
		/// Updates the location.
		/// </summary>
		bool PerformUpdateLocation();
		
		/// <summary>
		/// Resumes the update location.
		/// </summary>
		bool ResumeUpdateLocation();
		#endregion
	}
}
