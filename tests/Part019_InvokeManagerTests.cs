using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Privivan.Calendar;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The invoke manager and the calendar time grid of parts 019/020; the load manager and UI
	/// service tests wait in Part019_LoadingTests.cs.pending.
	/// </summary>
	public class Part019_InvokeManagerTests
	{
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
				while (intRanOn == 0 && objWatch.ElapsedMilliseconds < 5000)
				{
					Application.DoEvents();
					Thread.Sleep(5);
				}

				Assert.True(bInvokeRequired);
				Assert.Equal(intUiThread, intRanOn);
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
}
