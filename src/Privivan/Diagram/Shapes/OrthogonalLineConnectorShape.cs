using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Privivan.Calculation;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.Geometry;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents an <b>OrthogonalLineConnectorShape</b> object.
	/// Use drawing tools in order to create a Drawing Object based on this class.
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(OrthogonalLineConnectorShapeDesigner))]
	public abstract class OrthogonalLineConnectorShape: LineConnectorShape, IOrthogonalLineConnectorShape
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OrthogonalLineConnectorShape"/> class.
		/// </summary>
		public OrthogonalLineConnectorShape()
		{
		}
		/// <summary>
		/// Called by serialization constructor in order to deserialize
		/// </summary>
		/// <param name="objInfo"> Serialization data</param>
		/// <param name="objStreamingContext">Serialization context </param>
		protected OrthogonalLineConnectorShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
			
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected sealed override PointFCollection GetConnectorLines(ShapePage objPage, IConnectionPoint objSource, IConnectionPoint objSink)
		{
			// Sealed so that derived orthogonal connectors cannot restore the general line
			// computation; any call fails.
			throw new NotSupportedException();
		}

		protected sealed override void UpdateLocationCore(ShapePage objPage)
		{
			var objConnector = Connector;
			// Resetting discards the previous route before anything measures it.
			ResetConnectorLines(objPage);
			// Bounds are recalculated only after the route is reset, so they reflect the new
			// lines; the calculation may finish in the background, so bounds can still be stale
			// when this returns.
			objPage.UpdateConnectorBounds(EAsyncCalculationOptions.AllowAsyncCalculation);
		}

		#region IVisualElement Members

		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(in rcRectangle);
		}

		/// <summary>
		/// Subscribers attach to the class's own ParentAdded event.
		/// </summary>
		event ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add => ParentAdded += value;
			remove => ParentAdded -= value;
		}
		#endregion
	}
}
