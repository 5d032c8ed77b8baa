/*
 * Lazily builds one shared AsyncInvokeManager over an AsyncInvokePool under a static lock, and
 * registers a shutdown delegate each time a manager is created that aborts it, waits for methods
 * and callbacks, then disposes the manager before the pool.
 */
using System.Windows.Forms;

namespace Privivan.Runtime {
	/// <summary>
	/// Factory for threads with priority.
	/// </summary>
	public static class AsyncInvokeFactory {

		private static readonly object s_objLock = new object();

		private static AsyncInvokePool s_objPool = null;
		private static AsyncInvokeManager s_objManager = null;

		public static AsyncInvokeManager Current {
			get {
				lock (s_objLock) {

					if (s_objManager == null) {
						if (s_objPool == null)
							s_objPool = new AsyncInvokePool();

						s_objManager = new AsyncInvokeManager(s_objPool);

						ApplicationUtility.RegisterShutdown(
							delegate () {
								lock (s_objLock) {
									if (s_objManager != null) {
										AsyncAbortableObjectUtility.Abort(s_objManager);

										// Waits with the infinite default timeout, so shutdown
										// blocks until each invocation completes or aborts.
										s_objManager.WaitAllCompletedOrAborted(EAsyncInvokeWaitMode.MethodAndCallback);
										s_objManager.Dispose();

										// Clearing both fields lets a later Current call build a
										// fresh pair.
										s_objManager = null;
									}

									if (s_objPool != null) {
										s_objPool.Dispose();

										s_objPool = null;
									}
								}
							}
						);
					}

					return s_objManager;
				}
			}
		}

	}
}
