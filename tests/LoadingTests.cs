using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Privivan.Calendar;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The invoke manager, the async load manager, the program's end and the calendar time grid
	/// of Privivan.Ui.Forms; the UI service tests are in UiServiceTests.cs.
	/// Run on their own: they pump this thread's messages and replace its synchronization
	/// context while a load runs.
	/// </summary>
	[Collection(nameof(LoadingTests))]
	public class LoadingTests
	{
		#region Helpers

		/// <summary>
		/// Runs what is posted to it on the thread that pumps it, so a test sees its loads bind
		/// on the test's own thread whatever thread the test framework runs it on.
		/// </summary>
		private sealed class PumpedSynchronizationContext : SynchronizationContext
		{
			private readonly ConcurrentQueue<Tuple<SendOrPostCallback, object, ManualResetEventSlim>> m_colQueue = new ConcurrentQueue<Tuple<SendOrPostCallback, object, ManualResetEventSlim>>();
			private readonly int m_intThreadId = Thread.CurrentThread.ManagedThreadId;

			public override void Post(SendOrPostCallback d, object state)
			{
				m_colQueue.Enqueue(Tuple.Create(d, state, (ManualResetEventSlim)null));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				if (Thread.CurrentThread.ManagedThreadId == m_intThreadId)
				{
					d(state);
					return;
				}
				using (var objDone = new ManualResetEventSlim(false))
				{
					m_colQueue.Enqueue(Tuple.Create(d, state, objDone));
					objDone.Wait();
				}
			}

			public void Drain()
			{
				Tuple<SendOrPostCallback, object, ManualResetEventSlim> objItem;
				while (m_colQueue.TryDequeue(out objItem))
				{
					objItem.Item1(objItem.Item2);
					if (objItem.Item3 != null)
					{
						objItem.Item3.Set();
					}
				}
			}
		}

		/// <summary>
		/// Pumps the posted calls of this thread until the condition holds or twenty seconds pass.
		/// </summary>
		private static bool PumpUntil(PumpedSynchronizationContext objContext, Func<bool> objCondition)
		{
			Stopwatch objWatch = Stopwatch.StartNew();
			while (!objCondition() && objWatch.ElapsedMilliseconds < 20000)
			{
				objContext.Drain();
				Application.DoEvents();
				Thread.Sleep(5);
			}
			return objCondition();
		}

		/// <summary>
		/// Runs the test body with a pumped context as this thread's synchronization context.
		/// </summary>
		private static void WithPumpedContext(Action<PumpedSynchronizationContext> objBody)
		{
			SynchronizationContext objPrevious = SynchronizationContext.Current;
			var objContext = new PumpedSynchronizationContext();
			SynchronizationContext.SetSynchronizationContext(objContext);
			try
			{
				objBody(objContext);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(objPrevious);
			}
		}

		private sealed class LoadableControl : Control, ILoadableControl
		{
			private readonly ToolStripParentManager m_objToolStripManager;

			public LoadableControl()
			{
				m_objToolStripManager = new ToolStripParentManager(this, true);
			}

			public ManualResetEvent LoadGate { get; } = new ManualResetEvent(true);
			public string Calls { get; private set; } = "";
			public int LoadThreadId { get; private set; }
			public bool ToolStripsEnabledWhileLoading { get; private set; } = true;

			public ToolStripParentManager ToolStripManager => m_objToolStripManager;

			public void OnBeforeLoadData(EventArgs e) { Calls += "before;"; }

			public void OnLoadData(AsyncLoadContextEventArgs e)
			{
				LoadThreadId = Thread.CurrentThread.ManagedThreadId;
				ToolStripsEnabledWhileLoading = m_objToolStripManager.Enabled;
				LoadGate.WaitOne();
				Calls += "load;";
			}

			public void OnBindData(EventArgs e) { Calls += "bind;"; }

			public void OnLoadDataCompleted(EventArgs e) { Calls += "completed;"; }

			public void LoadDataAsync() { }

			public void UnloadData() { }
		}

		#endregion

		#region Invoke manager

		[Fact]
		public void InvokeManagerRunsOnItsThreadAndDropsCallsOnceClosed()
		{
			using (Control objParent = new Control())
			{
				objParent.CreateControl();
				var objManager = new InvokeManager { ParentComponent = objParent };

				// On the parent's own thread Invoke runs at once and hands back the result.
				Assert.Equal(42, objManager.Invoke(new Func<int>(() => 42)));

				bool bQueuedRan = false;
				objManager.BeginInvoke(new MethodInvoker(() => bQueuedRan = true));
				objManager.Dispose();
				Application.DoEvents();

				// The call queued before the close, and the ones handed over after it, never run.
				Assert.True(objManager.IsCancelled);
				Assert.False(bQueuedRan);
				IAsyncResult objResult = objManager.BeginInvoke(new MethodInvoker(() => bQueuedRan = true));
				Assert.True(objResult.IsCompleted);
				Assert.Null(objManager.EndInvoke(objResult));
				Assert.False(bQueuedRan);
			}
		}

		[Fact]
		public void InvokeManagerIsCancelledWhenItsParentIsDisposed()
		{
			var objParent = new Control();
			objParent.CreateControl();
			using (var objManager = new InvokeManager { ParentComponent = objParent })
			{
				Assert.False(objManager.IsCancelled);
				objParent.Dispose();
				Assert.True(objManager.IsCancelled);
				Assert.Null(objManager.Invoke(new Func<int>(() => 1)));
			}
		}

		[Fact]
		public void InvokeManagerMarshalsWorkerCallsToItsParentsThread()
		{
			using (Control objParent = new Control())
			using (var objManager = new InvokeManager { ParentComponent = objParent })
			{
				objParent.CreateControl();
				int intUiThread = Thread.CurrentThread.ManagedThreadId;
				int intRanOn = 0;
				bool bInvokeRequired = false;

				var objWorker = new Thread(() =>
				{
					bInvokeRequired = objManager.InvokeRequired;
					objManager.BeginInvoke(new MethodInvoker(() => intRanOn = Thread.CurrentThread.ManagedThreadId));
				});
				objWorker.Start();
				objWorker.Join();

				Stopwatch objWatch = Stopwatch.StartNew();
				while (intRanOn == 0 && objWatch.ElapsedMilliseconds < 20000)
				{
					Application.DoEvents();
					Thread.Sleep(5);
				}

				Assert.True(bInvokeRequired);
				Assert.Equal(intUiThread, intRanOn);
			}
		}

		#endregion

		#region Async load manager

		[Fact]
		public void LoadRunsInTheBackgroundThenBindsOnTheControlsThread()
		{
			// The control comes first: creating it installs the Windows Forms context, which the
			// pumped context then replaces.
			using (var objControl = new LoadableControl())
			WithPumpedContext(objSync =>
			{
				using (var objAsync = new AsyncService())
				using (IAsyncLoadManager objManager = new AsyncLoadManager(objAsync.AsyncInvokePool, objControl))
				{
					objManager.LoadDataAsync(objControl);

					Assert.True(PumpUntil(objSync, () => objControl.Calls.EndsWith("completed;")), objControl.Calls);
					Assert.Equal("before;load;bind;completed;", objControl.Calls);
					Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, objControl.LoadThreadId);
					// The tool strips stay off while loading and come back once the data is bound.
					Assert.False(objControl.ToolStripsEnabledWhileLoading);
					Assert.True(objControl.ToolStripManager.Enabled);
				}
			});
		}

		[Fact]
		public void OutdatedLoadIsNotBound()
		{
			// The control comes first: creating it installs the Windows Forms context, which the
			// pumped context then replaces.
			using (var objControl = new LoadableControl())
			WithPumpedContext(objSync =>
			{
				using (var objAsync = new AsyncService())
				using (IAsyncLoadManager objManager = new AsyncLoadManager(objAsync.AsyncInvokePool, objControl))
				{
					IAsyncLoadContext objOldContext = objManager.CreateContext();
					objControl.LoadGate.Reset();
					objManager.LoadDataAsync(objControl);
					Assert.False(objOldContext.IsValidVersion);

					// A newer version while the load runs makes it outdated: it loads, but never binds.
					objManager.NextVersion();
					objControl.LoadGate.Set();

					Assert.True(PumpUntil(objSync, () => objControl.Calls.Contains("load;") && objManager.IsLoading == false));
					objSync.Drain();
					Assert.Equal("before;load;", objControl.Calls);
				}
			});
		}

		#endregion

		#region Program start and end

		[Fact]
		public void UninitializeRaisesShutdownOnce()
		{
			int intCount = 0;
			WindowsApplicationUtility.Shutdown += e => intCount++;

			WindowsApplicationUtility.Uninitialize();
			WindowsApplicationUtility.Uninitialize();

			Assert.Equal(1, intCount);
		}

		#endregion

		#region Duration

		private sealed class ValidatingDurationControl : DurationControl
		{
			public void Validate()
			{
				OnValidating(new CancelEventArgs());
			}
		}

		[Fact]
		public void DurationShowsItsLargestWholeUnitAndIsRaisedToItsMinimum()
		{
			using (var objControl = new ValidatingDurationControl())
			{
				Assert.Null(objControl.Value);

				objControl.SetDuration(new DateTime(2024, 1, 1, 10, 0, 0), new DateTime(2024, 1, 3, 10, 0, 0));
				Assert.Equal(ETimeUnit.Days, objControl.Value.TimeUnit);
				Assert.Equal(2, objControl.Value.Value);

				objControl.SetDuration(TimeSpan.FromMinutes(90));
				Assert.Equal(ETimeUnit.Minutes, objControl.Value.TimeUnit);
				Assert.Equal(90, objControl.Value.Value);

				objControl.MinimumDuration = TimeSpan.FromMinutes(5);
				objControl.SetDuration(TimeSpan.FromMinutes(2));
				objControl.Validate();
				Assert.Equal(TimeSpan.FromMinutes(5), objControl.Value.TimeSpan);
			}
		}

		#endregion

		#region Calendar items

		[Fact]
		public void ValidTimeIsTheNextHalfHour()
		{
			Assert.Equal(new DateTime(2024, 5, 6, 10, 30, 0), CalendarItemUtility.GetValidTime(new DateTime(2024, 5, 6, 10, 7, 12)));
			Assert.Equal(new DateTime(2024, 5, 6, 10, 30, 0), CalendarItemUtility.GetValidTime(new DateTime(2024, 5, 6, 10, 30, 0)));
			Assert.Equal(new DateTime(2024, 5, 7, 0, 0, 0), CalendarItemUtility.GetValidTime(new DateTime(2024, 5, 6, 23, 59, 0)));
		}

		#endregion
	}

	[CollectionDefinition(nameof(LoadingTests), DisableParallelization = true)]
	public class LoadingTestsCollection
	{
	}
}
