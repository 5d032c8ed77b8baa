using System;

namespace Privivan.Runtime
{
    /// <summary>
    /// Starts methods asynchronously and tracks them until they are completed or aborted; an
    /// invoke manager created from it collects the invokes it starts so they can be ended together.
    /// </summary>
    public interface IAsyncInvokeProvider : IAsyncInvokeDispatcher, IDisposable
    {
        /// <summary>
        /// Gets a value telling whether an invoke is still queued, running or calling back.
        /// </summary>
        Boolean IsLoading { get; }

        /// <summary>
        /// Gets a value telling whether every invoke has finished; the opposite of IsLoading.
        /// </summary>
        Boolean IsCompleted { get; }

        IAsyncInvokeManager CreateInvokeManager();

        /// <summary>
        /// Gets the synchronization context that the invokes call back on, created for the calling
        /// thread when it has none.
        /// </summary>
        System.Threading.SynchronizationContext GetCreateSynchronizationContext();

        AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod);

        AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback);

        AsyncInvokeVoid BeginInvoke(AsyncInvokeVoid.InvokeVoidCallback objMethod, AsyncInvoke.AsyncInvokeCallback objCompletedCallback, Object objAsyncState);
    }
}
