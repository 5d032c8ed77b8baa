using System.Threading;

namespace Privivan
{
	/// <summary>
	/// A counter held in an Int32 field that is changed and read atomically, so several threads can
	/// count without a lock.
	/// </summary>
	public static class SafeCounter
	{
		/// <summary>
		/// Adds one and returns the new value.
		/// </summary>
		public static int Increment(ref int intCounter)
		{
			return Interlocked.Increment(ref intCounter);
		}

		/// <summary>
		/// Subtracts one and returns the new value.
		/// </summary>
		public static int Decrement(ref int intCounter)
		{
			return Interlocked.Decrement(ref intCounter);
		}

		/// <summary>
		/// Reads the counter.
		/// </summary>
		public static int Get(ref int intCounter)
		{
			return Volatile.Read(ref intCounter);
		}

		/// <summary>
		/// Sets the counter to <paramref name="intValue"/> and returns the value it had before.
		/// </summary>
		public static int Set(ref int intCounter, int intValue)
		{
			return Interlocked.Exchange(ref intCounter, intValue);
		}

		/// <summary>
		/// Gets whether the counter is zero.
		/// </summary>
		public static bool IsZero(ref int intCounter)
		{
			return Get(ref intCounter) == 0;
		}
	}
}
