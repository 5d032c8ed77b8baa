using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Privivan.Drawing.Geometry;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using Privivan.Globalization;
using Privivan.Ui.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Specifies the common functionality for an object that offers polyline functionality.
	/// </summary>
	public interface IPolyLineShape : 
		IShape
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Vertices collection.
		/// </summary>
		/// <value>The Vertices collection.</value>
		PointFCollection Vertices
		{
			// The full vertex list; the indexer and VertexCount work over the same points.
			get;
			set;
		}
		
		/// <summary>
		/// Gets a list of PointF.
		/// </summary>
		/// <param name="intIndex">Index.</param>
		/// <value>A PointF.</value>
		PointF this[int intIndex]
		{
			// Reads or writes one vertex; the index must be within 0 to VertexCount - 1.
			get;
			set;
		}
		
		/// <summary>
		/// Gets the VertexCount.
		/// </summary>
		/// <value>The VertexCount.</value>
		int VertexCount
		{
			// Number of vertices, and one more than the highest valid indexer position.
			get;
		}
		#endregion
	}
}
