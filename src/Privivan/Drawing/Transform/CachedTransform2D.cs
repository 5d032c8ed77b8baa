/*
 * Base for transforms that build their matrix lazily. The first GetValue call builds the matrix
 * with GetTransformCore and keeps it. GetInverse is built from GetValue on first request. Both are
 * marked in one state flag set. Subclasses call UpdateTransform after any input change, which
 * clears both flags so the next reads rebuild.
 */
namespace Privivan.Drawing.Transform
{
	[System.Serializable]
	public abstract class CachedTransform2D : Transform2D
	{
		#region Fields

		Matrix2D	m_mxCachedValue;
		Matrix2D	m_mxCachedInverse;

		/// <summary>
		/// Flag set recording which cached matrices are current; None means both must be rebuilt.
		/// </summary>
		ETransform2DState	m_intState = ETransform2DState.None;

		#endregion

		#region CachedTransform2D()
	
		protected CachedTransform2D()
		{
		}

		#endregion

		#region Properties

		#region GetValue()

		public override Matrix2D GetValue()
		{
			if ((m_intState & ETransform2DState.Value) != ETransform2DState.Value)
			{
				m_mxCachedValue = GetTransformCore();
				m_intState |= ETransform2DState.Value;
			}

			return m_mxCachedValue;
		}

		#endregion

		#region GetInverse()

		public sealed override Matrix2D GetInverse()
		{
			if ((m_intState & ETransform2DState.Inverse) != ETransform2DState.Inverse)
			{
				// Derived from GetValue, so a stale value is rebuilt first and the inverse always
				// matches the current value.
				m_mxCachedInverse = GetValue();
				m_mxCachedInverse.Invert();
				m_intState |= ETransform2DState.Inverse;
			}

			return m_mxCachedInverse;
		}

		#endregion

		#region GetTransformCore()

		protected abstract Matrix2D GetTransformCore();

		#endregion
		
		#region UpdateTransform()

		/// <summary>
		/// Clears both flags at once, so the value and inverse can never be out of step with each
		/// other.
		/// </summary>
		protected void UpdateTransform()
		{
			m_intState = ETransform2DState.None;
		}

		#endregion

		#endregion
	}
}
