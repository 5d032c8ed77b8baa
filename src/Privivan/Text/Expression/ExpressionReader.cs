using System;
using System.Globalization;
using System.IO;

namespace Privivan.Text.Expression
{
	/// <summary>
	/// Reads a text from left to right, one token at a time: numbers (in the culture's format),
	/// names and single characters. A Try method that cannot read its token leaves the position
	/// where it was.
	/// </summary>
	public class ExpressionReader
	{
		#region Fields

		private readonly CultureInfo m_objCulture;
		private readonly string m_strText;
		private int m_intPosition;

		#endregion

		#region ExpressionReader()

		public ExpressionReader(CultureInfo objCulture, string strText)
		{
			m_objCulture = objCulture ?? CultureInfo.CurrentCulture;
			m_strText = strText ?? string.Empty;
		}

		#endregion

		#region Properties

		public bool IsEof => m_intPosition >= m_strText.Length;

		/// <summary>
		/// The character at the position; '\0' at the end of the text.
		/// </summary>
		public char Current => IsEof ? '\0' : m_strText[m_intPosition];

		#endregion

		#region Moving

		/// <summary>
		/// Moves the position, as a stream seeks; the result is kept within the text.
		/// </summary>
		public int Seek(int intOffset, SeekOrigin intOrigin)
		{
			int intPosition;

			switch (intOrigin)
			{
				case SeekOrigin.Begin:
					intPosition = intOffset;
					break;
				case SeekOrigin.End:
					intPosition = m_strText.Length + intOffset;
					break;
				default:
					intPosition = m_intPosition + intOffset;
					break;
			}

			m_intPosition = Math.Max(0, Math.Min(m_strText.Length, intPosition));
			return m_intPosition;
		}

		/// <summary>
		/// Moves past the current character; false at the end of the text.
		/// </summary>
		public bool Next()
		{
			if (IsEof)
				return false;

			m_intPosition++;
			return true;
		}

		public void SkipBlanks()
		{
			while (!IsEof && char.IsWhiteSpace(m_strText[m_intPosition]))
				m_intPosition++;
		}

		/// <summary>
		/// Moves to the next of the given characters and stops on it; false (at the end of the
		/// text) when none follows.
		/// </summary>
		public bool SkipTo(char[] arrCharacters)
		{
			int intIndex = m_strText.IndexOfAny(arrCharacters, Math.Min(m_intPosition, m_strText.Length));

			if (intIndex < 0)
			{
				m_intPosition = m_strText.Length;
				return false;
			}

			m_intPosition = intIndex;
			return true;
		}

		#endregion

		#region Tokens

		/// <summary>
		/// Reads a whole number with an optional sign, e.g. "-12".
		/// </summary>
		public bool TryParseInt32(out int intOutValue)
		{
			int intEnd = m_intPosition;
			string strNegative = m_objCulture.NumberFormat.NegativeSign;
			string strPositive = m_objCulture.NumberFormat.PositiveSign;

			if (string.CompareOrdinal(m_strText, intEnd, strNegative, 0, strNegative.Length) == 0)
				intEnd += strNegative.Length;
			else if (string.CompareOrdinal(m_strText, intEnd, strPositive, 0, strPositive.Length) == 0)
				intEnd += strPositive.Length;

			int intDigitsStart = intEnd;
			while (intEnd < m_strText.Length && char.IsDigit(m_strText[intEnd]))
				intEnd++;

			if (intEnd > intDigitsStart &&
				int.TryParse(m_strText.Substring(m_intPosition, intEnd - m_intPosition), NumberStyles.AllowLeadingSign, m_objCulture, out intOutValue))
			{
				m_intPosition = intEnd;
				return true;
			}

			intOutValue = 0;
			return false;
		}

		/// <summary>
		/// Reads the longest number at the position that the culture's number format accepts with
		/// the given styles, e.g. "12.5" or "-3e2".
		/// </summary>
		public bool TryParseNumber(NumberStyles intStyles, out double dblOutValue)
		{
			NumberFormatInfo objFormat = m_objCulture.NumberFormat;
			int intEnd = m_intPosition;

			// The candidate text: signs, digits, separators and an exponent; the parse below
			// decides how much of it is a number.
			while (intEnd < m_strText.Length)
			{
				char chrValue = m_strText[intEnd];

				if (char.IsDigit(chrValue) || chrValue == 'e' || chrValue == 'E' ||
					objFormat.NumberDecimalSeparator.IndexOf(chrValue) >= 0 ||
					objFormat.NumberGroupSeparator.IndexOf(chrValue) >= 0 ||
					objFormat.NegativeSign.IndexOf(chrValue) >= 0 ||
					objFormat.PositiveSign.IndexOf(chrValue) >= 0)
				{
					intEnd++;
				}
				else
				{
					break;
				}
			}

			for (; intEnd > m_intPosition; intEnd--)
			{
				if (double.TryParse(m_strText.Substring(m_intPosition, intEnd - m_intPosition), intStyles, m_objCulture, out dblOutValue))
				{
					m_intPosition = intEnd;
					return true;
				}
			}

			dblOutValue = 0;
			return false;
		}

		/// <summary>
		/// Reads a name: a letter followed by letters, digits or underscores, e.g. "cm" of "12 cm²".
		/// </summary>
		public bool TryParseAlphaNumericName(out string strOutName)
		{
			int intEnd = m_intPosition;

			if (intEnd < m_strText.Length && char.IsLetter(m_strText[intEnd]))
			{
				intEnd++;

				while (intEnd < m_strText.Length && (char.IsLetterOrDigit(m_strText[intEnd]) || m_strText[intEnd] == '_'))
					intEnd++;

				strOutName = m_strText.Substring(m_intPosition, intEnd - m_intPosition);
				m_intPosition = intEnd;
				return true;
			}

			strOutName = null;
			return false;
		}

		#endregion
	}
}
