/*
 * Immutable progress data: a current Value, a Maximum and the caller's state.
 */
using System;

namespace Privivan.Runtime
{
	public class AsyncInvokeProgressEventArgs : EventArgs
	{
		public AsyncInvokeProgressEventArgs(Int32 intValue, Int32 intMaximum)
			: this (intValue, intMaximum, null)
		{}

		public AsyncInvokeProgressEventArgs(Int32 intValue, Int32 intMaximum, Object objState)
		{
			// Requires 0 <= value <= maximum. For example, (3, 3) is accepted as the final step,
			// (4, 3) throws for intMaximum and (-1, 3) throws for intValue.
			if (intValue < 0)
				throw new ArgumentOutOfRangeException("intValue");
			if (intMaximum < intValue)
				throw new ArgumentOutOfRangeException("intMaximum");

			this.Value = intValue;
			this.Maximum = intMaximum;
			this.State = objState;
		}

		public Int32 Value
		{
			get; private set;
		}

		public Int32 Maximum
        {
            get; private set;
        }

		public Object State
        {
            get; private set;
        }
	}
}
