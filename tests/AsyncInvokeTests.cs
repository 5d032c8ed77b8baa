/*
 * Exercises an asynchronous-invoke pool from several sides: the result, failure and abort of a
 * single call as EndInvoke reports them, a manager that groups calls, and tasks whose completion
 * waits for the inner calls they start. Every test body runs through OnOwnThread, which gives it a
 * fresh thread with a plain SynchronizationContext and rethrows any failure on the test thread
 * with its original stack. The last test uses a provider subclass that holds its queue, so an
 * abort can land before anything is dispatched.
 */
using System;
using System.Threading;
using Privivan.Runtime;
using Xunit;

namespace ImagePrint.Tests
{
    public class AsyncInvokeTests
    {
        /// <summary>
        /// Runs a test on a thread of its own under a plain context, as the program's message loop
        /// gives one: a thread that saw EndInvoke throw, or ran a failed method, stays marked as
        /// in a thread exception (which stops undo recording there), and xunit's own context would
        /// wait for the inner calls that a task leaves without EndInvoke.
        /// </summary>
        private static void OnOwnThread(Action objTest)
        {
            // Only the inner thread writes this; it is read after Join, which orders the read
            // after the write, so no lock is needed.
            Exception objFailure = null;
            var objThread = new Thread(() =>
                {
                    // A new thread starts with no context at all. The plain one gives captured
                    // callbacks somewhere to post: it queues them to the thread pool instead of
                    // xunit's context.
                    SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                    // Every exception is caught here, assertion failures included. Left unhandled
                    // on this thread, it would end the process instead of failing the test.
                    try { objTest(); }
                    catch (Exception exc) { objFailure = exc; }
                });
            objThread.Start();
            // Join blocks until the body, and so every assertion in it, has finished.
            objThread.Join();

            // ExceptionDispatchInfo keeps the inner thread's stack trace, so xunit reports the
            // failing line inside the body.
            if (objFailure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(objFailure).Throw();
        }

        [Fact]
        public void EndInvokeReturnsTheResultAfterTheCallback()
        {
            OnOwnThread(() =>
            {
                using (var objPool = new AsyncInvokePool())
                {
                    bool bCallback = false;
                    // The method returns 42 and the second delegate is the callback, which only
                    // records that it ran.
                    var objInvoke = objPool.BeginInvoke<int>(() => 42, () => bCallback = true);

                    // EndInvoke hands back the method's value, and the next assert checks that the
                    // callback had already run by the time it returned.
                    Assert.Equal(42, objInvoke.EndInvoke());
                    Assert.True(bCallback);
                    // The test expects a second EndInvoke on the same call to throw
                    // ApplicationException, so a result can be taken only once.
                    Assert.Throws<ApplicationException>(() => objInvoke.EndInvoke());
                }
            });
        }

        [Fact]
        public void FailedMethodThrowsFromEndInvoke()
        {
            OnOwnThread(() =>
            {
                using (var objPool = new AsyncInvokePool())
                {
                    // The method throws before it returns. The test checks that the failure
                    // reaches the caller through EndInvoke rather than staying on the worker.
                    var objInvoke = objPool.BeginInvoke<int>(() => { throw new InvalidOperationException("boom"); }, null, null, EAsyncInvokeMode.NewThreadMTA);

                    // The failure comes back wrapped as ApplicationException and keeps the inner
                    // text in its message, hence Contains rather than a check of the inner type.
                    var objException = Assert.Throws<ApplicationException>(() => objInvoke.EndInvoke());
                    Assert.Contains("boom", objException.Message);
                }
            });
        }

        [Fact]
        public void AbortedCallEndsAbortedAndItsMethodSeesIt()
        {
            OnOwnThread(() =>
            {
                using (var objPool = new AsyncInvokePool())
                using (var objGate = new ManualResetEvent(false))
                {
                    // The method blocks on the gate, so the Abort below reaches it while it is
                    // still running, not after it has returned.
                    var objInvoke = objPool.BeginInvoke(() =>
                        {
                            objGate.WaitOne();
                            AsyncInvokeContext.Current.ValidateNotAborted();
                        }, EAsyncInvokeMode.NewThreadMTA);

                    // Abort must come before Set. The method only wakes after the call is marked
                    // aborted, so ValidateNotAborted inside it sees the abort.
                    objInvoke.Abort();
                    objGate.Set();

                    // Waiting for both the method and its callback makes IsAborted final before it
                    // is checked.
                    objInvoke.WaitCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
                    Assert.True(objInvoke.IsAborted);
                    // An aborted call's EndInvoke throws AsyncInvokeAbortedException, not the
                    // ApplicationException of a failed one.
                    Assert.Throws<AsyncInvokeAbortedException>(() => objInvoke.EndInvoke());
                }
            });
        }

        [Fact]
        public void ManagerCollectsItsCallsUntilEndInvoke()
        {
            OnOwnThread(() =>
            {
                using (var objPool = new AsyncInvokePool())
                using (IAsyncInvokeManager objManager = objPool.CreateInvokeManager())
                {
                    int intCount = 0;
                    // The five calls may run on different threads at once; Interlocked.Increment
                    // keeps every count, where a plain ++ could lose some.
                    for (int intIndex = 0; intIndex < 5; intIndex++)
                        objManager.BeginInvoke(() => Interlocked.Increment(ref intCount));

                    // The wait comes before EndInvoke, so all five increments are done before the
                    // count is read.
                    objManager.WaitAllCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
                    objManager.EndInvoke();

                    Assert.Equal(5, intCount);
                    // The test expects the pool to report no loading once the manager's calls have
                    // been ended.
                    Assert.False(objPool.IsLoading);
                }
            });
        }

        [Fact]
        public void TaskCompletesAfterAllItsInnerCalls()
        {
            OnOwnThread(() =>
            {
                using (var objPool = new AsyncInvokePool())
                using (var objDone = new ManualResetEvent(false))
                {
                    int intInner = 0, intSeen = -1;
                    // The first delegate receives an invoker and starts three inner calls; the
                    // second delegate runs when the task completes.
                    objPool.BeginTask(objInvokes =>
                        {
                            // Each inner call sleeps ten milliseconds before it counts. A
                            // completion that did not wait for them would therefore see fewer than
                            // three.
                            for (int intIndex = 0; intIndex < 3; intIndex++)
                                objInvokes.BeginInvoke(() => { Thread.Sleep(10); Interlocked.Increment(ref intInner); });
                        },
                        () =>
                        {
                            // The count is copied inside the completion, so the assert checks what
                            // the completion saw rather than the value at the end.
                            intSeen = intInner;
                            objDone.Set();
                        });

                    // Five seconds bound the wait, so a completion that never comes fails the test
                    // instead of hanging it.
                    Assert.True(objDone.WaitOne(5000));
                    Assert.Equal(3, intSeen);
                }
            });
        }

        /// <summary>
        /// Queues its calls until released, so a test can abort one before it is dispatched.
        /// </summary>
        private class HeldProvider : AsyncTaskProvider
        {
            /// <summary>
            /// Public and writable so the test can release the queue after it has aborted the
            /// provider.
            /// </summary>
            public bool m_bHold = true;

            protected override void DispatchQueueCore()
            {
                // While held, the queue keeps its calls; once released, each call is dispatched.
                // Iterating a copy lets Dispatch change the queue without breaking the loop.
                if (m_bHold == false)
                    foreach (AsyncInvoke objInvoke in this.Queue.ToArray())
                        objInvoke.Dispatch();
            }
        }

        [Fact]
        public void TaskCompletesWhenItsOuterCallIsAbortedBeforeItRuns()
        {
            OnOwnThread(() =>
            {
                using (var objProvider = new HeldProvider())
                using (var objDone = new ManualResetEvent(false))
                {
                    bool bRan = false;
                    // The task body would set bRan; the completion sets the event.
                    objProvider.BeginTask(objInvokes => bRan = true, () => objDone.Set());

                    // The abort comes while the outer call still sits in the held queue.
                    objProvider.Abort();
                    // The queue is released only after the abort and is then dispatched by hand
                    // through the dispatcher interface.
                    objProvider.m_bHold = false;
                    ((IAsyncInvokeDispatcher)objProvider).DispatchQueue();

                    // The completion still fires although the body never ran: an outer call
                    // aborted before dispatch ends its task instead of leaving it waiting.
                    Assert.True(objDone.WaitOne(5000));
                    Assert.False(bRan);
                }
            });
        }
    }
}
