/*
 * Component whose disposal is guarded by two Int32 flags, disposing and disposed, read and set
 * through SafeSignal. Dispose and calls through IDisposable go to DisposeCore, which raises
 * Disposing, runs Dispose(true) and marks the object disposed. The finalizer runs Dispose(false)
 * under the same guard without raising the event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Privivan.Runtime;

namespace Privivan.ComponentModel
{
	public class DisposableComponent : Component, IDisposableComponent
	{
		///////////////////////////////////////////////////
		//
		//-------------------------------------------------

		[NonSerialized]
		private Int32 m_bIsDisposed;

		/// <summary>
		/// Both flags are Int32 values passed by ref to SafeSignal. This one is set only while a
		/// disposal is running.
		/// </summary>
		[NonSerialized]
		private Int32 m_bIsDisposing;




		///////////////////////////////////////////////////
		//
		//-------------------------------------------------

		[field: NonSerialized]
		public event EventHandler Disposing;




		///////////////////////////////////////////////////
		//
		//-------------------------------------------------

		protected DisposableComponent()
		{
		}

		public DisposableComponent(IContainer objContainer) : this()
		{
			// Adding to the container makes the container dispose this component along with
			// itself.
			objContainer.Add(this);
		}

		~DisposableComponent()
		{
			// Runs only if the disposing flag can be claimed, and Dispose(false) then runs without
			// the Disposing event.
			if (SafeSignal.TrySet(ref m_bIsDisposing, true) == true)
			{
				try
				{
					Dispose(false);
				}
				finally
				{
					SafeSignal.Set(ref m_bIsDisposed, true);
					SafeSignal.Set(ref m_bIsDisposing, false);
				}
			}
		}




		///////////////////////////////////////////////////
		//
		//-------------------------------------------------

		[Browsable(false)]
		public Boolean IsDisposed
		{
			get
			{
				return SafeSignal.Get(ref m_bIsDisposed);
			}
		}

		[Browsable(false)]
		public Boolean IsDisposing
		{
			get
			{
				return SafeSignal.Get(ref m_bIsDisposing);
			}
		}




		///////////////////////////////////////////////////
		//
		//-------------------------------------------------

		[Conditional("DEBUG")]
		protected void ValidateNotDisposed()
		{
			if (IsDisposed == true)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
		}




		///////////////////////////////////////////////////
		//
		//-------------------------------------------------

		protected virtual void OnDisposing(EventArgs e)
		{
			if (Disposing != null)
			{
				Disposing(this, e);
			}
		}

		void IDisposable.Dispose()
		{
			Dispose();
		}

		public new void Dispose()
		{
			DisposeCore();
		}

		protected virtual void DisposeCore()
		{
			if (this.IsDisposed == false)
			{
				// Claiming the disposing flag keeps a second caller out while this disposal runs.
				if (SafeSignal.TrySet(ref m_bIsDisposing, true) == true)
				{
					// Raised before Dispose(true), so handlers still see an undisposed object.
					OnDisposing(EventArgs.Empty);

					try
					{
						Dispose(true);
					}
					finally
					{
						// Disposed is set before disposing is cleared. Suppressing finalization
						// keeps the finalizer from running Dispose(false) afterwards.
						SafeSignal.Set(ref m_bIsDisposed, true);
						GC.SuppressFinalize(this);
						SafeSignal.Set(ref m_bIsDisposing, false);
					}
				}
			}
		}

		protected override void Dispose(Boolean bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing == true)
				{
					// Drops all Disposing handlers, which DisposeCore has already raised, before
					// Component's own disposal.
					Disposing = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
