using System;
using System.Drawing.Drawing2D;
using System.Drawing;

using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// PreviewContainerTransform2D.
	/// </summary>
	[Serializable]
	public sealed partial class PreviewContainerTransform2D : 
		ContainerTransform2D
	{
		#region Fields
		/// <summary>
		/// The drag preview whose original location the transform moves the origin to.
		/// </summary>
		private readonly DragPreviewShape m_objOwner;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the PreviewContainerTransform2D class.
		/// </summary>
		/// <param name="objOwner">Owner.</param>
		/// <param name="mxContainer">Container Matrix2D.</param>
		public PreviewContainerTransform2D(DragPreviewShape objOwner, in Matrix2D mxContainer) : base(in mxContainer)
		{
			// Stored owner whose original location is read each time GetValue runs.
			m_objOwner = objOwner;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets the matrix.
		/// </summary>
		/// <returns>Matrix.</returns>
		public override Matrix2D GetValue()
		{
			// Starts from the container matrix given to the constructor.
			Matrix2D mx = base.GetValue();
			
			// Read on every call, so the offset follows the owner while the preview is dragged.
			PointF pntLocation = m_objOwner.GetOriginalLocation();
			// Appending the negated original location moves the drawing origin to it. For example,
			// an original location of (40, 25) appends a translation of (-40, -25).
			mx.TranslateAppend(-pntLocation.X, -pntLocation.Y);

			return mx;
		}
		#endregion
	}
}
