/*
 * Reference-counted pinning that defers disposal. Each Pin increments a counter and returns a
 * handle whose disposal decrements it. Dispose while pinned only records the request; when the
 * last handle is released, OnReleasePin runs and then the recorded Dispose is carried out.
 * OnAddPin runs on the change from 0 to 1 pins, OnReleasePin on the change from 1 to 0.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;

using Privivan.Runtime;

namespace Privivan
{
	public abstract class PinneableObject : DisposableObject, IPinneableObject
	{
		private volatile int m_bIsDisposeCalled;
		private volatile int m_intRefCount;

		protected PinneableObject()
		{
		}

		protected PinneableObject(SerializationInfo objInfo, StreamingContext objStreamingContext) :
			this()
		{
		}
		
		~PinneableObject()
		{
		}

		protected sealed override void DisposeCore()
		{
			// The request is recorded even when disposal is deferred. Example: Pin, then Dispose
			// (deferred, count 1), then the handle is disposed; the count drops to 0,
			// DisposeCalled is true, and Dispose now reaches base.DisposeCore.
			SafeSignal.Set(ref m_bIsDisposeCalled, true);

			if (this.IsDisposed ||
				!this.IsPinned)
			{
				base.DisposeCore(); 
			}
		}
		
		public IDisposable Pin()
		{
			int intRefCount = SafeCounter.Increment(ref m_intRefCount);

			if (intRefCount == 1)
			{
				this.OnAddPin();
			}

			return new Handle(this, intRefCount);
		}

		protected virtual void OnAddPin()
		{
		}

		protected virtual void OnReleasePin()
		{
		}

		public static IDisposable Pin(IPinneableObject objPinnable)
		{
			return objPinnable.Pin();
		}

		private long ReleasePinInternal()
		{
			int intRefCount = SafeCounter.Decrement(ref m_intRefCount);

			if (intRefCount == 0)
			{
				this.OnReleasePin();

				if (this.DisposeCalled)
				{
					this.Dispose();
				}
			}

			return intRefCount;
		}

		public void WaitPinReleased()
		{
			this.WaitPinReleased(1);
		}

		public void WaitPinReleased(int intInterations)
		{
			// Busy-waits on the calling thread with no timeout, so it returns only after every
			// handle has been disposed.
			while (this.IsPinned)
			{
				Thread.SpinWait(intInterations);
			}
		}

		[Browsable(false)]
		public bool IsPinned
		{
			get
			{
				return SafeCounter.Get(ref m_intRefCount) > 0;
			}
		}

		[Browsable(false)]
		protected bool DisposeCalled
		{
			get
			{
				return SafeSignal.Get(ref m_bIsDisposeCalled);
			}
		}

		private class Handle : DisposableObject
		{
			private PinneableObject m_objTarget;
			private readonly int m_intRefCount;

			public Handle(PinneableObject objTarget, int intRefCount)
			{
				m_objTarget = objTarget;
				m_intRefCount = intRefCount;
			}

			protected override void Dispose(bool bIsDisposing)
			{
				if (!this.IsDisposed)
				{
					if (bIsDisposing)
					{
						if (m_objTarget != null)
						{
							m_objTarget.ReleasePinInternal();
							// The target is nulled so this handle releases its pin only once.
							m_objTarget = null;
						}
					}
				}

				base.Dispose(bIsDisposing);
			}
		}
	}
}
