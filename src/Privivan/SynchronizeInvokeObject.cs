using System;
using System.ComponentModel;
using System.Threading;

namespace Privivan
{
	/// <summary>
	/// Runs calls on the thread that made the object, through the synchronization context it
	/// found there (on the UI thread, the Windows Forms message loop): a timer that is given it as
	/// its synchronizing object raises its events on that thread. Made on a thread without a
	/// context, it runs the calls on the calling thread, or on the thread pool for BeginInvoke.
	/// </summary>
	public class SynchronizeInvokeObject : ISynchronizeInvoke
	{
		#region Fields

		private readonly SynchronizationContext m_objContext;
		private readonly Thread m_objThread;

		#endregion Fields
		#region Constructor

		public SynchronizeInvokeObject()
		{
			m_objContext = SynchronizationContext.Current;
			m_objThread = Thread.CurrentThread;
		}

		#endregion Constructor
		#region ISynchronizeInvoke

		/// <summary>
		/// True on any thread other than the one that made the object, when that one has a
		/// synchronization context.
		/// </summary>
		public bool InvokeRequired
		{
			get { return m_objContext != null && Thread.CurrentThread != m_objThread; }
		}

		public IAsyncResult BeginInvoke(Delegate objMethod, object[] arrArgs)
		{
			if (objMethod == null)
				throw new ArgumentNullException(nameof(objMethod));

			AsyncResult objResult = new AsyncResult();
			SendOrPostCallback objCallback = delegate { objResult.Run(objMethod, arrArgs); };

			if (m_objContext != null)
				m_objContext.Post(objCallback, null);
			else
				ThreadPool.QueueUserWorkItem(delegate { objCallback(null); });

			return objResult;
		}

		/// <summary>
		/// Waits for the call, then gives its return value or throws its exception.
		/// </summary>
		public object EndInvoke(IAsyncResult objAsyncResult)
		{
			AsyncResult objResult = objAsyncResult as AsyncResult;

			if (objResult == null)
				throw new ArgumentException("The result was not made by this object!", nameof(objAsyncResult));

			objResult.AsyncWaitHandle.WaitOne();
			objResult.AsyncWaitHandle.Close();

			if (objResult.Exception != null)
				throw new System.Reflection.TargetInvocationException(objResult.Exception);

			return objResult.ReturnValue;
		}

		public object Invoke(Delegate objMethod, object[] arrArgs)
		{
			if (objMethod == null)
				throw new ArgumentNullException(nameof(objMethod));

			if (!InvokeRequired)
				return objMethod.DynamicInvoke(arrArgs);

			AsyncResult objResult = new AsyncResult();
			m_objContext.Send(delegate { objResult.Run(objMethod, arrArgs); }, null);
			return EndInvoke(objResult);
		}

		#endregion ISynchronizeInvoke
		#region AsyncResult

		private sealed class AsyncResult : IAsyncResult
		{
			private readonly ManualResetEvent m_objDone = new ManualResetEvent(false);
			private volatile bool m_bIsCompleted;

			public object ReturnValue { get; private set; }

			public Exception Exception { get; private set; }

			public void Run(Delegate objMethod, object[] arrArgs)
			{
				try
				{
					ReturnValue = objMethod.DynamicInvoke(arrArgs);
				}
				catch (System.Reflection.TargetInvocationException ex)
				{
					Exception = ex.InnerException ?? ex;
				}
				catch (Exception ex)
				{
					Exception = ex;
				}
				finally
				{
					m_bIsCompleted = true;
					m_objDone.Set();
				}
			}

			public bool IsCompleted
			{
				get { return m_bIsCompleted; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get { return m_objDone; }
			}

			public object AsyncState
			{
				get { return null; }
			}

			public bool CompletedSynchronously
			{
				get { return false; }
			}
		}

		#endregion AsyncResult
	}
}
