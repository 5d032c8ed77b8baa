namespace Privivan
{
	/// <summary>
	/// Suspends an event or an action while nested Suspend/Resume pairs are open. It is a value
	/// type, so a field of this type works without being created.
	/// <code>
	/// m_objSuspended.Suspend();
	/// try { ... } finally { m_objSuspended.Resume(); }
	/// ...
	/// if (m_objSuspended.Perform()) { raise the event }
	/// </code>
	/// </summary>
	public struct SuspendEvent
	{
		/// <summary>
		/// Number of Suspend calls not yet resumed.
		/// </summary>
		private int m_intSuspendCount;

		/// <summary>
		/// Suspends. Returns true if this call started the suspension, false if it was suspended
		/// already.
		/// </summary>
		public bool Suspend()
		{
			return SafeCounter.Increment(ref m_intSuspendCount) == 1;
		}

		/// <summary>
		/// Resumes one Suspend call. Returns true if this call ended the suspension, false while
		/// outer suspensions are still open or if it was not suspended.
		/// </summary>
		public bool Resume()
		{
			if (SafeCounter.Get(ref m_intSuspendCount) <= 0)
				return false;

			return SafeCounter.Decrement(ref m_intSuspendCount) == 0;
		}

		/// <summary>
		/// Returns true if the event or action may be performed now, that is when it is not
		/// suspended.
		/// </summary>
		public bool Perform()
		{
			return this.IsSuspended == false;
		}

		/// <summary>
		/// Gets whether a suspension is open.
		/// </summary>
		public bool IsSuspended
		{
			get { return SafeCounter.Get(ref m_intSuspendCount) > 0; }
		}
	}
}
