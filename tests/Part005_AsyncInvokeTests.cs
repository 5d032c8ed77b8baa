using System;
using System.Threading;
using Privivan.Runtime;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// Pending until Runtime/AsyncInvokeManager.cs compiles (IAsyncInvokeProvider needs
    /// GetCreateSynchronizationContext); then rename to .cs.
    /// </summary>
    public class Part005_AsyncInvokeTests
    {
        [Fact]
        public void EndInvokeReturnsTheResultAfterTheCallback()
        {
            using (var objPool = new AsyncInvokePool())
            {
                bool bCallback = false;
                var objInvoke = objPool.BeginInvoke<int>(() => 42, () => bCallback = true);

                Assert.Equal(42, objInvoke.EndInvoke());
                Assert.True(bCallback);
                Assert.Throws<ApplicationException>(() => objInvoke.EndInvoke());
            }
        }

        [Fact]
        public void FailedMethodThrowsFromEndInvoke()
        {
            using (var objPool = new AsyncInvokePool())
            {
                var objInvoke = objPool.BeginInvoke<int>(() => { throw new InvalidOperationException("boom"); });

                var objException = Assert.Throws<ApplicationException>(() => objInvoke.EndInvoke());
                Assert.Contains("boom", objException.Message);
            }
        }

        [Fact]
        public void AbortedCallEndsAbortedAndItsMethodSeesIt()
        {
            using (var objPool = new AsyncInvokePool())
            using (var objGate = new ManualResetEvent(false))
            {
                var objInvoke = objPool.BeginInvoke(() =>
                    {
                        objGate.WaitOne();
                        AsyncInvokeContext.Current.ValidateNotAborted();
                    }, EAsyncInvokeMode.NewThreadMTA);

                objInvoke.Abort();
                objGate.Set();

                objInvoke.WaitCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
                Assert.True(objInvoke.IsAborted);
                Assert.Throws<AsyncInvokeAbortedException>(() => objInvoke.EndInvoke());
            }
        }

        [Fact]
        public void ManagerCollectsItsCallsUntilEndInvoke()
        {
            using (var objPool = new AsyncInvokePool())
            using (IAsyncInvokeManager objManager = objPool.CreateInvokeManager())
            {
                int intCount = 0;
                for (int intIndex = 0; intIndex < 5; intIndex++)
                    objManager.BeginInvoke(() => Interlocked.Increment(ref intCount));

                objManager.WaitAllCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
                objManager.EndInvoke();

                Assert.Equal(5, intCount);
                Assert.False(objPool.IsLoading);
            }
        }

        [Fact]
        public void TaskCompletesAfterAllItsInnerCalls()
        {
            using (var objPool = new AsyncInvokePool())
            using (var objDone = new ManualResetEvent(false))
            {
                int intInner = 0, intSeen = -1;
                objPool.BeginTask(objInvokes =>
                    {
                        for (int intIndex = 0; intIndex < 3; intIndex++)
                            objInvokes.BeginInvoke(() => { Thread.Sleep(10); Interlocked.Increment(ref intInner); });
                    },
                    () =>
                    {
                        intSeen = intInner;
                        objDone.Set();
                    });

                Assert.True(objDone.WaitOne(5000));
                Assert.Equal(3, intSeen);
            }
        }
    }
}
