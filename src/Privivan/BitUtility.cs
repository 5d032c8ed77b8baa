using System;

namespace Privivan
{
	/// <summary>
	/// Helpers for the bits of integer values (e.g. flags enums).
	/// </summary>
	public static class BitUtility
	{
		/// <summary>
		/// Counts the bits that are set in the value, e.g. 42 (101010b) gives 3.
		/// </summary>
		public static int CountBitsSet( uint intValue )
		{
			int intCount = 0;
			while (intValue != 0)
			{
				// Clears the lowest set bit.
				intValue &= intValue - 1;
				intCount++;
			}
			return intCount;
		}
	}
}
