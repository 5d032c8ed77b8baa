using System.Threading;

namespace Privivan
{
	/// <summary>
	/// A boolean flag held in an Int32 field (0 = false, 1 = true) that is read and written
	/// atomically, so several threads can test and set it without a lock.
	/// </summary>
	public static class SafeSignal
	{
		private const int False = 0;
		private const int True = 1;

		private static int ToInt32(bool bValue)
		{
			return bValue ? True : False;
		}

		/// <summary>
		/// Reads the flag.
		/// </summary>
		public static bool Get(ref int intSignal)
		{
			return Volatile.Read(ref intSignal) != False;
		}

		/// <summary>
		/// Sets the flag to <paramref name="bValue"/> and returns the value it had before.
		/// </summary>
		public static bool Set(ref int intSignal, bool bValue)
		{
			return Interlocked.Exchange(ref intSignal, ToInt32(bValue)) != False;
		}

		/// <summary>
		/// Sets the flag to <paramref name="bValue"/> only if it holds the opposite value. Returns
		/// true if this call changed it, so of several threads trying at once exactly one wins.
		/// </summary>
		public static bool TrySet(ref int intSignal, bool bValue)
		{
			int intOldValue = ToInt32(!bValue);

			return Interlocked.CompareExchange(ref intSignal, ToInt32(bValue), intOldValue) == intOldValue;
		}
	}
}
