/*
 * Base for objects disposed at most once, whether through Dispose or the finalizer. Two int flags,
 * read and written through SafeSignal, mark disposing and disposed. Only a caller for which TrySet
 * on the disposing flag returns true goes on; Disposing is raised before the virtual Dispose(bool)
 * runs. The flags are set in finally blocks, so an override that throws still leaves the object
 * marked disposed. Subclasses override Dispose(bool) and call the base version last.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Privivan.Runtime;

namespace Privivan
{
	public abstract class DisposableObject : IDisposableObject
	{
		[field: NonSerialized]
		public event EventHandler Disposing;
		
		[NonSerialized]
		private volatile int m_bIsDisposed;

		[NonSerialized]
		private volatile int m_bIsDisposing;
		
		protected DisposableObject()
		{
		}

		protected DisposableObject(SerializationInfo objInfo, StreamingContext objStreamingContext) :
			this()
		{
		}

		~DisposableObject()
		{
			// The finalizer passes false, so overrides must limit themselves to their own
			// unmanaged state there; managed cleanup such as clearing Disposing runs only for
			// true.
			if (SafeSignal.TrySet(ref m_bIsDisposing, true))
			{
				// NOTE: this is necessary to ensure the consumers can call
				// default Dispose() to free resources and release them from
				// running event listeners...
				//
				try
				{
					// NOTE: this is ESSENTIAL to avoid double calling Dispose()
					// on finalization!
					//
					this.Dispose(false);
				}
				finally
				{
					SafeSignal.Set(ref m_bIsDisposed, true);
					SafeSignal.Set(ref m_bIsDisposing, false);
				}
			}
		}

		#region IDisposableObject Members

		[Browsable(false)]
		[SoapIgnore]
		[XmlIgnore]
		[IgnoreDataMember]
		public bool IsDisposed
		{
			get
			{
				return SafeSignal.Get(ref m_bIsDisposed);
			}
		}

		[Browsable(false)]
		[SoapIgnore]
		[XmlIgnore]
		[IgnoreDataMember]
		public bool IsDisposing
		{
			get
			{
				return SafeSignal.Get(ref m_bIsDisposing);
			}
		}
	
		[Conditional("DEBUG")]
		public void ValidateNotDisposed()
		{
			if (this.IsDisposed)
			{
				//// NOTE: check if the AppDomain is in exception mode 
				//// and still let the call to pass, for log/track reasons...
				if (!AsyncInvoke.InThreadException)
				{
					throw new ObjectDisposedException(
						this.GetType().Name, 
						"The object is disposed!");
				}
			}
		}

		[Conditional("DEBUG")]
		protected void ValidateNotDisposing()
		{
			if (this.IsDisposing)
			{
				//// NOTE: check if the AppDomain is in exception mode 
				//// and still let the call to pass, for log/track reasons...
				if (!AsyncInvoke.InThreadException)
				{
					throw new ObjectDisposedException(
						this.GetType().Name,
						"The object is ABOUT to be disposed!");
				}
			}
		}
		
		public void Dispose()
		{
			this.DisposeCore();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual void DisposeCore()
		{
			// A Dispose call after completion sees the disposed flag and does nothing. Disposing
			// is raised before Dispose(true), so handlers still see a live object.
			if (!SafeSignal.Get(ref m_bIsDisposed) &&
				SafeSignal.TrySet(ref m_bIsDisposing, true))
			{
				this.OnDisposing(EventArgs.Empty);

				try
				{
					this.Dispose(true);
				}
				finally
				{
					SafeSignal.Set(ref m_bIsDisposed, true);
					// After a full dispose the finalizer is suppressed, so Dispose(false) cannot
					// run later on an already released object.
					GC.SuppressFinalize(this);
					SafeSignal.Set(ref m_bIsDisposing, false);
				}
			}
		}

		protected virtual void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Clearing the event drops the references this object holds to its listeners.
					this.Disposing = null;
				}
			}
		}

		protected virtual void OnDisposing(EventArgs e)
		{
			if (this.Disposing != null)
			{
				this.Disposing(this, e);
			}
		}

		#endregion
	}
}
