using System;
using Privivan.Drawing;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// A transform that stands for a fixed container matrix (for instance the transform of the
	/// shapes a drag preview was made from).
	/// </summary>
	[Serializable]
	public class ContainerTransform2D : Transform2D
	{
		private readonly Matrix2D m_mxContainer;

		/// <summary>
		/// Initializes a new instance of <see cref="ContainerTransform2D" />.
		/// </summary>
		/// <param name="mxContainer">The container matrix.</param>
		public ContainerTransform2D(in Matrix2D mxContainer)
		{
			m_mxContainer = mxContainer;
		}

		/// <summary>
		/// Gets the container matrix.
		/// </summary>
		public override Matrix2D GetValue()
		{
			return m_mxContainer;
		}

		/// <summary>
		/// Gets the inverse of <see cref="GetValue" />, so an override of GetValue is inverted too.
		/// </summary>
		public override Matrix2D GetInverse()
		{
			Matrix2D mxInverse = this.GetValue();
			mxInverse.Invert();
			return mxInverse;
		}

		/// <summary>
		/// A copy holds the same container matrix.
		/// </summary>
		public override Transform2D CloneCore()
		{
			return (Transform2D)this.MemberwiseClone();
		}
	}
}
