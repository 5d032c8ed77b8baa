/*
 * Wraps System.Threading.Timer as a component that raises Tick, optionally marshalled to a
 * SynchronizingObject. Settings and the timer are guarded by m_objLock. Start creates the timer
 * with a fresh cookie; property changes made outside BeginInit/EndInit reapply interval and period
 * to a running timer; Stop disposes the timer, clears the cookie and cancels the token source.
 * Callbacks compare their state with the current cookie, so a callback from a timer that was
 * stopped and restarted does nothing.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading;

using Privivan.ComponentModel;
using Privivan.Runtime;

namespace Privivan
{
	public class SafeTimer : DisposableComponent, ISupportInitialize
	{
		public const double DefaultIntervalInMilliseconds = 100.0;
		public const bool DefaultAutoReset = true;

		public const double MinimumInterval = 0.0;

		[field: NonSerialized]
		public event SafeTimerTickEventHandler Tick;
	
		private readonly object m_objLock = new object();
		/// <summary>
		/// Nesting count of BeginInit calls; setters skip Apply while it is above zero. EndInit
		/// does not apply, so changes made during initialisation reach a running timer only on the
		/// next Start or property change.
		/// </summary>
		private int m_intInitializing;
	
		private Timer m_objTimer;
		/// <summary>
		/// Identity token given to the timer as its callback state; replaced on each Start that
		/// creates a timer and cleared by Stop.
		/// </summary>
		private object m_objCookie;
		private double m_dblIntervalInMilliseconds = DefaultIntervalInMilliseconds;
		private bool m_bIsAutoReset = DefaultAutoReset;
		private object m_objState;
		private ISynchronizeInvoke m_objSynchronizingObject;
		/// <summary>
		/// Created on demand by CancellationState and cancelled and dropped by Stop, so each run
		/// after a Stop gets a new token.
		/// </summary>
		private System.Threading.CancellationTokenSource m_objCancellationState;

		public SafeTimer()
		{
		}

		public SafeTimer(double dblInterval)
		{
			m_dblIntervalInMilliseconds = dblInterval;
		}

		public SafeTimer(IContainer objContainer) :
			base(objContainer)
		{
		}

		/// <summary>
		/// Starts the initialization phase of a timer that is used on a form or used by another component.
		/// The EndInit method signals the end of the initialization phase.
		/// </summary>
		public void BeginInit()
		{
			lock (m_objLock)
			{
				m_intInitializing++;
			}
		}

		/// <summary>
		/// Signals that the initialization phase of a timer has ended.
		/// </summary>
		public void EndInit()
		{
			lock (m_objLock)
			{
				m_intInitializing--;
			}
		}

		[Category("Behavior")]
		[DefaultValue(DefaultAutoReset)]
		public virtual bool AutoReset
		{
			get
			{
				lock (m_objLock)
				{
					return m_bIsAutoReset;
				}
			}
			set
			{
				lock (m_objLock)
				{
					if (value != m_bIsAutoReset)
					{
						m_bIsAutoReset = value;

						if (m_intInitializing == 0)
						{
							this.Apply();
						}
					}
				}
			}
		}

		[SettingsBindable(true)]
		[Category("Behavior")]
		[DefaultValue(DefaultIntervalInMilliseconds)]
		public virtual double IntervalInMilliseconds
		{
			get
			{
				lock (m_objLock)
				{
					return m_dblIntervalInMilliseconds;
				}
			}
			set
			{
				lock (m_objLock)
				{
					if (value != m_dblIntervalInMilliseconds)
					{
						m_dblIntervalInMilliseconds = value;

						if (m_intInitializing == 0)
						{
							this.Apply();
						}
					}
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(null)]
		public ISynchronizeInvoke SynchronizingObject 
		{
			get
			{
				// In design mode with nothing set, the designer host's root component is used when
				// it implements ISynchronizeInvoke, and it is stored through the setter.
				if (m_objSynchronizingObject == null && this.DesignMode)
				{
					IDesignerHost objHost = this.GetService(
						typeof(IDesignerHost)) as IDesignerHost;

					if (objHost != null)
					{
						ISynchronizeInvoke objSynchronizingObject = 
							objHost.RootComponent as System.ComponentModel.ISynchronizeInvoke;
		
						if (objSynchronizingObject != null)
						{
							this.SynchronizingObject = objSynchronizingObject;
						}
					}
				}

				return m_objSynchronizingObject;
			}
			set
			{
				m_objSynchronizingObject = value;
			}
		}

		protected System.Threading.CancellationTokenSource CancellationState
		{
			get
			{
				if (m_objCancellationState == null)
				{
					m_objCancellationState = new System.Threading.CancellationTokenSource();
				}

				return m_objCancellationState;
			}
		}

		[Category("State")]
		[SettingsBindable(true)]
		public virtual object State
		{
			get
			{
				lock (m_objLock)
				{
					return m_objState;
				}
			}
			set
			{
				lock (m_objLock)
				{
					if (value != m_objState)
					{
						m_objState = value;
					}
				}
			}
		}

		protected void Apply()
		{
			lock (m_objLock)
			{
				if (m_objTimer != null)
				{
					// Fractional intervals round up to whole milliseconds, so 100.2 becomes 101.
					// Without AutoReset the period is Infinite and the timer fires once.
					int intNewInterval = (int)Math.Ceiling(this.IntervalInMilliseconds);

					m_objTimer.Change(intNewInterval, this.AutoReset ? intNewInterval : Timeout.Infinite);
				}
			}
		} 

		public virtual bool IsRunning
		{
			get
			{
				lock (m_objLock)
				{
					return (m_objTimer != null);
				}
			}
		}

		public virtual void Start()
		{
			lock (m_objLock)
			{
				if (m_objTimer == null)
				{
					m_objCookie = new object();

					int intDueTime = (int)Math.Ceiling(this.IntervalInMilliseconds);

					m_objTimer = new Timer(this.TimerCallbackInternal, 
						m_objCookie, 
						intDueTime,
						this.AutoReset ? intDueTime : Timeout.Infinite);
				}
				else
				{
					// Start on a running timer keeps the same cookie and reapplies the due time,
					// so the next tick is a full interval away.
					this.Apply();
				}
			}
		}

		public virtual void Stop()
		{
			lock (m_objLock)
			{
				if (m_objTimer != null)
				{
					m_objCookie = null;

					m_objTimer.Dispose();
					m_objTimer = null;
				}

				if (m_objCancellationState != null)
				{
					m_objCancellationState.Cancel();
					m_objCancellationState = null;
				}
			}
		}

		private void TimerCallbackInternal(object objState)
		{
			ISynchronizeInvoke objSynchronizingObject = null;
			object objUserState = null;
			System.Threading.CancellationToken objCancellation = new System.Threading.CancellationToken();

			lock (m_objLock)
			{
				if (this.IsDisposed || !this.IsRunning)
				{
					return;
				}

				// The cookie check drops callbacks already queued by an earlier timer instance
				// after Stop and Start.
				if (m_objCookie != objState)
				{
					return;
				}

				if (!this.AutoReset)
				{
					// A one-shot timer stops itself before raising Tick, so IsRunning is false
					// inside the handler and the handler may call Start again.
					this.Stop();
				}

				objSynchronizingObject = this.SynchronizingObject;
				objUserState = this.State;

				// After the Stop above this creates a new source, so a one-shot tick still runs
				// unless Stop or Dispose cancels this token before the marshalled call executes.
				objCancellation = this.CancellationState.Token;
			}

			try
			{
				SafeTimerTickEventArgs objArgs = new SafeTimerTickEventArgs(objUserState);

				if (objSynchronizingObject != null && 
					objSynchronizingObject.InvokeRequired)
				{
					IAbortableSynchronizeInvoke objAbortSynchronizingObject =
						objSynchronizingObject as IAbortableSynchronizeInvoke;

					if (objAbortSynchronizingObject != null)
					{
						objAbortSynchronizingObject.BeginInvoke((MethodInvoker)delegate
							{
								lock (m_objLock)
								{
									// A marshalled tick runs while the timer is running or its
									// token is not cancelled. OnTick runs here with m_objLock
									// held; the lock is re-entrant, so handlers on that thread can
									// still call Stop or change settings.
									if (!this.IsDisposed && (this.IsRunning || !objCancellation.IsCancellationRequested))
									{
										this.OnTick(objArgs);
									}
								}
							}, null, objCancellation);
					}
					else
					{
						objSynchronizingObject.BeginInvoke((MethodInvoker)delegate
						{
							lock (m_objLock)
							{
								if (!this.IsDisposed && (this.IsRunning || !objCancellation.IsCancellationRequested))
								{
									this.OnTick(objArgs);
								}
							}
						}, null);
					}
				}
				else
				{
					// With no synchronizing object, or when already on its thread, Tick is raised
					// on the timer's thread pool thread without holding the lock.
					OnTick(objArgs);
				}
			}
			catch (AsyncInvokeAbortedException)
			{
				// NOTE: don't bother, the syncronizing thread
				// was aborted in the meanwhile...
				;
			}
			catch (Exception ex)
			{
				// Other exceptions are rethrown through ExceptionUtility.PreserveStackTrace on the
				// timer's thread.
				throw ExceptionUtility.PreserveStackTrace(ex);
			}
		}

		protected virtual void OnTick(SafeTimerTickEventArgs e)
		{
			SafeTimerTickEventHandler objTick = null;

			lock (m_objLock)
			{
				// The delegate is copied under the lock so it can be invoked outside it without
				// racing Dispose, which clears the event.
				objTick = this.Tick;
			}

			if (objTick != null)
			{
				objTick(this, e);
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					lock (m_objLock)
					{
						this.Stop();

						if (m_objCancellationState != null)
						{
							m_objCancellationState.Cancel();
							m_objCancellationState = null;
						}

						// Dispose drops the references to the synchronizing object and the user
						// state after stopping the timer.
						m_objSynchronizingObject = null;
						m_objState = null;
					}

					this.Tick = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		private delegate void MethodInvoker();
	}
}
