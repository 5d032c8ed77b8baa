/*
 * Event data that carries an invoke and the dispatcher state it reached; the constructor rejects a
 * null invoke and the None state.
 */
using System;

namespace Privivan.Runtime
{
	public class AsyncInvokeCompletedEventArgs : EventArgs
	{
		private AsyncInvoke m_objInvoke;
		private AsyncInvokeDispatcherState m_intState;

		public AsyncInvokeCompletedEventArgs(AsyncInvoke objInvoke, AsyncInvokeDispatcherState intState)
		{
			if (objInvoke == null)
				throw new ArgumentNullException("objInvoke");
			// AsyncInvokeProvider raises this only with Completed or Aborted, but any state other
			// than None is accepted.
			if (intState == AsyncInvokeDispatcherState.None)
				throw new ArgumentOutOfRangeException("intState");

			m_objInvoke = objInvoke;
			m_intState = intState;
		}
		
		public AsyncInvoke Invoke
		{
			get { return m_objInvoke; }
		}

		public AsyncInvokeDispatcherState State
		{
			get { return m_intState; }
		}
	}
}
