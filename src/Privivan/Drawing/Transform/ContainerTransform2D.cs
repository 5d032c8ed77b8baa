using System;

namespace Privivan.Drawing.Transform
{
	/// <summary>
	/// The fixed transform of a container, taken as a matrix when the transform is made; derived
	/// classes may add to it in <see cref="GetValue"/>. The inverse always follows GetValue.
	/// </summary>
	[Serializable]
	public class ContainerTransform2D : Transform2D
	{
		#region Fields

		private Matrix2D m_mxContainer;

		#endregion

		#region ContainerTransform2D()

		public ContainerTransform2D(in Matrix2D mxContainer)
		{
			m_mxContainer = mxContainer;
		}

		#endregion

		#region Methods

		public override Matrix2D GetValue()
		{
			return m_mxContainer;
		}

		/// <summary>
		/// The inverse of <see cref="GetValue"/>, so it includes what a derived class adds there.
		/// </summary>
		public override Matrix2D GetInverse()
		{
			Matrix2D mxInverse = GetValue();
			mxInverse.Invert();
			return mxInverse;
		}

		/// <summary>
		/// A copy of the same type with the same fields, derived ones included.
		/// </summary>
		public override Transform2D CloneCore()
		{
			return (Transform2D)MemberwiseClone();
		}

		#endregion
	}
}
