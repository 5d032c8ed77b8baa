/*
 * Base for a windowless rich-edit host: callbacks arrive through the Tx methods and are answered
 * from a stored bit set of text properties, a lazily created caret and device contexts taken from
 * subclass-supplied Graphics objects. Each TxGetDC records its handle against the Graphics that
 * produced it, so TxReleaseDC can release and dispose the matching object. The DPI and extent
 * queries borrow and return a DC the same way. Many callbacks throw NotImplementedException and
 * are left to subclasses, which must also supply the synchronization object used by the caret's
 * blink timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

using Privivan.Runtime;
using Privivan.Windows.Win32;

namespace Privivan.Drawing.RichText
{
	public abstract class TextHost
		: DisposableObject,
		ITextHost,
		IDpiProvider,
		IDpiProviderEx
	{
		/// <summary>
		/// Suspending erases the caret and stops its toggling while a drag is over the control.
		/// </summary>
		public virtual void OnBeforeDragEnter( DragEventArgs e )
		{
			this.Caret.SuspendUpdate();
		}

		public virtual void OnAfterDragLeave( EventArgs e )
		{
			// Resuming pairs with the suspend from OnBeforeDragEnter, then one hide request is
			// added to the caret's show/hide count.
			this.Caret.ResumeUpdate();
			this.Caret.Visible = false;
		}

		public virtual void OnAfterDragDrop( DragEventArgs e )
		{
			this.Caret.ResumeUpdate();
			this.Caret.Visible = false;
		}

		/// <summary>
		/// Set from the rectangle read in TxNotify; empty until such a notification arrives.
		/// </summary>
		public Rectangle ContentBoundsInPixels
		{
			get
			{
				return this.m_rcContentBounds;
			}
		}

		/// <summary>
		/// Returning null makes TxGetDC hand back a zero handle.
		/// </summary>
		protected virtual Graphics CreateGraphics()
		{
			throw new NotImplementedException();
		}

		protected virtual void InitializeGraphics( Graphics objGraphics )
		{
		}

		protected virtual void FinalizeGraphics( Graphics objGraphics )
		{
		}

		/// <summary>
		/// Each call creates a new Graphics and maps the returned handle to it. The caller must
		/// pass the handle back to TxReleaseDC exactly once; Dictionary.Add throws if the same
		/// handle is issued again while still mapped.
		/// </summary>
		public virtual IntPtr TxGetDC()
		{
			Graphics objGraphics = this.CreateGraphics();

			if ( objGraphics != null )
			{
				if ( this.m_objDeviceContextLookup == null )
				{
					this.m_objDeviceContextLookup = new Dictionary<IntPtr, Graphics>();
				}

				this.InitializeGraphics( objGraphics );

				IntPtr hdc = NativeMethods.GetHdcEx( objGraphics, NativeMethods.EHdcExOptions.DCX_WINDOW | NativeMethods.EHdcExOptions.DCX_CACHE );

				this.InitializeDC( hdc );

				this.m_objDeviceContextLookup.Add( hdc, objGraphics );

				return hdc;
			}
			else
			{
				return IntPtr.Zero;
			}
		}

		protected virtual void InitializeDC( IntPtr hDC )
		{
		}

		protected virtual void FinalizeDC( IntPtr hDC )
		{
		}

		/// <summary>
		/// Unknown handles, zero included, return false with no other effect. A known handle is
		/// finalized and released before its Graphics is removed and disposed.
		/// </summary>
		public virtual bool TxReleaseDC( IntPtr hDC )
		{
			if ( this.m_objDeviceContextLookup != null && this.m_objDeviceContextLookup.TryGetValue( hDC, out Graphics objGraphics ) )
			{
				this.FinalizeDC( hDC );

				objGraphics.ReleaseHdc( hDC );

				this.m_objDeviceContextLookup.Remove( hDC );

				objGraphics.Dispose();

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Subclasses can supply a different provider for the client-rectangle computation.
		/// </summary>
		protected virtual IDpiProvider GetDpiProvider()
		{
			return this;
		}

		public virtual int TxGetClientRectInPixels( out NativeMethods.RECT rcOutClient )
		{
			// Returns 0 after converting the subclass rectangle; GetClientRectangleInPixels itself
			// throws unless overridden.
			IDpiProvider objDpiProvider = this.GetDpiProvider();

			Rectangle rcInPixels = this.GetClientRectangleInPixels( objDpiProvider );

			rcOutClient = new NativeMethods.RECT( ref rcInPixels );

			return 0;
		}

		public virtual Rectangle GetClientRectangleInPixels( IDpiProvider objDpiProvider )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Reports the client size in hundredths of a millimetre, rounded up. For example, 96
		/// pixels at 96 dpi is 2.54 cm, which gives 2540.
		/// </summary>
		public virtual int TxGetExtentInHimetric( out NativeMethods.SIZE lpExtent )
		{
			int intResult = this.TxGetClientRectInPixels( out NativeMethods.RECT rcClient );

			if ( intResult == 0 )
			{
				// The DC is released in finally even if the conversion throws; a zero handle is
				// not released.
				IntPtr hdc = this.TxGetDC();

				try
				{
					IDpiProvider objDpiProvider = new HdcDpiProvider( hdc );

					// Converts the pixel size with the resolution of the borrowed DC.
					SizeF szCmPer100Pixels = ( SizeF )ScaleUnitUtility.Convert( rcClient.ToRectangle().Size, EScaleUnit.Pixel, EScaleUnit.Himetric, objDpiProvider );

					// Rounding up means a converted width of 100.2 becomes 101.
					lpExtent = new NativeMethods.SIZE( ( int )Math.Ceiling( szCmPer100Pixels.Width ), ( int )Math.Ceiling( szCmPer100Pixels.Height ) );

					return 0;
				}
				finally
				{
					if ( hdc != IntPtr.Zero )
					{
						this.TxReleaseDC( hdc );
					}
				}
			}
			else
			{
				// A failed client-rectangle query passes its code back unchanged with an empty
				// extent.
				lpExtent = default( Windows.Win32.NativeMethods.SIZE );

				return intResult;
			}
		}

		public virtual bool TxScreenToClientInPixels( ref NativeMethods.POINT lppt )
		{
			// Converts in place and reports success.
			Point spt = this.ScreenToClient( lppt.ToPoint() );

			lppt = new NativeMethods.POINT( ref spt );

			return true;
		}

		public virtual Point ScreenToClient( in Point pntScreenLocation )
		{
			throw new NotImplementedException();
		}

		public virtual bool TxClientToScreenInPixels( ref NativeMethods.POINT lppt )
		{
			Point spt = this.ClientToScreen( lppt.ToPoint() );

			lppt = new NativeMethods.POINT( ref spt );

			return true;
		}

		public virtual Point ClientToScreen( in Point pntClientLocation )
		{
			throw new NotImplementedException();
		}

		public virtual bool TxShowScrollBar( NativeMethods.SB fnBar, bool fShow )
		{
			throw new NotImplementedException();
		}

		public virtual int TxGetPropertyBits( TXTBIT dwMask, out TXTBIT dwOutBits )
		{
			// Returns only the requested bits: with RICHTEXT and READONLY stored and a mask of
			// READONLY alone, just READONLY comes back.
			dwOutBits = this.m_intValues & dwMask;

			return 0;
		}

		public virtual int TxGetViewInsetInHimetric( out ScaleUnitPaddingF objOutPadding )
		{
			objOutPadding = null;
			
			return 0;
		}

		/// <summary>
		/// The bitmap handle is not used; the caret is a plain rectangle of the given size, and
		/// Create resets its show/hide count so it shows.
		/// </summary>
		public virtual bool TxCreateCaret( IntPtr hbmp, int xWidth, int yHeight )
		{
			Drawing.RichText.TextCaret objCaret = this.Caret;

			objCaret.Create( xWidth, yHeight );

			return true;
		}

		public virtual bool TxShowCaret( bool fShow )
		{
			Drawing.RichText.TextCaret objCaret = this.Caret;

			// Each call moves the caret's show/hide count by one rather than setting an absolute
			// state.
			objCaret.Visible = fShow;

			return true;
		}

		public virtual bool TxSetCaretPos( int x, int y )
		{
			Drawing.RichText.TextCaret objCaret = this.Caret;

			objCaret.Location = new Point( x, y );

			return true;
		}

		public void TxSetCapture( bool fCapture )
		{
			// Only a change of state reaches TxSetCaptureCore.
			if ( fCapture != this.m_bHasMouseCapture )
			{
				this.m_bHasMouseCapture = fCapture;

				// The flag is set first and then ANDed with the core result, so requesting capture
				// with a core result of false ends false, and a release always ends false.
				this.m_bHasMouseCapture &= this.TxSetCaptureCore( fCapture );
			}
		}

		protected virtual bool TxSetCaptureCore( bool fCapture )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Clearing the flag when capture is lost elsewhere lets the next TxSetCapture(true) pass
		/// the change check.
		/// </summary>
		public virtual void OnMouseCaptureReleased( EventArgs e )
		{
			this.m_bHasMouseCapture = false;
		}

		public virtual void TxSetFocus()
		{
			throw new NotImplementedException();
		}

		public virtual bool TxSetTimer( uint idTimer, uint uTimeout )
		{
			throw new NotImplementedException();
		}

		public virtual void TxKillTimer( uint idTimer )
		{
			throw new NotImplementedException();
		}

		public void TxSetCursor( IntPtr hcur, bool fText )
		{
			// The returned handle is discarded.
			this.TxSetCursor2( hcur, fText );
		}

		protected virtual Cursor TxSetCursor( Cursor objCursor, ECursorType intCursorType )
		{
			throw new NotImplementedException();
		}

		public virtual int TxNotify( EN iNotify, IntPtr pv )
		{
			// Listed notifications return 0; any other code returns E_NOTIMPL.
			switch ( iNotify )
			{
				case EN.EN_CHANGE:
				{
					return 0;
				}
				case EN.EN_UPDATE:
				{
					return 0;
				}
				case EN.EN_SETFOCUS:
				{
					return 0;
				}
				case EN.EN_KILLFOCUS:
				{
					return 0;
				}
				case EN.EN_SELCHANGE:
				{
					NativeMethods.SELCHANGE se = Marshal.PtrToStructure< NativeMethods.SELCHANGE >( pv );

					this.OnSelectionChanged( EventArgs.Empty );

					return 0;
				}
				case EN.EN_ALIGN_RTL_EC:
				{
					NativeMethods.REQRESIZE req = Marshal.PtrToStructure< NativeMethods.REQRESIZE >( pv );

					// The REQRESIZE rectangle becomes the stored content bounds before
					// OnContentsResized is raised with it.
					this.m_rcContentBounds = Rectangle.FromLTRB( req.rc.Left, req.rc.Top, req.rc.Right, req.rc.Bottom );

					this.OnContentsResized( new ContentsResizedEventArgs( this.m_rcContentBounds ) );

					return 0;
				}
				case EN.EN_LINK:
				{
					NativeMethods.ENLINK enlink = null;

					// In a 64-bit process the notification is read in its 64-bit layout and
					// repacked field by field; otherwise it maps straight onto ENLINK.
					if ( IntPtr.Size == 8 )
					{
						NativeMethods.ENLINK64 enlink64 = Marshal.PtrToStructure< NativeMethods.ENLINK64 >( pv );

						enlink = TextHost.ConvertFromENLINK64( in enlink64 );
					}
					else
					{
						enlink = Marshal.PtrToStructure< NativeMethods.ENLINK >( pv );
					}

					switch ( enlink.msg )
					{
						case Messages.WM_SETCURSOR:
						{
							// Flags the pointer as over a link so the next TxSetCursor2 call
							// chooses the link cursor.
							this.m_bIsMouseOverLink = true;

							return 0;
						}
						case Messages.WM_LBUTTONDOWN:
						{
							return 0;
						}
						case Messages.WM_LBUTTONUP:
						{
							return 0;
						}
						case Messages.WM_LBUTTONDBLCLK:
						{
							return 0;
						}
						case Messages.WM_RBUTTONDOWN:
						{
							return 0;
						}
						case Messages.WM_RBUTTONUP:
						{
							return 0;
						}
						case Messages.WM_RBUTTONDBLCLK:
						{
							return 0;
						}
						case Messages.WM_MOUSEMOVE:
						{
							return 0;
						}
						default:
						{
							return 0;
						}
					}
				}
				case EN.EN_OLEOPFAILED:
				{
					return 0;
				}
				default:
				{
					return NativeMethods.E_NOTIMPL;
				}
			}
		}

		/// <summary>
		/// Reads each field from the raw 64-bit buffer at a fixed byte offset: pointer-sized header
		/// fields at 0 and 8, the code at 16, the message at 24, pointer-sized parameters at 28 and
		/// 36, and the character range at 44 and 48. The fixed block pins the buffer so its address
		/// cannot move during the reads.
		/// </summary>
		private static NativeMethods.ENLINK ConvertFromENLINK64( in NativeMethods.ENLINK64 objLink64 )
		{
			NativeMethods.ENLINK objLink32 = new NativeMethods.ENLINK();

			unsafe
			{
				fixed ( byte* pContents = &objLink64.contents[ 0 ] )
				{
					objLink32.nmhdr = default( NativeMethods.NMHDR );
					objLink32.charrange = new NativeMethods.CHARRANGE();

					objLink32.nmhdr.hwndFrom = Marshal.ReadIntPtr( ( IntPtr )pContents );
					objLink32.nmhdr.idFrom = Marshal.ReadIntPtr( ( IntPtr )( pContents + 8 ) );
					objLink32.nmhdr.code = Marshal.ReadInt32( ( IntPtr )( pContents + 16 ) );
					objLink32.msg = Marshal.ReadInt32( ( IntPtr )( pContents + 24 ) );
					objLink32.wParam = Marshal.ReadIntPtr( ( IntPtr )( pContents + 28 ) );
					objLink32.lParam = Marshal.ReadIntPtr( ( IntPtr )( pContents + 36 ) );
					objLink32.charrange.cpMin = Marshal.ReadInt32( ( IntPtr )( pContents + 44 ) );
					objLink32.charrange.cpMax = Marshal.ReadInt32( ( IntPtr )( pContents + 48 ) );
				}
			}

			return objLink32;
		}

		protected virtual void OnLinkClicked( LinkClickedEventArgs e )
		{
		}

		protected virtual void OnSelectionChanged( EventArgs e )
		{
		}

		protected virtual void OnContentsResized( ContentsResizedEventArgs e )
		{
		}

		public virtual void TxInvalidateRectInPixels( IntPtr prc, bool bShouldEraseBackground )
		{
			// A zero pointer means the whole client area is invalidated.
			if ( prc != IntPtr.Zero )
			{
				NativeMethods.RECT rc = Marshal.PtrToStructure< NativeMethods.RECT >( prc );

				this.InvalidateInPixels( rc.ToRectangle(), bShouldEraseBackground );
			}
			else
			{
				// A failed client-rectangle query is handed to ProcessHR before the rectangle is
				// used.
				NativeMethods.ProcessHR( this.TxGetClientRectInPixels( out NativeMethods.RECT rc ) );

				this.InvalidateInPixels( rc.ToRectangle(), bShouldEraseBackground );
			}
		}

		protected virtual void InvalidateInPixels( in Rectangle rcUpdate, bool bShouldEraseBackground )
		{
			throw new NotImplementedException();
		}


		[DefaultValue(TextHost.DefaultIsRichText)]
		public bool IsRichText
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_RICHTEXT ) == TXTBIT.TXTBIT_RICHTEXT;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_RICHTEXT, value );
			}
		}

		[DefaultValue(TextHost.DefaultReadOnly)]
		public bool ReadOnly
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_READONLY ) == TXTBIT.TXTBIT_READONLY;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_READONLY, value );
			}
		}

		[DefaultValue(TextHost.DefaultMultiline)]
		public bool Multiline
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_MULTILINE ) == TXTBIT.TXTBIT_MULTILINE;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_MULTILINE, value );
			}
		}

		[DefaultValue(TextHost.DefaultWordWrap)]
		public bool WordWrap
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_WORDWRAP ) == TXTBIT.TXTBIT_WORDWRAP;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_WORDWRAP, value );
			}
		}

		[DefaultValue(TextHost.DefaultIsVertical)]
		public bool IsVertical
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_VERTICAL ) == TXTBIT.TXTBIT_VERTICAL;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_VERTICAL, value );
			}
		}

		[DefaultValue(TextHost.DefaultAutoWordSelection)]
		public bool AutoWordSelection
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_AUTOWORDSEL ) == TXTBIT.TXTBIT_AUTOWORDSEL;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_AUTOWORDSEL, value );
			}
		}

		[DefaultValue(TextHost.DefaultAllowDrag)]
		public bool AllowDrag
		{
			get
			{
				// Stored inverted: the bit marks dragging as disabled, so setting true clears it.
				return ( this.m_intValues & TXTBIT.TXTBIT_DISABLEDRAG ) != TXTBIT.TXTBIT_DISABLEDRAG;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_DISABLEDRAG, !value );
			}
		}

		[DefaultValue(TextHost.DefaultShowAccelerator)]
		public bool ShowAccelerator
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_SHOWACCELERATOR ) == TXTBIT.TXTBIT_SHOWACCELERATOR;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_SHOWACCELERATOR, value );
			}
		}

		[DefaultValue(TextHost.DefaultAllowBeep)]
		public bool AllowBeep
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_ALLOWBEEP ) == TXTBIT.TXTBIT_ALLOWBEEP;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_ALLOWBEEP, value );
			}
		}

		[DefaultValue(TextHost.DefaultHideSelection)]
		public bool HideSelection
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_HIDESELECTION ) == TXTBIT.TXTBIT_HIDESELECTION;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_HIDESELECTION, value );
			}
		}

		[DefaultValue(TextHost.DefaultSaveSelection)]
		public bool SaveSelection
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_SAVESELECTION ) == TXTBIT.TXTBIT_SAVESELECTION;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_SAVESELECTION, value );
			}
		}

		[DefaultValue(TextHost.DefaultUseCurrentBackground)]
		public bool UseCurrentBackground
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_USECURRENTBKG ) == TXTBIT.TXTBIT_USECURRENTBKG;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_USECURRENTBKG, value );
			}
		}

		public virtual int TxGetPasswordChar( out char pch )
		{
			// Returns 0 with the stored character when password mode is on, otherwise 1 (S_FALSE)
			// with '\0'. The character is kept even while password mode is off.
			if ( this.IsPassword )
			{
				pch = this.PasswordChar;

				return 0;
			}
			else
			{
				pch = '\0';

				return 1;
			}
		}

		[DefaultValue(TextHost.DefaultPasswordChar)]
		public char PasswordChar
		{
			get
			{
				return this.m_chPasswordChar;
			}
			set
			{
				this.m_chPasswordChar = value;
			}
		}

		[DefaultValue(TextHost.DefaultIsPassword)]
		public bool IsPassword
		{
			get
			{
				return ( this.m_intValues & TXTBIT.TXTBIT_USEPASSWORD ) == TXTBIT.TXTBIT_USEPASSWORD;
			}
			set
			{
				EnumUtility.SetFlag( ref this.m_intValues, TXTBIT.TXTBIT_USEPASSWORD, value );
			}
		}

		public virtual int TxGetSelectionBarWidthInHimetric( out int lSelBarWidth )
		{
			// Reports a zero-width selection bar with success.
			lSelBarWidth = 0;

			return 0;
		}

		public virtual bool TxIsDoubleClickPending()
		{
			throw new NotImplementedException();
		}

		public virtual int TxGetWindow( out IntPtr pWnd )
		{
			throw new NotImplementedException();
		}

		public virtual int TxSetForegroundWindow()
		{
			throw new NotImplementedException();
		}

		public virtual IntPtr TxGetPalette()
		{
			throw new NotImplementedException();
		}

		public virtual int TxGetEastAsianFlags( out int pFlags )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// A zero handle hides the system cursor once; m_bIsCursorHidden keeps Cursor.Hide and
		/// Cursor.Show paired, so repeated zero handles do not stack hides. The cursor is then
		/// chosen by priority: link hover, then text, then the raw handle given. Returns the chosen
		/// cursor's handle, or zero when the override returns null.
		/// </summary>
		public IntPtr TxSetCursor2( IntPtr hcur, bool fText )
		{
			Cursor objCursor = null;

			if ( hcur == IntPtr.Zero )
			{
				if ( !this.m_bIsCursorHidden )
				{
					this.m_bIsCursorHidden = true;

					Cursor.Hide();
				}

				return IntPtr.Zero;
			}

			if ( this.m_bIsCursorHidden )
			{
				this.m_bIsCursorHidden = false;

				Cursor.Show();
			}

			if ( this.m_bIsMouseOverLink )
			{
				try
				{
					objCursor = this.TxSetCursor( null, ECursorType.LINK );
				}
				finally
				{
					// The link flag is used up once even if the override throws; another link
					// notification must set it again.
					this.m_bIsMouseOverLink = false;
				}
			}
			else if ( fText )
			{
				objCursor = this.TxSetCursor( null, ECursorType.TEXT );
			}
			else
			{
				Cursor objCursorRaw = new Cursor( hcur );

				objCursor = this.TxSetCursor( objCursorRaw, ECursorType.RAW );
			}

			if ( objCursor != null )
			{
				return objCursor.Handle;
			}
			else
			{
				return IntPtr.Zero;
			}
		}

		public virtual void TxFreeTextServicesNotification()
		{
			throw new NotImplementedException();
		}

		public virtual int TxGetEditStyle( uint dwItem, out TXES pdwData )
		{
			throw new NotImplementedException();
		}

		public virtual int TxGetWindowStyles( out uint pdwStyle, out uint pdwExStyle )
		{
			throw new NotImplementedException();
		}

		public virtual int TxShowDropCaret( bool fShow, IntPtr hdc, in NativeMethods.RECT prc )
		{
			throw new NotImplementedException();
		}

		public virtual int TxDestroyCaret()
		{
			// Disposing and dropping the caret makes the next Caret access build a fresh one.
			if ( this.m_objCaret != null )
			{
				this.m_objCaret.Dispose();
				this.m_objCaret = null;
			}

			return 0;
		}

		public virtual int TxGetHorzExtent( out int plHorzExtent )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// These defaults match the DefaultValue attributes and the bits the constructor sets.
		/// </summary>
		public const bool DefaultIsRichText = true;
		public const bool DefaultReadOnly = false;
		public const char DefaultPasswordChar = '*';
		public const bool DefaultIsPassword = false;
		public const bool DefaultMultiline = true;
		public const bool DefaultWordWrap = true;
		public const bool DefaultIsVertical = false;
		public const bool DefaultAutoWordSelection = false;
		public const bool DefaultAllowDrag = true;
		public const bool DefaultShowAccelerator = false;
		public const bool DefaultAllowBeep = false;
		public const bool DefaultHideSelection = true;
		public const bool DefaultSaveSelection = true;
		public const bool DefaultUseCurrentBackground = true;

		private char m_chPasswordChar = TextHost.DefaultPasswordChar;
		protected TextHost()
			: base()
		{
			// Sets the bits whose defaults are true; AllowDrag defaults to true by leaving the
			// disable-drag bit clear.
			this.m_intValues
				|= TXTBIT.TXTBIT_RICHTEXT
				| TXTBIT.TXTBIT_MULTILINE
				| TXTBIT.TXTBIT_HIDESELECTION
				| TXTBIT.TXTBIT_SAVESELECTION
				| TXTBIT.TXTBIT_WORDWRAP
				| TXTBIT.TXTBIT_USECURRENTBKG;
		}

		protected abstract System.ComponentModel.ISynchronizeInvoke GetSynchronizationObject();

		/// <summary>
		/// Created on first use with the subclass's synchronization object, so
		/// GetSynchronizationObject must be usable by then.
		/// </summary>
		private TextCaret Caret
		{
			get
			{
				if ( this.m_objCaret == null )
				{
					ISynchronizeInvoke objSynchronizationObject = this.GetSynchronizationObject();

					this.m_objCaret = new TextCaret( this, objSynchronizationObject );
				}

				return this.m_objCaret;
			}
		}

		public virtual NativeMethods.IRichEditOleCallback CreateRichEditOleCallback()
		{
			return new OleCallback();
		}

		float IDpiProvider.DpiX
		{
			get
			{
				// Each DPI read borrows a DC and returns it in finally; a zero handle is not
				// released.
				IntPtr hdc = this.TxGetDC();

				try
				{
					return NativeMethods.GetDpiX( hdc );
				}
				finally
				{
					if ( hdc != IntPtr.Zero )
					{
						this.TxReleaseDC( hdc );
					}
				}
			}
		}

		float IDpiProvider.DpiY
		{
			get
			{
				IntPtr hdc = this.TxGetDC();

				try
				{
					return NativeMethods.GetDpiY( hdc );
				}
				finally
				{
					if ( hdc != IntPtr.Zero )
					{
						this.TxReleaseDC( hdc );
					}
				}
			}
		}

		SizeF IDpiProviderEx.Dpi
		{
			get
			{
				IntPtr hdc = this.TxGetDC();

				try
				{
					return ( SizeF )NativeMethods.GetDpi( hdc );
				}
				finally
				{
					if ( hdc != IntPtr.Zero )
					{
						this.TxReleaseDC( hdc );
					}
				}
			}
		}

		protected override void Dispose( bool bIsDisposing )
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					// The handle map is dropped while the caret is disposed and cleared.
					if ( this.m_objDeviceContextLookup != null )
					{
						this.m_objDeviceContextLookup = null;
					}

					if ( this.m_objCaret != null )
					{
						this.m_objCaret.Dispose();
						this.m_objCaret = null;
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		private TextCaret m_objCaret = null;
		private Dictionary<IntPtr, Graphics> m_objDeviceContextLookup = null;
		private Rectangle m_rcContentBounds = Rectangle.Empty;
		/// <summary>
		/// Set by a link notification in TxNotify and cleared by the next TxSetCursor2 that uses
		/// it.
		/// </summary>
		private bool m_bIsMouseOverLink = false;
		/// <summary>
		/// Tracks whether this host hid the system cursor, so it shows the cursor at most once per
		/// hide.
		/// </summary>
		private bool m_bIsCursorHidden = false;
		private bool m_bHasMouseCapture = false;
		/// <summary>
		/// Bit set behind the flag properties and TxGetPropertyBits.
		/// </summary>
		private TXTBIT m_intValues = 0;
	}
}
