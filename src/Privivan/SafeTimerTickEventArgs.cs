/*
 * Carries the timer's State value as it was read when the tick fired.
 */
using System;

namespace Privivan
{
	public class SafeTimerTickEventArgs : EventArgs
	{
		public SafeTimerTickEventArgs(object objState)
		{
            State = objState;
		}
		
		public object State { get; private set; }
	}
}
