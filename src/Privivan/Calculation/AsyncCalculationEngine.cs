using System;
using Privivan.Runtime;

namespace Privivan.Calculation
{
	/// <summary>
	/// Runs a calculation for its owner (for instance the connector routes of a page) when asked:
	/// at once, or on a worker thread of the owner's async invoke provider when the options allow
	/// it. While suspended, requests are only recorded and run once on resume.
	/// </summary>
	/// <typeparam name="TOwner">The object the engine calculates for.</typeparam>
	public abstract class AsyncCalculationEngine<TOwner> : DisposableObject
		where TOwner : class
	{
		#region Vars
		private TOwner m_objOwner;
		private int m_intSuspendCount;
		private bool m_bIsCalculationPending;
		private AsyncInvokeVoid m_objRunningInvoke;
		private readonly object m_objSyncLock = new object();
		#endregion

		#region Init
		protected AsyncCalculationEngine(TOwner objOwner)
		{
			if (objOwner == null)
				throw new ArgumentNullException(nameof(objOwner));
			m_objOwner = objOwner;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the object the engine calculates for.
		/// </summary>
		public TOwner Owner
		{
			get { return m_objOwner; }
		}
		#endregion

		#region Suspend and resume
		/// <summary>
		/// Suspends the calculation; returns the new suspend count.
		/// </summary>
		public int SuspendCalculation()
		{
			lock (m_objSyncLock)
				return ++m_intSuspendCount;
		}

		/// <summary>
		/// Resumes the calculation; returns the new suspend count. When the last suspension ends
		/// and bPerformExecute is set, the calculation runs, unless RespectSuspendChanges is given
		/// and nothing was requested meanwhile.
		/// </summary>
		public int ResumeCalculation(bool bPerformExecute, EAsyncCalculationOptions intOptions)
		{
			int intCount;
			bool bIsPending;
			lock (m_objSyncLock)
			{
				if (m_intSuspendCount > 0)
					m_intSuspendCount--;
				intCount = m_intSuspendCount;
				bIsPending = m_bIsCalculationPending;
				if (intCount == 0)
					m_bIsCalculationPending = false;
			}

			if (intCount == 0 && bPerformExecute &&
				(bIsPending || (intOptions & EAsyncCalculationOptions.RespectSuspendChanges) != EAsyncCalculationOptions.RespectSuspendChanges))
			{
				this.EnsureCalculated(intOptions | EAsyncCalculationOptions.Execute);
			}

			return intCount;
		}
		#endregion

		#region Calculate
		/// <summary>
		/// Runs the calculation when it should run; while suspended the request is recorded.
		/// </summary>
		public void EnsureCalculated(EAsyncCalculationOptions intOptions)
		{
			if (this.IsDisposed)
				return;

			lock (m_objSyncLock)
			{
				if (m_intSuspendCount > 0)
				{
					m_bIsCalculationPending = true;
					return;
				}
			}

			if (this.ShouldCalculate(intOptions) == false)
				return;

			// Only a calculation that may not run at once and may be deferred goes to a worker.
			if (this.ShouldRunSync(intOptions) || this.ShouldRunDelayed(intOptions) == false)
			{
				this.Calculate(null, intOptions);
				return;
			}

			IAsyncInvokeProvider objProvider = this.GetAsyncInvokeProvider();
			if (objProvider == null)
			{
				this.Calculate(null, intOptions);
				return;
			}

			lock (m_objSyncLock)
			{
				// A newer request replaces one that is still running.
				if (m_objRunningInvoke != null && m_objRunningInvoke.IsCompleted == false)
					m_objRunningInvoke.Abort();

				m_objRunningInvoke = objProvider.BeginInvoke(() => this.Calculate(AsyncInvokeContext.Current, intOptions));
			}
		}

		/// <summary>
		/// Gets the provider that runs calculations on worker threads.
		/// </summary>
		protected abstract IAsyncInvokeProvider GetAsyncInvokeProvider();

		/// <summary>
		/// Gets a value indicating whether the calculation should run at all.
		/// </summary>
		protected virtual bool ShouldCalculate(EAsyncCalculationOptions intOptions)
		{
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the calculation runs at once on the calling thread:
		/// whenever asynchronous calculation is not allowed.
		/// </summary>
		protected virtual bool ShouldRunSync(EAsyncCalculationOptions intOptions)
		{
			return (intOptions & EAsyncCalculationOptions.AllowAsyncCalculation) != EAsyncCalculationOptions.AllowAsyncCalculation;
		}

		/// <summary>
		/// Gets a value indicating whether the calculation may be deferred to a worker thread.
		/// </summary>
		protected virtual bool ShouldRunDelayed(EAsyncCalculationOptions intOptions)
		{
			return (intOptions & EAsyncCalculationOptions.AllowAsyncCalculation) == EAsyncCalculationOptions.AllowAsyncCalculation;
		}

		/// <summary>
		/// Calculates; objContext is the worker's context, or null when run on the calling thread.
		/// </summary>
		protected abstract void Calculate(AsyncInvokeContext objContext, EAsyncCalculationOptions intOptions);
		#endregion

		#region Dispose
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing)
			{
				lock (m_objSyncLock)
				{
					if (m_objRunningInvoke != null && m_objRunningInvoke.IsCompleted == false)
						m_objRunningInvoke.Abort();
					m_objRunningInvoke = null;
				}
				m_objOwner = null;
			}

			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
