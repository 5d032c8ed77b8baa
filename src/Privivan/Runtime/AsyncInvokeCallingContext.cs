using System.Globalization;
using System.Threading;

namespace Privivan.Runtime
{
	/// <summary>
	/// What an asynchronous call takes over from the thread that began it: the cultures, applied
	/// to the thread that runs the method, and the synchronization context the call reports to.
	/// </summary>
	public class AsyncInvokeCallingContext
	{
		private readonly Thread m_objThread;
		private readonly CultureInfo m_objCulture;
		private readonly CultureInfo m_objUICulture;
		private SynchronizationContext m_objSynchronizationContext;

		public AsyncInvokeCallingContext(Thread objThread, CultureInfo objCulture, CultureInfo objUICulture, SynchronizationContext objSynchronizationContext)
		{
			m_objThread = objThread;
			m_objCulture = objCulture;
			m_objUICulture = objUICulture;
			m_objSynchronizationContext = objSynchronizationContext;
		}

		/// <summary>
		/// Gets the thread that began the call.
		/// </summary>
		public Thread Thread
		{
			get { return m_objThread; }
		}

		/// <summary>
		/// Gets or sets the synchronization context of the calling thread; null when there is none.
		/// </summary>
		public SynchronizationContext SynchronizationContext
		{
			get { return m_objSynchronizationContext; }
			set { m_objSynchronizationContext = value; }
		}

		/// <summary>
		/// Gives <paramref name="objThread"/> the cultures of the calling thread.
		/// </summary>
		public void Apply(Thread objThread)
		{
			if (m_objCulture != null)
				objThread.CurrentCulture = m_objCulture;
			if (m_objUICulture != null)
				objThread.CurrentUICulture = m_objUICulture;
		}
	}
}
