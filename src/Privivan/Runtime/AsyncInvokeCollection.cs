/*
 * Holds a list of AsyncInvoke items and runs batch operations over them: pumping events, waiting,
 * aborting and collecting results. It also reports itself as an IAsyncResult. Each batch operation
 * first copies the items into an array under the SyncRoot lock through GetLockedItems, then works
 * on that copy outside the lock. As a result, items added or removed during a loop are not seen by
 * it, and callbacks run without the lock held. Progress callbacks get one event per item, with its
 * zero-based index, before that item is handled, and then a final event where value equals
 * maximum. IsCompleted is true only for an empty list, so an item counts as done only once its
 * owner removes it.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;

namespace Privivan.Runtime
{
    [DesignerCategory("Code")]
    public sealed class AsyncInvokeCollection : List<AsyncInvoke>, IAsyncResult
    {
        /// <summary>
        /// Receives progress from DoEvents and from the three-argument WaitAllCompletedOrAborted.
        /// </summary>
        public delegate void AsyncInvokeProgressCallback(AsyncInvokeProgressEventArgs e);

        /// <summary>
        /// Lock object handed out by SyncRoot; GetLockedItems copies the list under it.
        /// </summary>
        [NonSerialized]
        private readonly Object m_objLock = new Object();

        public AsyncInvokeCollection()
		{
        }

        public AsyncInvokeCollection(Int32 intCapacity) : base(intCapacity)
        {
        }

        /// <summary>
        /// Returns the private lock object, not the list, so code that changes the list in step
        /// with the snapshots must lock on this.
        /// </summary>
        public Object SyncRoot
        {
            get { return m_objLock; }
        }

        public void DoEvents()
        {
            this.DoEvents(null, null);
        }

        /// <summary>
        /// Copies the current items into a new array under SyncRoot, so the list may change during
        /// a batch loop without disturbing it.
        /// </summary>
        private AsyncInvoke[] GetLockedItems()
		{
            lock (this.SyncRoot)
			{
                return this.ToArray();
			}
		}

        /// <summary>
        /// Calls DoEvents on each snapshotted item in order. With a callback, it reports (i, n)
        /// before item i and (n, n) at the end; three items give (0,3), (1,3), (2,3), (3,3). An
        /// empty list still raises one (0,0) event.
        /// </summary>
        public void DoEvents(AsyncInvokeProgressCallback objCallback, Object objState)
        {
            AsyncInvoke[] aInvokes = this.GetLockedItems();

            for (Int32 intInvokeId = 0; intInvokeId < aInvokes.Length; intInvokeId ++)
            {
                if (objCallback != null)
                    objCallback(new AsyncInvokeProgressEventArgs(intInvokeId, aInvokes.Length, objState));

                aInvokes[intInvokeId].DoEvents();
            }

            if (objCallback != null)
                objCallback(new AsyncInvokeProgressEventArgs(aInvokes.Length, aInvokes.Length, objState));
        }

        public void EndInvoke()
        {
            this.EndInvoke<Object>();
        }

        /// <summary>
        /// Ends every snapshotted invoke through AsyncInvoke.EndInvoke and returns the results as
        /// an R array.
        /// </summary>
        public R[] EndInvoke<R>()
        {
            return this.EndInvokeInternal<R>(false);
        }

        public R[] EndInvokeAndDispose<R>()
        {
            return this.EndInvokeInternal<R>(true);
        }

        /// <summary>
        /// Shared by the EndInvoke variants; the snapshot and bDisposeResult go straight to
        /// AsyncInvoke.EndInvoke.
        /// </summary>
        public R[] EndInvokeInternal<R>(Boolean bDisposeResult)
        {
            return AsyncInvoke.EndInvoke<AsyncInvoke, R>(this.GetLockedItems(), bDisposeResult);
        }

        /// <summary>
        /// Aborts each item in the snapshot but leaves it in the list.
        /// </summary>
        public void Abort()
        {
            AsyncInvoke[] aInvokes = this.GetLockedItems();

            for (Int32 intInvokeId = 0; intInvokeId < aInvokes.Length; intInvokeId ++)
                aInvokes[intInvokeId].Abort();
        }

        /// <summary>
        /// Aborting first means every wait that follows ends once its item stops, in the mode
        /// intWait selects.
        /// </summary>
        public void AbortAndWait(EAsyncInvokeWaitMode intWait)
        {
            this.Abort();
            this.WaitAllCompletedOrAborted(intWait);
        }

        public AsyncInvokeCollection Attach
        {
            get { return this; }
            set {}
        }

        public void WaitAllCompletedOrAborted(EAsyncInvokeWaitMode intWait)
        {
            this.WaitAllCompletedOrAborted(intWait, null, null);
        }

        /// <summary>
        /// Waits on each snapshotted item in turn and skips those already IsCompleted. Progress
        /// follows the same (i, n) then (n, n) pattern as DoEvents. Items are waited on one after
        /// another, so the total time is the sum of the single waits.
        /// </summary>
        public void WaitAllCompletedOrAborted(EAsyncInvokeWaitMode intWait, AsyncInvokeCollection.AsyncInvokeProgressCallback objCallback, Object objState)
        {
            AsyncInvoke[] aInvokes;

            aInvokes = this.GetLockedItems();

            for (Int32 intInvokeId = 0; intInvokeId < aInvokes.Length; intInvokeId ++)
            {
                if (objCallback != null)
                    objCallback(new AsyncInvokeProgressEventArgs(intInvokeId, aInvokes.Length, objState));

                AsyncInvoke objAsyncInvoke = aInvokes[intInvokeId];

                if (objAsyncInvoke.IsCompleted == false)
                    objAsyncInvoke.WaitCompletedOrAborted(intWait);
            }

            if (objCallback != null)
                objCallback(new AsyncInvokeProgressEventArgs(aInvokes.Length, aInvokes.Length, objState));
        }

        #region IAsyncResult
        Object IAsyncResult.AsyncState
        {
            get { return null; }
        }

        /// <summary>
        /// Throws, so this collection cannot be waited on through a handle;
        /// WaitAllCompletedOrAborted is the way to wait.
        /// </summary>
        WaitHandle IAsyncResult.AsyncWaitHandle
        {
            get { throw new NotSupportedException(); }
        }
        
        Boolean IAsyncResult.CompletedSynchronously
        {
            get { return false; }
        }
        
        /// <summary>
        /// True only when the list is empty; finished items still in the list keep this false.
        /// </summary>
        public Boolean IsCompleted
        {
            get { return (this.GetLockedItems().Length == 0); }
        }
        #endregion
    }
}
