using System;
using System.Text;

namespace Privivan
{
	/// <summary>
	/// Helpers for byte arrays.
	/// </summary>
	public static class ByteUtility
	{
		/// <summary>
		/// Writes the bytes as hexadecimal digits, two lower-case digits a byte; for example
		/// { 0x0A, 0xFF } gives "0aff".
		/// </summary>
		public static string ToHexString(byte[] arrBytes)
		{
			if (arrBytes == null)
				throw new ArgumentNullException("arrBytes");

			StringBuilder objSB = new StringBuilder(arrBytes.Length * 2);
			for (int intIndex = 0; intIndex < arrBytes.Length; intIndex++)
				objSB.Append(arrBytes[intIndex].ToString("x2"));

			return objSB.ToString();
		}
	}
}
