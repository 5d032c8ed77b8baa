/*
 * Draws a blinking caret by inverting a rectangle on a device context borrowed from the text host,
 * so drawing the same rectangle twice puts back the pixels underneath. A repeating timer, run
 * through the synchronization object, flips an on/off flag and repaints on each tick. Every change
 * of position or size first erases the caret if it is currently drawn. Show and hide requests nest
 * through one counter, while a separate suspend counter stops the blinking without changing
 * visibility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Runtime;
using Privivan.Windows.Win32;

namespace Privivan.Drawing.RichText
{
	public class TextCaret : DisposableObject
	{
		public TextCaret( ITextHost objTextHost, ISynchronizeInvoke objSynchronizationObject )
			: base()
		{
			this.m_objTextHost = objTextHost;
			this.m_objSynchronizationObject = objSynchronizationObject;
		}

		public ISynchronizeInvoke SynchronizationObject
		{
			get
			{
				return this.m_objSynchronizationObject;
			}
		}

		public void Create( int intWidth, int intHeight )
		{
			Size szSize = new Size( intWidth, intHeight );

			this.Create( in szSize );
		}

		/// <summary>
		/// Erases at the old size before storing the new one, so no inverted rectangle of the old
		/// size stays on screen. By default the show/hide count is reset to zero, so a newly
		/// created caret starts shown and blinking.
		/// </summary>
		public void Create( in Size szSize )
		{
			this.ErasePaintInternal();

			this.m_szSize = szSize;

			if ( this.ShouldClearVisibleCounterOnCreate )
			{
				SafeCounter.Set( ref this.m_intVisibleCounter, 0 );
			}

			if ( SafeCounter.IsZero( ref this.m_intVisibleCounter ) )
			{
				this.ShowInternal();
			}
		}

		/// <summary>
		/// An override returning false keeps earlier hide requests across Create; a count left at
		/// -1 then keeps the caret hidden.
		/// </summary>
		protected virtual bool ShouldClearVisibleCounterOnCreate
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Inverting the same rectangle a second time restores it, so clearing the flag and
		/// painting once removes a drawn caret. When the flag is already off nothing is drawn and
		/// nothing happens.
		/// </summary>
		private void ErasePaintInternal()
		{
			if ( this.m_bIsToggleOn )
			{
				this.m_bIsToggleOn = false;

				this.OnPaint();
			}
		}

		public ITextHost Host
		{
			get
			{
				return this.m_objTextHost;
			}
		}

		public Point Location
		{
			get
			{
				return this.m_pntLocation;
			}
			set
			{
				// Erase at the old location before moving, or the inverted rectangle would be left
				// behind there.
				this.ErasePaintInternal();

				this.m_pntLocation = value;
			}
		}

		public void SuspendUpdate()
		{
			// Erases first so no caret is left on screen while ticks are ignored. Each call must
			// be paired with ResumeUpdate, which does not redraw; the caret comes back on the next
			// tick.
			this.ErasePaintInternal();

			SafeCounter.Increment( ref this.m_intSuspendUpdateCounter );
		}

		public void ResumeUpdate()
		{
			SafeCounter.Decrement( ref this.m_intSuspendUpdateCounter );
		}

		public bool IsUpdateSuspended
		{
			get
			{
				return SafeCounter.Get( ref this.m_intSuspendUpdateCounter ) > 0;
			}
		}

		private void StartBlinkingInternal()
		{
			if ( this.m_objTimer == null )
			{
				// The timer is created once and reused; its interval comes from the system caret
				// blink time.
				this.m_objTimer = new SafeTimer()
				{
					AutoReset = true,
					IntervalInMilliseconds = NativeMethods.GetCaretBlinkTimeInMilliseconds( true ),
					SynchronizingObject = this.SynchronizationObject,
				};

				this.m_objTimer.Tick += this.Timer_Tick;
			}

			this.m_objTimer.Start();
		}

		private void StopBlinkingInternal()
		{
			if ( this.m_objTimer != null )
			{
				this.m_objTimer.Stop();
			}
		}

		private bool IsBlinkningInternal
		{
			get
			{
				return this.m_objTimer != null && this.m_objTimer.IsRunning;
			}
		}

		private void Timer_Tick( object sender, SafeTimerTickEventArgs e )
		{
			// Ticks while suspended or hidden leave the flag unchanged, so the caret stays erased.
			if ( !this.IsUpdateSuspended && this.Visible )
			{
				this.m_bIsToggleOn = !this.m_bIsToggleOn;

				this.OnPaint();
			}
		}

		public bool Visible
		{
			get
			{
				// Reads true only when the count is not negative and the timer is running.
				return SafeCounter.Get( ref this.m_intVisibleCounter ) >= 0 && this.IsBlinkningInternal;
			}
			set
			{
				if ( value )
				{
					// Zero means shown. Visible = false from 0 gives -1 and hides; a second false
					// gives -2, and two trues are then needed to reach 0 and show again.
					if ( SafeCounter.Increment( ref this.m_intVisibleCounter ) == 0 )
					{
						this.ShowInternal();
					}
				}
				else
				{
					if ( SafeCounter.Decrement( ref this.m_intVisibleCounter ) == -1 )
					{
						this.HideInternal();
					}
				}
			}
		}

		private void ShowInternal()
		{
			this.ErasePaintInternal();

			this.StartBlinkingInternal();
		}

		private void HideInternal()
		{
			this.StopBlinkingInternal();

			this.ErasePaintInternal();
		}

		protected virtual void OnPaint()
		{
			IntPtr hdc = this.Host.TxGetDC();

			IntPtr hbrWhite = NativeMethods.GetStockObject( NativeMethods.STOCKOBJECT.WHITE_BRUSH );
			IntPtr hbrOld = NativeMethods.SelectObject( hdc, hbrWhite );

			// PATINVERT with the white brush inverts every pixel in the rectangle. The previous
			// brush is selected back before the DC goes back to the host.
			NativeMethods.PatBlt( hdc, ref this.m_pntLocation, ref this.m_szSize, NativeMethods.PATBLT_ROP.PATINVERT );

			NativeMethods.SelectObject( hdc, hbrOld );

			this.Host.TxReleaseDC( hdc );
		}

		/// <summary>
		/// Stops blinking, resets the show/hide count and unhooks and disposes the timer before
		/// dropping the host and synchronization references.
		/// </summary>
		protected override void Dispose( bool bIsDisposing )
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					this.StopBlinkingInternal();

					SafeCounter.Set( ref this.m_intVisibleCounter, 0 );

					if ( this.m_objTimer != null )
					{
						this.m_objTimer.Stop();
						this.m_objTimer.Tick -= this.Timer_Tick;

						this.m_objTimer.Dispose();
						this.m_objTimer = null;
					}

					this.m_objTextHost = null;

					this.m_objSynchronizationObject = null;
				}
			}

			base.Dispose( bIsDisposing );
		}

		private ITextHost m_objTextHost = null;
		private ISynchronizeInvoke m_objSynchronizationObject = null;
		private int m_intSuspendUpdateCounter = 0;
		private Point m_pntLocation = Point.Empty;
		private Size m_szSize = Size.Empty;

		private int m_intVisibleCounter = 0;
		private bool m_bIsToggleOn = false;
		private SafeTimer m_objTimer = null;
	}
}
