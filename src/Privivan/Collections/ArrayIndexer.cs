/*
 * Walks every element of an array of any rank and any lower bounds in row-major order, with the
 * last dimension changing fastest, and reads or writes the element at the current position through
 * Current. Reset parks the position just before the first element, and MoveNext advances it with a
 * carry toward the first dimension. GetEnumerator returns this same instance, so a foreach over it
 * consumes its position.
 */
using System;
using System.Collections;

namespace Privivan.Collections
{
	/// <summary>
	/// Enumerador per un array multidimensionale.
	/// </summary>
	[Serializable]
	public sealed class ArrayIndexer : IEnumerator, ICloneable, IEnumerable
	{
		private readonly Array m_objArray;

		private Int32[] m_arrIndices;

		private Boolean m_bIsComplete;

		/// <summary>
		/// Set to -1 before the first MoveNext. The call that runs past the end still adds one, so
		/// a 2x3 array finishes with Index 6.
		/// </summary>
		private Int32 m_intIndex = -1;

		

		public ArrayIndexer(Array objArray)
		{
			m_objArray = objArray;

			m_arrIndices = new Int32[objArray.Rank];

			Reset();
		}




		public Boolean MoveNext()
		{
			if (m_bIsComplete == true)
			{
				return false;
			}

			m_intIndex++;
			{
				Int32 intRank = m_objArray.Rank;

				m_arrIndices[intRank - 1]++;

				for (Int32 intRankIndex = intRank - 1; intRankIndex >= 0; intRankIndex--)
				{
					// Carry: for a 2x3 array, [0,3] resets the last dimension and bumps the first,
					// giving [1,0]. Overflow of the first dimension ends the walk.
					if (m_arrIndices[intRankIndex] > m_objArray.GetUpperBound(intRankIndex))
					{
						if (intRankIndex == 0)
						{
							m_bIsComplete = true;

							return false;
						}

						for (Int32 intUpdatableRankIndex = intRankIndex; intUpdatableRankIndex < intRank; intUpdatableRankIndex++)
						{
							m_arrIndices[intUpdatableRankIndex] = m_objArray.GetLowerBound(intUpdatableRankIndex);
						}

						m_arrIndices[intRankIndex - 1]++;
					}
				}
			}

			return m_bIsComplete == false;
		}




		/// <summary>
		/// Indice corrente.
		/// </summary>
		public Int32 Index
		{
			get
			{
				return m_intIndex;
			}
		}

		public Object Current
		{
			get
			{
				if (m_intIndex < 0)
				{
					throw new InvalidOperationException("Index not started!");
				}

				if (m_bIsComplete == true)
				{
					throw new InvalidOperationException("Index completed!");
				}

				return m_objArray.GetValue(m_arrIndices);
			}
			set
			{
				if (m_intIndex < 0)
				{
					throw new InvalidOperationException("Index not started!");
				}

				if (m_bIsComplete == true)
				{
					throw new InvalidOperationException("Index completed!");
				}

				m_objArray.SetValue(value, m_arrIndices);
			}
		}


		public void Reset()
		{
			m_intIndex = -1;

			{
				Int32 intRank = m_objArray.Rank;

				Int32 intTotalElements = 1;

				for (Int32 intRankIndex = 0; intRankIndex < intRank; intRankIndex++)
				{
					m_arrIndices[intRankIndex] = m_objArray.GetLowerBound(intRankIndex);

					intTotalElements *= m_objArray.GetLength(intRankIndex);
				}

				// One below the lower bound of the last dimension, so the first MoveNext lands on
				// the first element.
				m_arrIndices[m_arrIndices.Length - 1]--;

				// A zero-length dimension means there are no elements, so the walk is complete at
				// once.
				m_bIsComplete = intTotalElements == 0;
			}
		}




		/// <summary>
		/// Restituisce una copia di questo ArrayIndexer
		/// </summary>
		/// <returns>Copia di questo ArrayIndexer</returns>
		public Object Clone()
		{
			// The clone walks the same array with its own copy of the indices, so moving either
			// indexer leaves the other where it was.
			return new ArrayIndexer(m_objArray)
			{
				m_intIndex = m_intIndex,
				m_arrIndices = (Int32[])m_arrIndices.Clone(),
				m_bIsComplete = m_bIsComplete
			};
		}




		public IEnumerator GetEnumerator()
		{
			return this;
		}
	}
}
