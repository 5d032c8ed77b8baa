using System;

namespace Privivan.Runtime
{
	/// <summary>
	/// A disposable object whose running asynchronous work can be aborted. Abort raises the
	/// aborted flag and lets the subclass stop its work in <see cref="OnAbortCore"/>; with
	/// <see cref="AutoResetAborted"/> the flag is cleared again afterwards, so the object takes
	/// new work.
	/// </summary>
	public abstract class AsyncAbortableObject : DisposableObject
	{
		/// <summary>
		/// Held as an int for <see cref="SafeSignal"/>.
		/// </summary>
		private int m_bIsAborted;

		protected AsyncAbortableObject()
		{
		}

		/// <summary>
		/// Gets whether the object has work that <see cref="AsyncAbortableObjectUtility.Abort"/>
		/// should abort.
		/// </summary>
		public virtual Boolean SupportsAbort
		{
			get { return false; }
		}

		/// <summary>
		/// Gets whether the aborted flag is cleared again once <see cref="Abort"/> has ended.
		/// </summary>
		protected virtual Boolean AutoResetAborted
		{
			get { return false; }
		}

		/// <summary>
		/// Gets whether the object was aborted (and the flag was not cleared).
		/// </summary>
		public Boolean IsAborted
		{
			get { return SafeSignal.Get(ref m_bIsAborted); }
		}

		/// <summary>
		/// Aborts the work of the object.
		/// </summary>
		public void Abort()
		{
			SafeSignal.Set(ref m_bIsAborted, true);
			try
			{
				this.OnAbortCore(new AsyncAbortableObjectAbortEventArgs());
			}
			finally
			{
				if (this.AutoResetAborted)
					SafeSignal.Set(ref m_bIsAborted, false);
			}
		}

		/// <summary>
		/// Stops the work of the object.
		/// </summary>
		protected abstract void OnAbortCore(AsyncAbortableObjectAbortEventArgs e);
	}
}
