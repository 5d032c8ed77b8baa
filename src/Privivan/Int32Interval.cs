using System;

namespace Privivan
{
	/// <summary>
	/// A closed interval of integers, from <see cref="Start"/> to <see cref="Finish"/>, both
	/// included.
	/// </summary>
	public class Int32Interval
	{
		private int m_intStart;
		private int m_intFinish;

		public Int32Interval(int intStart, int intFinish)
		{
			m_intStart = intStart;
			m_intFinish = intFinish;
		}

		/// <summary>Gets or sets the first value of the interval.</summary>
		public int Start
		{
			get
			{
				return m_intStart;
			}
			set
			{
				m_intStart = value;
			}
		}

		/// <summary>Gets or sets the last value of the interval.</summary>
		public int Finish
		{
			get
			{
				return m_intFinish;
			}
			set
			{
				m_intFinish = value;
			}
		}

		/// <summary>
		/// Returns whether <paramref name="intValue"/> lies in the interval, both ends included.
		/// </summary>
		public bool IsBetween(int intValue)
		{
			return intValue >= m_intStart && intValue <= m_intFinish;
		}

		public override string ToString()
		{
			return "[" + m_intStart + ", " + m_intFinish + "]";
		}
	}
}
