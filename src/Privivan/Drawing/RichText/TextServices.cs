using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Runtime;
using Privivan.Text;
using Privivan.Ui.Forms;
using Privivan.Windows.Win32;

using IDataObject = System.Windows.Forms.IDataObject;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using Win32 = Privivan.Windows.Win32.NativeMethods;
using Privivan.Io;

namespace Privivan.Drawing.RichText
{
	/// <summary>Provides a wrapper class for the 'ITextHost2' rich text. This class is essentially the same object as the 'ITextHost2' class, but with an API that is some-what easier to use. '<see cref="TextServices"/>' handles encoding, word-wrap and other low-level details that are tedious to program for. This class also implements interfaces to integrate with the Windows.Forms framework, and provides properties for modifying the appearance of the text object. Essentially, this class implements the same facilities provided by the '<see cref="T:System.Windows.Forms.TextBox"/>' control, but within a more flexible framework.</summary>
	public class TextServices : DisposableObject, IDropTarget, ISupportInitialize
	{		
		#region Constants
		/// <summary>Represents the default zoom value (no zoom).</summary>
		public const float NoZoom=1.0f;
		/// <summary>Represents the minimum zoom value (1/64).</summary>
		public const float MinimumZoom=1.0f/64.0f;
		/// <summary>Represents the maximum zoom value (64 times).</summary>
		public const float MaximumZoom=64.0f;
		#endregion


		#region Input Message & Event Handlers
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.KeyDown"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.KeyEventArgs"/>' instance containing the event data.</param>
		/// <returns>Returns true if the key event has been handled internally, false otherwise.</returns>
		public bool OnKeyDown(KeyEventArgs e)
		{
			IntPtr pResult;
			// The virtual-key code alone, without the modifier bits, is passed as the wParam. The
			// event counts as handled only when the call succeeds and the engine returns zero.
			return TxSendMessage((uint)User32.WM.KEYDOWN, new IntPtr((int)e.KeyCode), IntPtr.Zero, out pResult)==Win32.S_OK && pResult==IntPtr.Zero;
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.KeyUp"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.KeyEventArgs"/>' instance containing the event data.</param>
		/// <returns>Returns true if the key event has been handled internally, false otherwise.</returns>
		public bool OnKeyUp(KeyEventArgs e)
		{
			IntPtr pResult;
			// This follows the same convention as OnKeyDown: handled means S_OK together with a
			// zero result.
			return TxSendMessage((uint)User32.WM.KEYUP, new IntPtr((int)e.KeyCode), IntPtr.Zero, out pResult)==Win32.S_OK && pResult==IntPtr.Zero;
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.KeyPress"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.KeyPressEventArgs"/>' instance containing the event data.</param>
		/// <returns>Returns true if the key event has been handled internally, false otherwise.</returns>
		public bool OnKeyPress(KeyPressEventArgs e)
		{
			IntPtr pResult;
			// KeyChar is widened to an IntPtr and sent as WM_CHAR, separately from the key-down
			// message.
			return TxSendMessage((uint)User32.WM.CHAR, new IntPtr(e.KeyChar), IntPtr.Zero, out pResult)==Win32.S_OK && pResult==IntPtr.Zero;
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.MouseCaptureChanged"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.EventArgs"/>' instance containing the event data.</param>
		public void OnMouseCaptureReleased(EventArgs e)
		{
			Host.OnMouseCaptureReleased(e);
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.MouseDown"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.MouseEventArgs"/>' instance containing the event data.</param>
		public void OnMouseDown(MouseEventArgs e)
		{
			// Buttons other than left, middle and right, such as the X buttons, are ignored.
			switch(e.Button)
			{
			case MouseButtons.Left:
				OnMouseEventInternal((uint)User32.WM.LBUTTONDOWN, e);
				return;
			case MouseButtons.Middle:
				OnMouseEventInternal((uint)User32.WM.MBUTTONDOWN, e);
				return;
			case MouseButtons.Right:
				OnMouseEventInternal((uint)User32.WM.RBUTTONDOWN, e);
				return;
			}
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.MouseUp"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.MouseEventArgs"/>' instance containing the event data.</param>
		public void OnMouseUp(MouseEventArgs e)
		{
			switch(e.Button)
			{
			case MouseButtons.Left:
				OnMouseEventInternal((uint)User32.WM.LBUTTONUP, e);
				return;
			case MouseButtons.Middle:
				OnMouseEventInternal((uint)User32.WM.MBUTTONUP, e);
				return;
			case MouseButtons.Right:
				OnMouseEventInternal((uint)User32.WM.RBUTTONUP, e);
				return;
			}
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.MouseMove"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.MouseEventArgs"/>' instance containing the event data.</param>
		public void OnMouseMove(MouseEventArgs e)
		{
			OnMouseEventInternal((uint)User32.WM.MOUSEMOVE, e);
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.DoubleClick"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.MouseEventArgs"/>' instance containing the event data.</param>
		public void OnMouseDoubleClick(MouseEventArgs e)
		{
			switch(e.Button)
			{
			case MouseButtons.Left:
				OnMouseEventInternal((uint)User32.WM.LBUTTONDBLCLK, e);
				return;
			case MouseButtons.Middle:
				OnMouseEventInternal((uint)User32.WM.MBUTTONDBLCLK, e);
				return;
			case MouseButtons.Right:
				OnMouseEventInternal((uint)User32.WM.RBUTTONDBLCLK, e);
				return;
			}
		}
		private void OnMouseEventInternal(uint intMsg, MouseEventArgs e)
		{
			// The left, right and middle buttons of the event become their MK flags. Modifier keys
			// are read from the live keyboard state at this moment, not taken from the event.
			Win32.MK intFlags=0;
			if((e.Button&MouseButtons.Left)==MouseButtons.Left) intFlags|=Win32.MK.LBUTTON;
			if((e.Button&MouseButtons.Right)==MouseButtons.Right) intFlags|=Win32.MK.RBUTTON;
			if((e.Button&MouseButtons.Middle)==MouseButtons.Middle) intFlags|=Win32.MK.MBUTTON;
			if((Control.ModifierKeys&Keys.Shift)==Keys.Shift) intFlags|=Win32.MK.SHIFT;
			if((Control.ModifierKeys&Keys.Control)==Keys.Control) intFlags|=Win32.MK.CONTROL;
			// The engine expects client coordinates packed into the lParam. Any failure HRESULT is
			// discarded, so mouse input never throws.
			TxSendMessage(intMsg, new IntPtr((uint)intFlags), Win32.MAKELPARAM(e.Location.X, e.Location.Y), out _);
		}
		#endregion

		#region OLE Drag & Drop
		private Win32.IOleDropTarget TxDropTargetInternal
		{
			get
			{
				// The drop target is fetched once and cached, and Dispose releases the cached COM
				// object. After disposal this can return null.
				if(m_objTxDropTarget==null) TxGetDropTarget(out m_objTxDropTarget);
				return m_objTxDropTarget;
			}
		}
		private static IComDataObject GetIComDataObjectInternal(IDataObject objDataObject)
		{
			// A Windows Forms data object is accepted only if it is also the COM IDataObject, or
			// if it can provide one. Any other type throws.
			if(objDataObject is IComDataObject objIComDataObject) return objIComDataObject;
			if(objDataObject is ICustomDataObject objCustomDataObject) return objCustomDataObject.GetIComDataObject();
			throw new ArgumentException("The object does not support the interface 'IComDataObject'!", nameof(objDataObject));
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.DragEnter"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.DragEventArgs"/>' instance containing the event data.</param>
		public virtual void OnDragEnter(DragEventArgs e)
		{
			// The engine must be in-place active to accept a drop, so this activates it before
			// forwarding. OnDragLeave or OnDragDrop balances the activation count.
			Host.OnBeforeDragEnter(e);
			OnTxInPlaceActivate();
			Win32.DROPEFFECT intEffect=(Win32.DROPEFFECT)e.Effect;
			// The effect is passed in and out by reference, and the engine's choice is written
			// back to the event, so the caller sees which effect was accepted.
			TxDropTargetInternal.OleDragEnter(GetIComDataObjectInternal(e.Data), e.KeyState, new Win32.POINT(e.X, e.Y), ref intEffect);
			e.Effect=(DragDropEffects)intEffect;
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.DragLeave"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.EventArgs"/>' instance containing the event data.</param>
		public virtual void OnDragLeave(EventArgs e)
		{
			// The engine is told first, then the host, and the in-place activation from DragEnter
			// is released last.
			TxDropTargetInternal.OleDragLeave();
			Host.OnAfterDragLeave(e);
			OnTxInPlaceDeactivate();
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.DragDrop"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.DragEventArgs"/>' instance containing the event data.</param>
		public virtual void OnDragDrop(DragEventArgs e)
		{
			Win32.DROPEFFECT intEffect=(Win32.DROPEFFECT)e.Effect;
			TxDropTargetInternal.OleDrop(GetIComDataObjectInternal(e.Data), e.KeyState, new Win32.POINT(e.X, e.Y), ref intEffect);
			e.Effect=(DragDropEffects)intEffect;
			// The host is notified after the engine has handled the drop and updated the effect.
			Host.OnAfterDragDrop(e);
			OnTxInPlaceDeactivate();
		}
		/// <summary>Method to be called by the current window when the '<see cref="E:System.Windows.Forms.Control.DragOver"/>' event is called.</summary>
		/// <param name="e">The '<see cref="T:System.Windows.Forms.DragEventArgs"/>' instance containing the event data.</param>
		public virtual void OnDragOver(DragEventArgs e)
		{
			Win32.DROPEFFECT intEffect=(Win32.DROPEFFECT)e.Effect;
			// Only the position and key state change during a drag-over. The data object was
			// already given to the engine on enter.
			TxDropTargetInternal.OleDragOver(e.KeyState, new Win32.POINT(e.X, e.Y), ref intEffect);
			e.Effect=(DragDropEffects)intEffect;
		}
		#endregion


		#region Constructors & Destructors
		/// <summary>Internal constructor that is called from the factory '<see cref="TextServicesFactory.CreateTextServices(IntPtr,IntPtr,ITextHost2)"/>'. This constructor creates the following unmanaged resources: '<see cref="T:Privivan.Windows.TextServices.ITextServices2"/>'.</summary>
		/// <param name="pTextServices">The unmanaged pointer associated with the '<see cref="P:Privivan.Drawing.RichText.TextServices.TextServices"/>' property.</param>
		/// <param name="pTextHost">The unmanaged pointer associated with the '<see cref="P:Privivan.Drawing.RichText.TextServices.Host"/>' property.</param>
		/// <param name="objTextHost">Represents a class that implements the '<see cref="T:Privivan.Drawing.RichText.ITextHost"/>' interface.</param>
		internal TextServices(IntPtr pTextServices, IntPtr pTextHost, ITextHost objTextHost)
		{
			m_pTextServices=pTextServices;
			m_pTextHost=pTextHost;
			m_objTextHost=objTextHost;
			// The first pointer-sized field of the COM object points to its vtable. The table is
			// copied once so that every later call can go through it without re-reading the
			// pointer.
			m_objITextServices_VTable=(ITextServices_Vtbl)Marshal.PtrToStructure(Marshal.ReadIntPtr(pTextServices), typeof(ITextServices_Vtbl));
			// This must run after the fields are set, because it reads m_objTextHost and sends a
			// message through the vtable.
			RegisterOleCallbackInternal();
		}
		#endregion


		#region Initialization
		private int m_intInitializingCounter=0;
		/// <summary>Method to be called to suspend any painting, recalculations, or event handling until the corresponding call to the '<see cref="M:Privivan.Drawing.RichText.TextServices.EndInit"/>' method.</summary>
		public void BeginInit()
		{
			// Begin/End calls nest. Only the outermost EndInit applies the pending property
			// changes.
			SafeCounter.Increment(ref m_intInitializingCounter);
		}
		/// <summary>Method to be called to resume painting, recalculations, and event handling after '<see cref="M:Privivan.Drawing.RichText.TextServices.BeginInit"/>' has been called.</summary>
		public void EndInit()
		{
			// Pending changes are applied when the count returns to zero. An unbalanced extra
			// EndInit takes the count below zero, and nothing is applied.
			if(SafeCounter.Decrement(ref m_intInitializingCounter)==0) ApplyChanges();
		}
		/// <summary>Gets a value indicating whether this instance is currently initializing. The value is '<i>true</i>' if the '<see cref="M:Privivan.Drawing.RichText.TextServices.BeginInit"/>' method has been called at least one-time and the corresponding '<see cref="M:Privivan.Drawing.RichText.TextServices.EndInit"/>' method has not been called yet, otherwise the value is '<i>false</i>'. The member value is initially '<i>false</i>'.</summary>
		public bool IsInitializing
		{
			get
			{
				return SafeCounter.Get(ref m_intInitializingCounter)>0;
			}
		}
		/// <summary>Method to be called by the current instance to update any properties that were changed from the current to the new value.</summary>
		public void ApplyChanges()
		{
			// Only the bits flagged by property setters are sent. The host supplies their current
			// values, so the engine is always told the host's state.
			if(m_intPropertiesChanged!=0)
			{
				Win32.ProcessHR(Host.TxGetPropertyBits(m_intPropertiesChanged, out TXTBIT intBits));
				// The pending mask is not cleared after applying, so the same bits are sent again
				// on every later call.
				SetPropertyBits(m_intPropertiesChanged, intBits);
			}
		}
		#endregion

		#region Host & RichText Operations
		private int m_intInPlaceActiveCounter=0;
		private IntPtr m_pTextServices=IntPtr.Zero;
		private IntPtr m_pTextHost=IntPtr.Zero;
		/// <summary>Gets the '<see cref="T:Privivan.Drawing.RichText.ITextHost"/>' instance that wraps the Windows.Forms control.</summary>
		public ITextHost Host
		{
			get
			{
				return m_objTextHost;
			}
		}
		private int m_intUiActiveCounter=0;
		private TXTBIT m_intPropertiesChanged=0;
		private ITextHost m_objTextHost;
		private ITextServices_Vtbl m_objITextServices_VTable;
		private Win32.IOleDropTarget m_objTxDropTarget;

		private void RegisterOleCallbackInternal()
		{
			if(m_objTextHost!=null)
			{
				// If the host returns no callback, no SETOLECALLBACK is sent and the engine keeps
				// its default OLE behaviour.
				Win32.IRichEditOleCallback objRichEditOleCallback=m_objTextHost.CreateRichEditOleCallback();
				if(objRichEditOleCallback!=null)
				{
					// GetIUnknownForObject and QueryInterface each add a reference, so each
					// pointer has its own Release in a finally block. The engine takes its own
					// reference when it stores the callback.
					IntPtr pUnknown=Marshal.GetIUnknownForObject(objRichEditOleCallback);
					try
					{
						Guid objGuid=typeof(Win32.IRichEditOleCallback).GUID;
						if(Marshal.QueryInterface(pUnknown, ref objGuid, out IntPtr pRichEditOleCallback)==Win32.S_OK)
						{
							try
							{
								SendMessage((uint)User32.WM.SETOLECALLBACK, IntPtr.Zero, pRichEditOleCallback);
							}
							finally
							{
								if(pRichEditOleCallback!=IntPtr.Zero)
								{
									Marshal.Release(pRichEditOleCallback);
									pRichEditOleCallback=IntPtr.Zero;
								}
							}
						}
					}
					finally
					{
						if(pUnknown!=IntPtr.Zero)
						{
							Marshal.Release(pUnknown);
							pUnknown=IntPtr.Zero;
						}
					}
				}
			}
		}
		#endregion


		#region Plain-Text Operations
		/// <summary>Method to be called by the current instance to notify the text object to remove any existing text and reset it to a new initial value.</summary>
		/// <param name="strText">The new initial text to show by the underlying text object. This value can be null.</param>
		public void TxSetText(string strText)
		{
			// Pending property changes are applied first so the text is interpreted with the
			// current settings, such as rich-text or multi-line.
			ApplyChanges();
			// After disposal the setter silently does nothing, and TxGetText returns null.
			if(m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.TxSetText(m_pTextServices, strText));
		}
		/// <summary>Method to be called by the current instance to return the text currently shown by the text element. This method returns the '<see cref="T:System.String"/>' instance as it is written by the call to the '<see cref="M:Privivan.Drawing.RichText.TextServices.TxSetText(System.String)"/>' method.</summary>
		public string TxGetText()
		{
			ApplyChanges();
			if(m_objITextServices_VTable!=null)
			{
				Win32.ProcessHR(m_objITextServices_VTable.TxGetText(m_pTextServices, out string strText));
				return strText;
			}
			return null;
		}
		/// <summary>Gets or sets the plain-text associated with this instance. This method is the same as the '<see cref="M:Privivan.Drawing.RichText.TextServices.TxSetText(System.String)"/>' and '<see cref="M:Privivan.Drawing.RichText.TextServices.TxGetText"/>' methods respectively.</summary>
		public string Text
		{
			get
			{
				return TxGetText();
			}
			set
			{
				TxSetText(value);
			}
		}
		#endregion

		#region Rich-Text & Literal Operations
		/// <summary>Gets or sets the rich-text associated with this instance. This method is the same as the '<see cref="M:Privivan.Drawing.RichText.TextServices.SetText(System.String,Privivan.Drawing.RichText.TXTSF)"/>' and '<see cref="M:Privivan.Drawing.RichText.TextServices.GetText(Privivan.Drawing.RichText.TXTSF)"/>' methods where '<i>intFormat</i>' is '<see cref="F:Privivan.Drawing.RichText.SF.SF_RTF"/>'.</summary>
		public string Rtf
		{
			get
			{
				return GetText(TXTSF.SF_RTF);
			}
			set
			{
				SetText(value, TXTSF.SF_RTF);
			}
		}
		/// <summary>Gets or sets the literal (foreground) of the associated rich-text element. This method is the same as the '<see cref="M:Privivan.Drawing.RichText.TextServices.SetText(System.String,Privivan.Drawing.RichText.TXTSF)"/>' and '<see cref="M:Privivan.Drawing.RichText.TextServices.GetText(Privivan.Drawing.RichText.TXTSF)"/>' methods where '<i>intFormat</i>' is '<see cref="F:Privivan.Drawing.RichText.SF.SF_UNICODE"/>'.</summary>
		public string UnicodeText
		{
			get
			{
				return GetText(TXTSF.SF_UNICODE);
			}
			set
			{
				SetText(value, TXTSF.SF_UNICODE);
			}
		}
		/// <summary>Method to be called by the current instance to return the foreground quiry currently shown by the text element.</summary>
		/// <param name="intFormat">Represents a value that indicates the format of the text to set. This value can be either one of the values defined by the enumeration '<see cref="T:Privivan.Drawing.RichText.SF"/>'. If the foreground of the saved element is truncated to start at the selection start or end point, this value must be combined with the '<see cref="F:Privivan.Drawing.RichText.SF.SFF_SELECTION"/>' flag using the '<b>OR</b>' operator.</param>
		public string GetText(TXTSF intFormat)
		{
			ApplyChanges();
			// Unicode formats are read as UTF-16 and everything else as ANSI, matching the bytes
			// the engine writes for each format.
			Encoding objEncoding=((intFormat&TXTSF.SF_UNICODE)==TXTSF.SF_UNICODE ? Win32.UNICODE : Win32.ANSI);
			using(MemoryStream objStream=new MemoryStream())
			{
				// The reader is created before Save runs, but it reads nothing until the position
				// is reset to zero.
				using(StreamReader objReader=new StreamReader(objStream, objEncoding))
				{
					Save(objStream, intFormat);
					objStream.Position=0; return objReader.ReadToEnd();
				}
			}
		}
		/// <summary>Method to be called by the current instance to notify the text element to remove any existing text and reset it to a new initial value.</summary>
		/// <param name="strValue">The new initial text to show by the underlying text element. This value can be null.</param>
		/// <param name="intFormat">Represents a value that indicates the format of the text to set. This value can be either one of the values defined by the enumeration '<see cref="T:Privivan.Drawing.RichText.SF"/>'. If the foreground of the saved element is truncated to start at the selection start or end point, this value must be combined with the '<see cref="F:Privivan.Drawing.RichText.SF.SFF_SELECTION"/>' flag using the '<b>OR</b>' operator.</param>
		public void SetText(string strValue, TXTSF intFormat)
		{
			ApplyChanges();
			// Null characters are stripped first because the engine would treat them as
			// terminators and cut off the text.
			strValue=StringUtility.RemoveNullChar(strValue);
			// Empty input cannot be streamed in. With SFF_SELECTION only the selection is cleared,
			// otherwise all text is cleared.
			if(string.IsNullOrEmpty(strValue))
			{
				if((intFormat&TXTSF.SFF_SELECTION)==TXTSF.SFF_SELECTION) SendMessage((uint)User32.WM.CLEAR, IntPtr.Zero, IntPtr.Zero);
				else SendMessage((uint)User32.WM.SETTEXT, IntPtr.Zero, IntPtr.Zero);
				return;
			}
			Encoding objEncoding=((intFormat&TXTSF.SF_UNICODE)==TXTSF.SF_UNICODE ? Win32.UNICODE : Win32.ANSI);
			using(MemoryStream objStream=new MemoryStream())
			{
				// The text is written without a byte-order mark, so the engine reads exactly the
				// format bytes, and the stream is rewound before loading.
				StreamUtility.Write(objStream, strValue, objEncoding, false);
				objStream.Position=0; Load(objStream, intFormat);
			}
		}
		#endregion

		#region Options
		/// <summary>Gets or sets a value indicating whether this instance is configured to edit rich-text (otherwise plain-text).</summary>
		[DefaultValue(true)]
		public bool IsRichText
		{
			get
			{
				return Host.IsRichText;
			}
			set
			{
				// Writing the same value again does not set the change bit, so nothing is sent
				// when changes are next applied.
				if(value!=IsRichText)
				{
					Host.IsRichText=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_RICHTEXT;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to restrict changing its text.</summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return Host.ReadOnly;
			}
			set
			{
				if(value!=ReadOnly)
				{
					Host.ReadOnly=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_READONLY;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to have more than one line.</summary>
		[DefaultValue(true)]
		public bool Multiline
		{
			get
			{
				return Host.Multiline;
			}
			set
			{
				if(value!=Multiline)
				{
					Host.Multiline=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_MULTILINE;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to auto word-wrap.</summary>
		[DefaultValue(true)]
		public bool WordWrap
		{
			get
			{
				return Host.WordWrap;
			}
			set
			{
				if(value!=WordWrap)
				{
					Host.WordWrap=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_WORDWRAP;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to allow vertical text visualization.</summary>
		[DefaultValue(false)]
		public bool IsVertical
		{
			get
			{
				return Host.IsVertical;
			}
			set
			{
				if(value!=IsVertical)
				{
					Host.IsVertical=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_VERTICAL;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to auto-select by words.</summary>
		[DefaultValue(false)]
		public bool AutoWordSelection
		{
			get
			{
				return Host.AutoWordSelection;
			}
			set
			{
				if(value!=AutoWordSelection)
				{
					Host.AutoWordSelection=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_AUTOWORDSEL;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to allow drag and drop.</summary>
		[DefaultValue(true)]
		public bool AllowDrag
		{
			get
			{
				return Host.AllowDrag;
			}
			set
			{
				if(value!=AllowDrag)
				{
					Host.AllowDrag=value;
					// This is the DISABLEDRAG bit. The host is expected to report it as the
					// inverse of AllowDrag.
					m_intPropertiesChanged|=TXTBIT.TXTBIT_DISABLEDRAG;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to underline access keys.</summary>
		[DefaultValue(false)]
		public bool ShowAccelerator
		{
			get
			{
				return Host.ShowAccelerator;
			}
			set
			{
				if(value!=ShowAccelerator)
				{
					Host.ShowAccelerator=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_SHOWACCELERATOR;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to play a beep when the user hits a key that has no meaning.</summary>
		[DefaultValue(false)]
		public bool AllowBeep
		{
			get
			{
				return Host.AllowBeep;
			}
			set
			{
				if(value!=AllowBeep)
				{
					Host.AllowBeep=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_ALLOWBEEP;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to hide its selection when the text looses the focus.</summary>
		[DefaultValue(true)]
		public bool HideSelection
		{
			get
			{
				return Host.HideSelection;
			}
			set
			{
				if(value!=HideSelection)
				{
					Host.HideSelection=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_HIDESELECTION;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether this instance is configured to keep its selection when the text has the focus.</summary>
		[DefaultValue(true)]
		public bool SaveSelection
		{
			get
			{
				return Host.SaveSelection;
			}
			set
			{
				if(value!=SaveSelection)
				{
					Host.SaveSelection=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_SAVESELECTION;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether the text element uses the current background rather than paint the background.</summary>
		[DefaultValue(true)]
		public bool UseCurrentBackground
		{
			get
			{
				return Host.UseCurrentBackground;
			}
			set
			{
				if(value!=UseCurrentBackground)
				{
					Host.UseCurrentBackground=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_USECURRENTBKG;
				}
			}
		}
		/// <summary>Gets or sets a value indicating the character to use for masking when the '<see cref="P:Privivan.Drawing.RichText.TextServices.IsPassword"/>' is true.</summary>
		[DefaultValue('*')]
		public char PasswordChar
		{
			get
			{
				return Host.PasswordChar;
			}
			set
			{
				if(value!=PasswordChar)
				{
					Host.PasswordChar=value;
					// A new mask character only needs to be sent while masking is on. Otherwise it
					// takes effect once IsPassword is turned on.
					if(IsPassword) m_intPropertiesChanged|=TXTBIT.TXTBIT_USEPASSWORD;
				}
			}
		}
		/// <summary>Gets or sets a value indicating whether the text element hides the text written in the '<see cref="P:Privivan.Drawing.RichText.TextServices.PasswordChar"/>' character.</summary>
		[DefaultValue(false)]
		public bool IsPassword
		{
			get
			{
				return Host.IsPassword;
			}
			set
			{
				if(value!=IsPassword)
				{
					Host.IsPassword=value;
					m_intPropertiesChanged|=TXTBIT.TXTBIT_USEPASSWORD;
				}
			}
		}
		#endregion

		#region Interaction
		/// <summary>Method to be called by the current instance to send a message to the message queue of the text element.</summary>
		/// <param name="msg">The message identifier.</param>
		/// <param name="wparam">The first message parameter.</param>
		/// <param name="lparam">The second message parameter.</param>
		/// <param name="plresult">Receives the result of the message processing.</param>
		[HandleProcessCorruptedStateExceptions, SecurityCritical]
		public int TxSendMessage(uint msg, IntPtr wparam, IntPtr lparam, out IntPtr plresult)
		{
			// The result is cleared first, so callers read zero when the instance is disposed and
			// E_FAIL is returned.
			plresult=default; return m_objITextServices_VTable!=null ? m_objITextServices_VTable.TxSendMessage(m_pTextServices, msg, wparam, lparam, out plresult) : Win32.E_FAIL;
		}
		/// <summary>Method to be called by the current instance to send a message to the message queue of the text element.</summary>
		/// <param name="msg">The message identifier.</param>
		/// <param name="wparam">The first message parameter.</param>
		/// <param name="lparam">The second message parameter.</param>
		/// <param name="plresult">Receives the result of the message processing.</param>
		public void SendMessage(uint msg, IntPtr wparam, IntPtr lparam, out IntPtr plresult)
		{
			// Unlike TxSendMessage, this throws on any failed HRESULT.
			Win32.ProcessHR(TxSendMessage(msg, wparam, lparam, out plresult));
		}
		/// <summary>Method to be called by the current instance to send a message to the message queue of the text element.</summary>
		/// <param name="msg">The message identifier.</param>
		/// <param name="wparam">The first message parameter.</param>
		/// <param name="lparam">The second message parameter.</param>
		public IntPtr SendMessage(uint msg, IntPtr wparam, IntPtr lparam)
		{
			SendMessage(msg, wparam, lparam, out IntPtr pResult);
			return pResult;
		}

		/// <summary>Method to be called by the current instance to send a message to the message queue of the text element and return the received parameters as T structures.</summary>
		/// <typeparam name="TWparam">The structure type received through the first message parameter.</typeparam>
		/// <typeparam name="TLparam">The structure type received through the second message parameter.</typeparam>
		/// <param name="msg">The message identifier.</param>
		/// <param name="wparam">Receives the structure written to the first message parameter.</param>
		/// <param name="lparam">Receives the structure written to the second message parameter.</param>
		public IntPtr SendMessage<TWparam, TLparam>(uint msg, out TWparam wparam, out TLparam lparam)
		{
			// Both buffers are allocated uninitialised. The message must fill them, because their
			// contents are read back whatever the reply was.
			int intWparamByteSize=Marshal.SizeOf(typeof(TWparam)), intLparamByteSize=Marshal.SizeOf(typeof(TLparam));
			IntPtr pWparam=Marshal.AllocHGlobal(intWparamByteSize), pLparam=Marshal.AllocHGlobal(intLparamByteSize);
			try
			{
				IntPtr pResult=SendMessage(msg, pWparam, pLparam);
				wparam=(TWparam)Marshal.PtrToStructure(pWparam, typeof(TWparam)); lparam=(TLparam)Marshal.PtrToStructure(pLparam, typeof(TLparam));
				return pResult;
			}
			finally
			{
				if(pWparam!=IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pWparam);
					pWparam=IntPtr.Zero;
				}
				if(pLparam!=IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pLparam);
					pLparam=IntPtr.Zero;
				}
			}
		}
		#endregion


		#region '<TextBox>.Load(<See cref="Stream"/>)' and '<TextBox>.Save(<See cref="Stream"/>)' methods
		private int StreamInOutInternal(uint msg, NativeMethods.EDITSTREAM objEditStream, TXTSF intFormat)
		{
			// The format flags go in the wParam, and a native copy of EDITSTREAM goes in the
			// lParam. That copy is read back to pick up the error field the engine sets.
			IntPtr pwParam=new IntPtr((uint)intFormat), pEditStream=Win32.Marshal_AllocHGlobal(ref objEditStream);
			try
			{
				IntPtr pResult=SendMessage(msg, pwParam, pEditStream);
				objEditStream=(NativeMethods.EDITSTREAM)Marshal.PtrToStructure(pEditStream, typeof(NativeMethods.EDITSTREAM));
				uint intError=objEditStream.dwError;
				// Any error reported by the stream callback or the engine becomes an exception,
				// even if the message itself succeeded.
				if(intError!=0) throw new ApplicationException(string.Format("Failed with error code '{0}'!", intError));
				// The message result is the number of characters or bytes transferred, and is
				// truncated to 32 bits.
				return pResult.ToInt32();
			}
			finally
			{
				if(pEditStream!=IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pEditStream);
					pEditStream=IntPtr.Zero;
				}
			}
		}
		/// <summary>Replaces the contents of the text element with the contents of the given stream.</summary>
		/// <param name="objStream">The stream containing the data that will be loaded into the text element.</param>
		/// <param name="intFormat">Specifies the format of the input. This parameter must have one of the values defined by the enumeration <see cref="T:SF"/>. If the foreground of the saved element is truncated to start at the selection start or end point, this value must be combined with the <b>SFF_SELECTION</b> flag using the <b>OR</b> operator. </param>
		/// <returns>Returns the number of bytes read from the stream.</returns>
		public int Load(Stream objStream, TXTSF intFormat=TXTSF.SF_RTF)
		{
			// The callback delegate is a local closure. It is only referenced during the
			// synchronous SendMessage, which keeps it alive for the call.
			NativeMethods.EDITSTREAM objEditStream=new NativeMethods.EDITSTREAM
			{
				dwCookie=IntPtr.Zero, dwError=0, pfnCallback=new NativeMethods.EDITSTREAMCALLBACK(DoLoadCallback)
			}; return StreamInOutInternal((uint)User32.WM.USER+73, objEditStream, intFormat);
			uint DoLoadCallback(IntPtr dwCookie, IntPtr pbBuff, int cb, out int pcb)
			{
				// Returning a count of zero tells the engine the input has ended.
				pcb=(int)StreamUtility.Read(objStream, pbBuff, 0, cb); return Win32.S_OK;
			}
		}
		/// <summary>Copies the contents of the text element to the specified stream using the specified File Format.</summary>
		/// <param name="objStream">The stream that receives the information.</param>
		/// <param name="intFormat">Specifies the format for the output. This parameter must have one of the values defined by the enumeration <see cref="T:SF"/>. If the foreground of the saved element is truncated to start at the selection start or end point, this value must be combined with the <b>SFF_SELECTION</b> flag using the <b>OR</b> operator. </param>
		/// <returns>Returns the number of bytes written to the stream.</returns>
		public int Save(Stream objStream, TXTSF intFormat=TXTSF.SF_RTF)
		{
			NativeMethods.EDITSTREAM objEditStream=new NativeMethods.EDITSTREAM
			{
				dwCookie=IntPtr.Zero, dwError=0, pfnCallback=new NativeMethods.EDITSTREAMCALLBACK(DoSaveCallback)
			}; return StreamInOutInternal((uint)User32.WM.USER+74, objEditStream, intFormat);
			uint DoSaveCallback(IntPtr dwCookie, IntPtr pbBuff, int cb, out int pcb)
			{
				// The whole buffer is reported as written, because the stream write either
				// completes or throws.
				StreamUtility.Write(objStream, pbBuff, 0, cb); pcb=cb; return Win32.S_OK;
			}
		}
		#endregion


		#region Activation & Deactivation Operations
		/// <summary>Method to be called by the current instance to activate the underlying windows user interface.</summary>
		/// <param name="rcClientInPixels">Represents a window rectangle in client coordinates, measured in pixels.</param>
		public void OnActivate(in Rectangle rcClientInPixels)
		{
			// Focus comes first, then in-place activation, then UI activation. OnDeactivate undoes
			// them in the reverse order.
			OnGotFocus();
			OnTxInPlaceActivate(rcClientInPixels);
			OnTxUIActivate();
		}
		/// <summary>Method to be called by the current instance to activate the underlying windows user interface.</summary>
		public void OnActivate()
		{
			Rectangle rcClientInPixels=GetClientRectangleInPixels();
			OnActivate(rcClientInPixels);
		}
		/// <summary>Method to be called by the current instance to deactivate the underlying windows user interface.</summary>
		public void OnDeactivate()
		{
			OnTxUIDeactivate();
			OnTxInPlaceDeactivate();
			OnLostFocus();
		}
		#endregion

		#region UI Activation (Focus)
		/// <summary>Method to be called by the current instance to notify the text element that it has the input focus.</summary>
		public void OnGotFocus()
		{
			SendMessage((uint)User32.WM.SETFOCUS, IntPtr.Zero, IntPtr.Zero);
		}
		/// <summary>Method to be called by the current instance to notify the text element that it lost the input focus.</summary>
		public void OnLostFocus()
		{
			SendMessage((uint)User32.WM.KILLFOCUS, IntPtr.Zero, IntPtr.Zero);
		}
		/// <summary>Method to be called by the current instance to make the text element visible and to enable its user interface. The server control should call this method when it becomes the active server, for example, in response to the <b>UIActivate</b> method of the associated <b>IOleClientSite</b> interface object..</summary>
		public void OnTxUIActivate()
		{
			// Activation nests. Only the first call reaches the engine, and each call must be
			// matched by OnTxUIDeactivate.
			if(SafeCounter.Increment(ref m_intUiActiveCounter)==1 && m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.OnTxUIActivate(m_pTextServices));
		}
		/// <summary>Method to be called by the current instance to return the text element to its inactive state, removing any temporary user interface elements. The server control should call this method before destroying the text element.</summary>
		public void OnTxUIDeactivate()
		{
			// Only the call that returns the count to zero deactivates the engine.
			if(SafeCounter.Decrement(ref m_intUiActiveCounter)==0 && m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.OnTxUIDeactivate(m_pTextServices));
		}
		#endregion

		#region In-Place Activation (Visible)
		/// <summary>Method to be called by the current instance to notify the text element that it is being activated.</summary>
		public void OnTxInPlaceActivate()
		{
			Rectangle rcClientInPixels=GetClientRectangleInPixels();
			OnTxInPlaceActivate(rcClientInPixels);
		}
		/// <summary>Method to be called by the current instance to notify the text element that it is being activated.</summary>
		/// <param name="rcClientInPixels">Represents a window rectangle in client coordinates, measured in pixels.</param>
		public void OnTxInPlaceActivate(in Rectangle rcClientInPixels)
		{
			// In-place activation is counted so that drag-and-drop and explicit activation can
			// overlap. Only the first activation passes the client rectangle to the engine.
			if(SafeCounter.Increment(ref m_intInPlaceActiveCounter)==1 && m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.OnTxInPlaceActivate(m_pTextServices, new Win32.RECT(rcClientInPixels)));
		}
		/// <summary>Gets a value indicating whether this instance is currently marked as in place active.</summary>
		[Browsable(false)]
		public bool IsInPlaceActive
		{
			get
			{
				return SafeCounter.Get(ref m_intInPlaceActiveCounter)>0;
			}
		}
		/// <summary>Method to be called by the current instance to notify the text element that it has released any critical resources like the device context. You must call this method when you want to suspend the text element because the underlying window is about to close.</summary>
		public void OnTxInPlaceDeactivate()
		{
			// The engine is deactivated and the caret destroyed only when the last activation is
			// released.
			if(SafeCounter.Decrement(ref m_intInPlaceActiveCounter)==0)
			{
				if(m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.OnTxInPlaceDeactivate(m_pTextServices));
				Host.TxShowCaret(false);
				Win32.ProcessHR(Host.TxDestroyCaret());
			}
		}
		#endregion
			

		#region Timer Operations
		/// <summary>Method to be called by the current instance to forward a timer notification to the text element.</summary>
		/// <param name="idTimer">Represents the timer identifier.</param>
		public void OnTimer(uint idTimer)
		{
			// The engine uses timers it asked the host to create, so the host forwards their ticks
			// here. Failures are ignored.
			TxSendMessage((uint)User32.WM.TIMER, (IntPtr)idTimer, IntPtr.Zero, out _);
		}
		#endregion

		#region Drawing Operations
		/// <summary>Method to be called to create an '<see cref="T:System.IntPtr"/>' containing an enhanced metafile with the result of the operation '<see cref="M:Privivan.Drawing.RichText.TextServices.TxDraw(System.Drawing.Graphics,System.Drawing.Rectangle@,Privivan.Drawing.RichText.TextServices.TxDraw.TXTVIEW)"/>'.</summary>
		/// <param name="objGraphics">Represents the parent graphics needed to determine the correct DPI scaling.</param>
		/// <param name="rcBoundsInScaleUnits">Represents the rectangle bounds of the metafile in scale units.</param>
		/// <param name="intUnit">Represents the scale unit type of the rectangle.</param>
		/// <param name="intViewState">Specifies the view state of the text element to be used when drawing the enhanced metafile.</param>
		/// <returns>Returns an '<see cref="T:System.IntPtr"/>' containing an enhanced metafile instance. The parent of this instance must become responsable for freeing it using the native '<i>DeleteEnhMetaFile</i>' opportunely.</returns>
		public IntPtr CreateEnhMetafile(Graphics objGraphics, in RectangleF rcBoundsInScaleUnits, EScaleUnit intUnit, TXTVIEW intViewState=TXTVIEW.TXTVIEW_ACTIVE)
		{
			RectangleF rcBounds=ScaleUnitUtility.Convert(rcBoundsInScaleUnits, intUnit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics));
			// The width and height are padded by 1.5 before truncation so that fractional sizes
			// are not clipped. A width of 10.4 px becomes 11, and 10.6 becomes 12. X and Y are
			// truncated toward zero.
			Rectangle rcRounded=new Rectangle((int)(rcBounds.X-0.0f), (int)(rcBounds.Y-0.0f), (int)(rcBounds.Width+1.5f), (int)(rcBounds.Height+1.5f));
			// The metafile is sized in pixels so that the pixel rectangle passed to TxDraw maps
			// onto it directly.
			using(Metafile objMetafile=MetafileFactory.CreateMetafile(objGraphics, rcRounded.Size, EScaleUnit.Pixel, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual))
			{
				using(Graphics objMetafileGraphics=Graphics.FromImage(objMetafile))
				{
					// The metafile's DPI is aligned with the parent Graphics before drawing, so
					// that pixel units inside it measure the same as on the target.
					MetafileUtility.AdjustDpi(objMetafile, objGraphics);
					objMetafileGraphics.PageUnit=GraphicsUnit.Pixel;
					// The same rectangle serves as both bounds and clip, so nothing outside the
					// metafile frame is drawn. The intViewState argument is not used here, and the
					// drawing always uses TXTVIEW_ACTIVE.
					TxDraw(objMetafileGraphics, rcRounded, rcRounded, TXTVIEW.TXTVIEW_ACTIVE);
				}
				// The handle is taken before the Metafile is disposed. The caller then owns it and
				// must free it with DeleteEnhMetaFile.
				return objMetafile.GetHenhmetafile();
			}
		}
		/// <summary>Method to be called to draw the metafile.</summary>
		/// <param name="objGraphics">The output.</param>
		/// <param name="hEnhMetafile">An enhanced metafile handle.</param>
		/// <param name="rcBoundsInScaleUnits">Represents the rectangle bounds of the metafile in scale units.</param>
		/// <param name="rcClipRectangleInScaleUnits">>Represents an optional clipping rectangle to be used when playing the underlying metafile.</param>
		/// <param name="intUnit">Represents the scale unit type of the rectangle.</param>
		public void DrawEnhMetafileInScaleUnits(Graphics objGraphics, IntPtr hEnhMetafile, RectangleF rcBoundsInScaleUnits, in RectangleF rcClipRectangleInScaleUnits, EScaleUnit intUnit)
		{
			if(rcBoundsInScaleUnits.Width>0 && rcBoundsInScaleUnits.Height>0)
			{
				RectangleF rcBounds=ScaleUnitUtility.Convert(rcBoundsInScaleUnits, intUnit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics));
				// Here the size is truncated without padding, unlike CreateEnhMetafile, so
				// playback bounds can be up to one pixel smaller than the recorded frame.
				Rectangle rcBoundsRounded=new Rectangle((int)(rcBounds.X-0.0f), (int)(rcBounds.Y-0.0f), (int)(rcBounds.Width+0.0f), (int)(rcBounds.Height+0.0f));
				Rectangle rcClipRoundedInPixels=Rectangle.Round(ScaleUnitUtility.Convert(rcClipRectangleInScaleUnits, intUnit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics)));
				EScaleUnit intOutputUnit=ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
				// If the Graphics already works in the caller's unit, or no ratio between the
				// units is known, the pixel rectangles are played back without any extra scaling.
				if(intOutputUnit==intUnit || !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intOutputUnit, out SizeF szRatio))
				{
					DrawEnhMetafile(objGraphics, hEnhMetafile, rcBoundsRounded, rcClipRoundedInPixels);
					return;
				}
				// This scales only the local copy of the bounds, and that copy is not read
				// afterwards. The pixel rectangles computed above are what get drawn.
				rcBoundsInScaleUnits.ScaleF(ref szRatio);
				// The page scale is undone so that the pixel rectangles land in device pixels. The
				// matching ScaleTransform after the draw puts the caller's transform back. An
				// exception in between would leave the transform scaled.
				objGraphics.ScaleTransform(1.0f/szRatio.Width, 1.0f/szRatio.Height, MatrixOrder.Prepend);
				DrawEnhMetafile(objGraphics, hEnhMetafile, rcBoundsRounded, rcClipRoundedInPixels);
				objGraphics.ScaleTransform(szRatio.Width, szRatio.Height, MatrixOrder.Prepend);
			}
		}
		/// <summary>Method to be called to draw the metafile.</summary>
		/// <param name="objGraphics">The output.</param>
		/// <param name="hEnhMetafile">An enhanced metafile handle.</param>
		/// <param name="rcBoundsInPixels">Represents the rectangle bounds of the metafile in pixels.</param>
		/// <param name="rcClipRectangleInPixels">Represents an optional clipping rectangle to be used when playing the underlying metafile.</param>
		public void DrawEnhMetafile(Graphics objGraphics, IntPtr hEnhMetafile, Rectangle rcBoundsInPixels, Rectangle rcClipRectangleInPixels)
		{
			if(rcBoundsInPixels.Width>0 && rcBoundsInPixels.Height>0)
			{
				// The user transform is kept as a matrix and replayed through GDI's world
				// transform. GDI+ transforms do not apply to raw HDC calls, so GDI has to carry
				// it.
				using(Matrix objUserTransform=objGraphics.Transform)
				{
					// The GDI+ transform is reset before GetHdc so it is not baked into the HDC as
					// well, which would apply it twice. It is restored from objUserTransform at
					// the end.
					objGraphics.ResetTransform();
					IntPtr hDC=objGraphics.GetHdc();
					try
					{
						// SaveDC lets RestoreDC undo every DC change made below, including clip,
						// mode and transform, in one step.
						int intSaveState=Win32.SaveDC(hDC);
						// A rotated transform cannot be represented as a rectangular clip, so
						// clipping is skipped when any rotation is present.
						bool bRotated=!MatrixExtension.GetRotationAngle(objUserTransform).IsZero();
						// The ADVANCED graphics mode is required before SetWorldTransform will
						// accept a transform.
						Win32.GM intOldMode=Win32.SetGraphicsMode(hDC, Win32.GM.ADVANCED);
						Win32.XFORM xParentTransform=Win32.GetWorldTransform(hDC);
						Win32.XFORM xUserTransform=new Win32.XFORM(objUserTransform);
						IntPtr hRgn=Win32.CreateRectRgn(rcClipRectangleInPixels);
						// Any clip region already on the DC is intersected in, so the playback
						// never draws outside the area the caller's Graphics allowed. The copy
						// returned by TryGetClipRgn is freed right away.
						if(Win32.TryGetClipRgn(hDC, out IntPtr hOldClipRgn))
						{
							Win32.CombineRgnWith(hRgn, hOldClipRgn, Win32.COMBINE_RGN.AND);
							Win32.DeleteObject(hOldClipRgn);
							hOldClipRgn=IntPtr.Zero;
						}
						// The clip rectangle is in untransformed pixels, so it is moved into
						// device space by the same user transform that the playback will use.
						IntPtr hTransformedRgn=Win32.TransformRgn(hRgn, xUserTransform);
						// SelectClipRgn copies the region into the DC, so both region handles can
						// be deleted straight after selecting.
						if(!bRotated) Win32.SelectClipRgn(hDC, hTransformedRgn);
						if(hRgn!=IntPtr.Zero)
						{
							Win32.DeleteObject(hRgn);
							hRgn=IntPtr.Zero;
						}
						if(hTransformedRgn!=IntPtr.Zero)
						{
							Win32.DeleteObject(hTransformedRgn);
							hTransformedRgn=IntPtr.Zero;
						}
						// The world transform is set only after the clip is selected, because clip
						// regions are in device coordinates and are not affected by the world
						// transform.
						Win32.SetWorldTransform(hDC, xUserTransform);
						Win32.PlayEnhMetaFile(hDC, hEnhMetafile, new Win32.RECT(rcBoundsInPixels));
						// The parent transform and the old mode are restored before RestoreDC.
						// RestoreDC also undoes the clip, so the HDC goes back to GDI+ in its
						// original state.
						Win32.SetWorldTransform(hDC, xParentTransform);
						Win32.SetGraphicsMode(hDC, intOldMode);
						Win32.RestoreDC(hDC, intSaveState);
					}
					finally
					{
						if(hDC!=IntPtr.Zero)
						{
							objGraphics.ReleaseHdc(hDC);
							hDC=IntPtr.Zero;
						}
					}
					// The user transform is put back only after ReleaseHdc, because GDI+ state
					// must not be changed while the HDC is taken.
					objGraphics.Transform=objUserTransform;
				}
			}
		}
		/// <summary>Method to be called to draw the text element on the current device context. This method does not draw borders, frames, or scroll bars. This method cannot draw off the screen. This method does not suport metafile devices.</summary>
		/// <param name="objGraphics">Represents the device context that receives the drawing. The interposable underlying device context is automatically retrieved by the internal '<see cref="M:System.Drawing.Graphics.GetHdc"/>' and '<see cref="M:System.Drawing.Graphics.ReleaseHdc(System.IntPtr)"/>' methods.</param>
		/// <param name="rcBoundsInPixels">Represents the client rectangle of the text element relative to the device context in which it is drawn, in device units. The text element is not clipped to this rectangle.</param>
		/// <param name="intViewState">Specifies the view state of the text element to draw.</param>		
		public void TxDraw(Graphics objGraphics, in Rectangle rcBoundsInPixels, TXTVIEW intViewState=TXTVIEW.TXTVIEW_ACTIVE)
		{
			TxDraw(objGraphics, rcBoundsInPixels, rcBoundsInPixels, intViewState);
		}
		/// <summary>Method to be called to draw the text element on the current device context. This method does not draw borders, frames, or scroll bars. This method cannot draw off the screen. This method does not suport metafile devices.</summary>
		/// <param name="objGraphics">Represents the device context that receives the drawing. The interposable underlying device context is automatically retrieved by the internal '<see cref="M:System.Drawing.Graphics.GetHdc"/>' and '<see cref="M:System.Drawing.Graphics.ReleaseHdc(System.IntPtr)"/>' methods.</param>
		/// <param name="rcBoundsInPixels">Represents the client rectangle of the text element relative to the device context in which it is drawn, in device units. The text element is not clipped to this rectangle.</param>
		/// <param name="rcClipRectangleInPixels">Specifies an optional clipping rectangle to be used when drawing the underlying element. If <i>rcClipRectangleInPixels</i> is null, the client rectangle will be used.</param>
		/// <param name="intViewState">Specifies the view state of the text element to draw.</param>		
		public void TxDraw(Graphics objGraphics, in Rectangle rcBoundsInPixels, Rectangle rcClipRectangleInPixels, TXTVIEW intViewState=TXTVIEW.TXTVIEW_ACTIVE)
		{
			// A clip with no area means nothing can be drawn, so the call returns before taking an
			// HDC.
			if(rcBoundsInPixels.Width>0 && rcBoundsInPixels.Height>0 && rcClipRectangleInPixels.Width>0 && rcClipRectangleInPixels.Height>0)
			{
				using(Matrix objUserTransform=objGraphics.Transform)
				{					
					// GetHdcEx hands back a saved-state token, and RestoreDC in the finally block
					// uses it to remove the clip added here even if drawing fails.
					IntPtr hDC=Win32.GetHdcEx(objGraphics, Win32.EHdcExOptions.DCX_CACHE|Win32.EHdcExOptions.DCX_CLIPCHILDREN|Win32.EHdcExOptions.DCX_CLIPSIBLINGS, out int intState);
					try
					{
						IntPtr hRgn=Win32.CreateRectRgn(rcClipRectangleInPixels);	
						// The clip is given in the caller's transformed space, while the HDC works
						// in device pixels. The region is therefore moved by the user transform
						// before it is selected.
						IntPtr hTransformedRgn=Win32.TransformRgn(hRgn, new Win32.XFORM(objUserTransform));
						// Combining with AND narrows any clip already on the DC instead of
						// replacing it.
						Win32.ExtSelectClipRgn(hDC, hTransformedRgn, Win32.COMBINE_RGN.AND);
						Win32.DeleteObject(hRgn);
						Win32.DeleteObject(hTransformedRgn);
						if(Win32.TryGetClipRgn(hDC, out IntPtr hClipRgn))
						{
							// A complex clip region is replaced by its bounding box, so the engine
							// always sees a simple rectangle clip. This can widen the clip to that
							// box.
							if(Win32.GetRgnBox(hClipRgn, out Win32.RECT rcExtent)==Win32.REGION_RESULT.COMPLEXREGION) Win32.SelectClipRect(hDC, ref rcExtent);
							Win32.DeleteObject(hClipRgn);
						}
						TxDraw(hDC, rcBoundsInPixels, rcClipRectangleInPixels, intViewState);
					}
					finally
					{
						Win32.RestoreDC(hDC, intState);
						if(hDC!=IntPtr.Zero)
						{
							objGraphics.ReleaseHdc(hDC);
							hDC=IntPtr.Zero;
						}
					}
				}
			}
		}
		/// <summary>Method to be called to draw the text element on the current device context. This method does not draw borders, frames, or scroll bars. This method cannot draw off the screen. This method does not suport metafile devices.</summary>
		/// <param name="hDC">Represents the device context that receives the drawing.</param>
		/// <param name="rcBoundsInPixels">Represents the client rectangle of the text element relative to the device context in which it is drawn, in device units. The text element is not clipped to this rectangle.</param>
		/// <param name="rcClipRectangleInPixels">Specifies an optional clipping rectangle to be used when drawing the underlying element. If <i>rcClipRectangleInPixels</i> is null, the client rectangle will be used.</param>
		/// <param name="intViewState">Specifies the view state of the text element to draw.</param>
		public void TxDraw(IntPtr hDC, in Rectangle rcBoundsInPixels, Rectangle rcClipRectangleInPixels, TXTVIEW intViewState=TXTVIEW.TXTVIEW_ACTIVE)
		{
			// Drawing is skipped entirely after disposal, when the vtable has been cleared.
			if(rcBoundsInPixels.Width>0 && rcBoundsInPixels.Height>0 && m_objITextServices_VTable!=null)
			{
				// The clip passed in is a copy, so it is narrowed to the bounds here without
				// affecting the caller. A clip that does not overlap the bounds becomes empty.
				rcClipRectangleInPixels.Intersect(rcBoundsInPixels);
				Win32.ProcessHR(m_objITextServices_VTable.TxDraw(m_pTextServices, DVASPECT.DVASPECT_CONTENT, 0, IntPtr.Zero, IntPtr.Zero, hDC, IntPtr.Zero, new Win32.RECT(rcBoundsInPixels), IntPtr.Zero, new Win32.RECT(rcClipRectangleInPixels), IntPtr.Zero, 0, intViewState));
			}
		}
		/// <summary>Method to be called to establish a preferred width or height for the text element. This is typically used to calculate the preferred size of the control.</summary>
		/// <param name="objGraphics">Represents the device context for which the natural size will be set.</param>
		/// <param name="rcBoundsInScaleUnits">Represents the client rectangle of the text element relative to the device context in which it is drawn, in the scale units specified by <i>intUnit</i>. The text element is not clipped to this rectangle.</param>
		/// <param name="rcClipRectangleInScaleUnits">Specifies an optional clipping rectangle to be used when drawing the underlying element given also in scale units. If <i>rcClipRectangleInPixels</i> is null, the client rectangle (<i>rcBoundsInPixels</i>) will be used.</param>
		/// <param name="intUnit">Represents the scale unit type of the rectangle.</param>
		/// <param name="intViewState">Specifies the view state of the text element to draw using the metafile.</param>
		public void TxDrawInScaleUnits(Graphics objGraphics, RectangleF rcBoundsInScaleUnits, in RectangleF rcClipRectangleInScaleUnits, EScaleUnit intUnit, TXTVIEW intViewState=TXTVIEW.TXTVIEW_ACTIVE)
		{
			if(rcBoundsInScaleUnits.Width>0 && rcBoundsInScaleUnits.Height>0)
			{
				// Both rectangles are rounded to whole pixels here, unlike the metafile path,
				// which truncates.
				Rectangle rcBoundsInPixels=Rectangle.Round(ScaleUnitUtility.Convert(rcBoundsInScaleUnits, intUnit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics)));
				Rectangle rcClipRectangleInPixels=Rectangle.Round(ScaleUnitUtility.Convert(rcClipRectangleInScaleUnits, intUnit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics)));
				EScaleUnit intOutputUnit=ScaleUnitUtility.FromGraphicsUnit(objGraphics.PageUnit);
				if(intOutputUnit==intUnit || !ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), intUnit, intOutputUnit, out SizeF szRatio))
				{
					TxDraw(objGraphics, rcBoundsInPixels, rcClipRectangleInPixels, intViewState);
					return;
				}
				// This scales only the local copy of the bounds, and that copy is not read
				// afterwards. The pixel rectangles above are what TxDraw receives.
				rcBoundsInScaleUnits.ScaleF(ref szRatio);
				// The Graphics is scaled so that the pixel rectangles draw as device pixels, and
				// the ScaleTransform after TxDraw restores it. Both use Prepend so the two calls
				// cancel exactly.
				objGraphics.ScaleTransform(1.0f/szRatio.Width, 1.0f/szRatio.Height, MatrixOrder.Prepend);
				TxDraw(objGraphics, rcBoundsInPixels, rcClipRectangleInPixels, intViewState);
				objGraphics.ScaleTransform(szRatio.Width, szRatio.Height, MatrixOrder.Prepend);
			}
		}
		#endregion


		#region Client-Area Dimensions Operations
		private Rectangle GetClientRectangleInPixels()
		{
			Win32.ProcessHR(Host.TxGetClientRectInPixels(out Win32.RECT rcClientInPixels));
			return rcClientInPixels.ToRectangle();
		}
		#endregion

		#region Hit-Testing Operations
		public TXTHITRESULT TxQueryHitPoint(IntPtr hDC, in Rectangle rcClient, in Point pntClientLocation)
		{
			// Points outside the client area are reported as NOHIT without asking the engine.
			if(rcClient.Width>0 && rcClient.Height>0 && rcClient.Contains(pntClientLocation) && m_objITextServices_VTable!=null)
			{
				Win32.ProcessHR(m_objITextServices_VTable.TxQueryHitPoint(m_pTextServices, DVASPECT.DVASPECT_CONTENT, 0, IntPtr.Zero, IntPtr.Zero, hDC, IntPtr.Zero, new Win32.RECT(rcClient), pntClientLocation.X, pntClientLocation.Y, out TXTHITRESULT intHitResult));
				return intHitResult;
			}
			return TXTHITRESULT.TXTHITRESULT_NOHIT;
		}
		/// <summary>Method to be called by the current instance to determine which part of the text element lies at the specified client location.</summary>
		/// <param name="pntClientLocation">Represents the location to test in client coordinates, measured in pixels.</param>
		public TXTHITRESULT TxQueryHitPoint(in Point pntClientLocation)
		{
			Rectangle rcClient=GetClientRectangleInPixels();
			if(rcClient.Width>0 && rcClient.Height>0 && rcClient.Contains(pntClientLocation))
			{
				// A DC is taken from the host only when the point is inside the client area, and
				// it is always released.
				IntPtr hDC=Host.TxGetDC();
				try
				{
					return TxQueryHitPoint(hDC, rcClient, pntClientLocation);
				}
				finally
				{
					if(hDC!=IntPtr.Zero)
					{
						Host.TxReleaseDC(hDC);
						hDC=IntPtr.Zero;
					}
				}
			}
			return TXTHITRESULT.TXTHITRESULT_NOHIT;
		}
		#endregion

		#region Notifications
		/// <summary>Method to be called by the current instance to notify the text element that the size of the client rectangle has been changed.</summary>
		public void OnLayoutChanged()
		{
			// Both the extent and the client rectangle are flagged, so the engine re-queries the
			// host for both.
			Notify(TXTBIT.TXTBIT_EXTENTCHANGE|TXTBIT.TXTBIT_CLIENTRECTCHANGE);
		}
		/// <summary>Method to be called by the current instance to notify the text element that it has to request an automatic resize.</summary>
		public void RequestResize()
		{
			SendMessage((uint)User32.WM.REQUESTRESIZE, IntPtr.Zero, IntPtr.Zero);
		}
		/// <summary>Gets or sets the event mask for an rich-text element.</summary>
		public ENM EnabledEvents
		{
			get
			{
				// The event mask is the message result, and the ENM flags fit in 32 bits.
				return (ENM)(uint)SendMessage((uint)User32.WM.GETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
			}
			set
			{
				SendMessage((uint)User32.WM.SETEVENTMASK, IntPtr.Zero, (IntPtr)(uint)value);
			}
		}
		#endregion


		#region Zoom Operations
		/// <summary>Method to be called by the current instance to set the zoom ratio of the associated rich-text element.</summary>
		/// <param name="fltZoom">The new zoom value, expected within the range ['<see cref="F:Privivan.Drawing.RichText.TextServices.MinimumZoom"/>', '<see cref="F:Privivan.Drawing.RichText.TextServices.MaximumZoom"/>'].</param>
		public void SetZoom(float fltZoom)
		{
			// A zoom of exactly one sends zero for both numerator and denominator, which the
			// engine takes as "no zoom". This matches the getter, which maps a 0/0 reply back to
			// NoZoom.
			if(fltZoom==NoZoom) SendMessage((uint)User32.WM.USER+225, IntPtr.Zero, IntPtr.Zero);
			else
			{
				// Any other zoom is sent as a fraction over a fixed denominator of 1000. For
				// example, 1.5 becomes 1500/1000 and 1/64 becomes 15.625, which rounds up to
				// 16/1000.
				float fltNumerator=(1000*fltZoom);
				// Rounding up keeps a small positive zoom from turning into a zero numerator.
				int intNumerator=(int)Math.Ceiling(fltNumerator);
				// Rounding up could push values just above the maximum over 64000. For example,
				// 64.0003 gives a ceiling of 64001, so the floor (64000) is used instead and the
				// fraction stays at or below 64/1.
				if(intNumerator>64000) intNumerator=(int)Math.Floor(fltNumerator);
				SendMessage((uint)User32.WM.USER+225, new IntPtr(intNumerator), new IntPtr(1000));
			}
		}
		/// <summary>Gets or sets the zoom ratio of the associated rich-text element.</summary>
		public float Zoom
		{
			get
			{
				// Both halves of the ratio come back through pointers that SendMessage<,>
				// allocates and reads back as ints.
				SendMessage<int, int>((uint)User32.WM.USER+224, out int intNumerator, out int intDenominator);
				// The engine reports 0/0 when no zoom was ever set, and dividing would give NaN,
				// so this case is mapped to NoZoom.
				if(intNumerator==0 && intDenominator==0) return NoZoom;
				return (float)intNumerator/(float)intDenominator;
			}
			set
			{
				SetZoom(value);
			}
		}
		#endregion


		#region Property Bit Manipulation
		/// <summary>Method to be called by the current instance to have the the underlying text element notify the underlying Windows Forms control for changes to its properties.</summary>
		/// <param name="dwBits">Indicates which properties have changed. This parameter can be a set of '<see cref="F:Privivan.Drawing.RichText.TXTBIT.TXTBIT_ALL_NOTIFICATIONS"/>' flags. The '<see cref="F:Privivan.Drawing.RichText.TXTBIT.TXTBIT_VIEWINSETCHANGE"/>' flag must be set only when the view inset changes.</param>
		public void Notify(TXTBIT dwBits)
		{
			// Notify sends only notification bits. While initializing it is a no-op, and EndInit
			// does not replay these notifications.
			dwBits&=TXTBIT.TXTBIT_ALL_NOTIFICATIONS;
			if(!IsInitializing) OnTxPropertyBitsChange(dwBits, dwBits);
		}
		/// <summary>Method to be called by the current instance to notify the text element that one or more property bits have changed the specified property bits to new values.</summary>
		/// <param name="dwMask">Indicates which properties have changed. This parameter can be a set of the '<see cref="F:Privivan.Drawing.RichText.TXTBIT.TXTBIT_ALL_PROPERTIES"/>' values.</param>
		/// <param name="dwBits">New values for the properties specified by <i>dwMask</i>. If a bit in <i>dwMask</i> is one, the corresponding bit in this parameter contains the new value of the property. This parameter can be a set of the <b>TXTBIT_XXX</b> property values.</param>
		public void SetPropertyBits(TXTBIT dwMask, TXTBIT dwBits)
		{
			// Only recognised property bits pass, so notification bits in dwMask are dropped.
			dwMask&=TXTBIT.TXTBIT_ALL_PROPERTIES; dwBits&=TXTBIT.TXTBIT_ALL_PROPERTIES;
			OnTxPropertyBitsChange(dwMask, dwBits);
		}
		/// <summary>Method to be called by the current instance to notify the text element that one or more property bits have changed the specified property bits to new values.</summary>
		/// <param name="dwMask">Indicates which properties have changed. This parameter can be a set of the '<see cref="F:Privivan.Drawing.RichText.TXTBIT.TXTBIT_ALL_PROPERTIES"/>' values.</param>
		/// <param name="dwBits">New values for the properties specified by <i>dwMask</i>. If a bit in <i>dwMask</i> is one, the corresponding bit in this parameter contains the new value of the property. This parameter can be a set of the <b>TXTBIT_XXX</b> property values.</param>
		public void OnTxPropertyBitsChange(TXTBIT dwMask, TXTBIT dwBits)
		{
			if(m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.OnTxPropertyBitsChange(m_pTextServices, dwMask, dwBits));
		}
		#endregion


		#region Cursor Operations
		/// <summary>Method to be called by the current instance to notify the text element about a new cursor location.</summary>
		/// <param name="hDC">Represents the device context whose client rectangle is used to compute the cursor position.</param>
		/// <param name="pntLocation">Represents the horizontal and vertical position where to change the cursor.</param>
		/// <param name="bIsLocationInScreenCoordinates">Indicates whether the <i>pntLocation</i> parameter represents a local client point or a global screen point.</param>
		public void OnTxSetCursor(IntPtr hDC, Point pntLocation, bool bIsLocationInScreenCoordinates=false)
		{
			if(m_objITextServices_VTable!=null)
			{
				Win32.POINT pntLocationTranslated=new Win32.POINT(pntLocation);
				// A screen point is converted to client coordinates first. If that fails, an
				// exception is thrown rather than placing the cursor at the wrong spot.
				if(bIsLocationInScreenCoordinates && !Host.TxScreenToClientInPixels(ref pntLocationTranslated)) throw new ArgumentException("Unable to convert from screen to client coordinates!", nameof(bIsLocationInScreenCoordinates));
				Win32.ProcessHR(Host.TxGetClientRectInPixels(out Win32.RECT rcClient));
				Win32.ProcessHR(m_objITextServices_VTable.OnTxSetCursor(m_pTextServices, DVASPECT.DVASPECT_CONTENT, 1, IntPtr.Zero, IntPtr.Zero, hDC, IntPtr.Zero, rcClient, pntLocationTranslated.x, pntLocationTranslated.y));
			}
		}
		/// <summary>Method to be called by the current instance to notify the text element about a new cursor location.</summary>
		/// <param name="pntLocation">Represents the horizontal and vertical position where to change the cursor.</param>
		/// <param name="bIsLocationInScreenCoordinates">Indicates whether the <i>pntLocation</i> parameter represents a local client point or a global screen point.</param>
		public void OnTxSetCursor(in Point pntLocation, bool bIsLocationInScreenCoordinates=false)
		{
			IntPtr hDC=Host.TxGetDC();
			try
			{
				OnTxSetCursor(hDC, pntLocation, bIsLocationInScreenCoordinates);
			}
			finally
			{
				if(hDC!=IntPtr.Zero)
				{
					Host.TxReleaseDC(hDC);
					hDC=IntPtr.Zero;
				}
			}
		}
		#endregion


		#region Ole Operations
		/// <summary>Method to be called by the current instance to return an '<see cref="T:Privivan.Windows.Win32.NativeMethods.IOleDropTarget"/>' interface that can be called when an OLE drag-and-drop operation occurs.</summary>
		/// <param name="ppDropTarget">A pointer to an '<see cref="T:Privivan.Windows.Win32.NativeMethods.IOleDropTarget"/>' interface used in drag-and-drop operations.</param>
		public void TxGetDropTarget(out Win32.IOleDropTarget ppDropTarget)
		{
			if(m_objITextServices_VTable!=null) Win32.ProcessHR(m_objITextServices_VTable.TxGetDropTarget(m_pTextServices, out ppDropTarget));
			else ppDropTarget=null;
		}
		/// <summary>Method to be called by the current instance to register this instance to accept a drag or drop operations on the specified window.</summary>
		/// <param name="hWnd">The window to register.</param>
		/// <param name="bAcceptDrop">Whether to accept the drag or drop.</param>
		public void RegisterDropTarget(IntPtr hWnd, bool bAcceptDrop)
		{
			// The cached engine drop target is registered directly on the window, so OLE calls the
			// engine without going through OnDragEnter and the other On* methods.
			if(bAcceptDrop) Win32.RegisterDragDrop(hWnd, TxDropTargetInternal);
			else Win32.RevokeDragDrop(hWnd);
		}
		#endregion

		#region Natural Size Operations
		/// <summary>Method to be called by the current instance to establish a preferred width or height for the text element. This is typically used to calculate the preferred size of the control.</summary>
		/// <param name="hDC">Represents the device context for which the natural size will be set.</param>
		/// <param name="dwMode">Specifies the method to use for determining the natural width or height. This can be one of the '<see cref="F:Privivan.Drawing.RichText.TXTNATURALSIZE.TXTNS_FITTOCONTENT"/>' constants, but can also accept in the low-word a '<see cref="F:Privivan.Drawing.RichText.TXTNS_LIMITHRESULT"/>' value used to limit the size grow.</param>
		/// <param name="szCachedNaturalSize">Specifies the proposed new size for the text element. This method overwrites this parameter with the actual natural-size of the text element given in the scale units specified by the <i>intScaleUnit</i> parameter. A '<see cref="F:Privivan.Drawing.RichText.TXTNS_FITTOCONTENTMAX"/>' value specifies the current size is intended as a maximum value, not an absolute value when in '<see cref="F:Privivan.Drawing.RichText.TXTNATURALSIZE.TXTNS_FITTOCONTENT"/>'.</param>
		/// <param name="intScaleUnit">Specifies the scaling unit used by the '<i>szCachedNaturalSize</i>' parameter.</param>		
		public SizeF TxGetNaturalSize(IntPtr hDC, TXTNATURALSIZE dwMode, SizeF szCachedNaturalSize, EScaleUnit intScaleUnit)
		{
			if(m_objITextServices_VTable!=null)
			{
				// The conversions below use 2540 units per inch, which is the HIMETRIC unit of
				// 0.01 mm. The device DPI is the scale between those units and pixels.
				Size szDpi=Win32.GetDpi(hDC);
				// Both values start at -1 and are always overwritten below. A negative input size
				// means "unconstrained" and becomes int.MaxValue.
				int intWidth=-1, intHeight=-1;
				// Pixels are converted to HIMETRIC with a ceiling division, so the width the
				// engine receives never falls below the one asked for. At 96 DPI, 100 px gives
				// (254000+95)/96 = 2646.
				if(szCachedNaturalSize.Width>=0) intWidth=Math.Min(((int)Math.Ceiling(ScaleUnitUtility.Convert(szCachedNaturalSize.Width, intScaleUnit, EScaleUnit.Pixel, new ValueDpiProvider(szDpi)))*2540+szDpi.Width-1)/szDpi.Width, int.MaxValue);
				else intWidth=int.MaxValue;
				if(szCachedNaturalSize.Height>=0) intHeight=Math.Min(((int)Math.Ceiling(ScaleUnitUtility.Convert(szCachedNaturalSize.Height, intScaleUnit, EScaleUnit.Pixel, new ValueDpiProvider(szDpi)))*2540+szDpi.Height-1)/szDpi.Height, int.MaxValue);
				else intHeight=int.MaxValue;
				// The top bit of the mode is cleared before the call, so only the low 31 bits of
				// any caller flags reach the engine.
				dwMode&=(TXTNATURALSIZE)0x7FFFFFFF;
				// Next: Force proper scale-units as requested by the natural size function, by setting the real dots-per-inch.
				Win32.MM intOldMapMode=Win32.SetMapMode(hDC, Win32.MM.ANISOTROPIC);
				// The window extent is 2540 and the viewport extent is the DPI, so one logical
				// unit equals one HIMETRIC unit on this DC. The old extents are kept so the
				// finally block can put the caller's mapping back.
				Win32.SIZE szOldWindowExtents=Win32.SetWindowExtEx(hDC, 2540, 2540), szOldViewportExtents=Win32.SetViewportExtEx(hDC, szDpi.Width, szDpi.Height);
				// The maximum extent is passed as unbounded. Only intWidth and intHeight steer the
				// result, and the engine overwrites them in place.
				try { Win32.ProcessHR(m_objITextServices_VTable.TxGetNaturalSize(m_pTextServices, DVASPECT.DVASPECT_CONTENT, hDC, IntPtr.Zero, IntPtr.Zero, dwMode, new Win32.SIZE(int.MaxValue, int.MaxValue), ref intWidth, ref intHeight)); }
				finally
				{
					// Next: Restore dots-per-inch provided originally to not break the transformation.
					Win32.SetWindowExtEx(hDC, szOldWindowExtents.Width, szOldWindowExtents.Height);
					// The viewport extent is restored after the window extent and before the map
					// mode, the reverse of how they were set.
					Win32.SetViewportExtEx(hDC, szOldViewportExtents.Width, szOldViewportExtents.Height);
					Win32.SetMapMode(hDC, intOldMapMode);
				}
				// The result is converted back to pixels with a ceiling division, so a round trip
				// can only grow. At 96 DPI, 2646 HIMETRIC gives (254016+2539)/2540 = 101 px, not
				// 100. The operands are ints, so the division truncates before the SizeF is built.
				szCachedNaturalSize=new SizeF((intWidth*szDpi.Width+2540-1)/2540, (intHeight*szDpi.Height+2540-1)/2540);
				ScaleUnitUtility.Convert(ref szCachedNaturalSize, EScaleUnit.Pixel, intScaleUnit, new ValueDpiProvider(szDpi));
				return szCachedNaturalSize;
			}
			// Once disposed, with the vtable cleared, measuring is not possible, so an exception
			// is thrown instead of returning a size.
			throw new NotSupportedException();
		}
		/// <summary>Method to be called by the current instance to establish a preferred width or height for the text element. This is typically used to calculate the preferred size of the control.</summary>
		/// <param name="dwMode">Specifies the method to use for determining the natural width or height. This can be one of the '<see cref="F:Privivan.Drawing.RichText.TXTNATURALSIZE.TXTNS_FITTOCONTENT"/>' constants, but can also accept in the low-word a '<see cref="F:Privivan.Drawing.RichText.TXTNS_LIMITHRESULT"/>' value used to limit the size grow.</param>
		/// <param name="szCachedNaturalSize">Specifies the proposed new size for the text element. This method overwrites this parameter with the actual natural-size of the text element given in the scale units specified by the <i>intScaleUnit</i> parameter. A '<see cref="F:Privivan.Drawing.RichText.TXTNS_FITTOCONTENTMAX"/>' value specifies the current size is intended as a maximum value, not an absolute value when in '<see cref="F:Privivan.Drawing.RichText.TXTNATURALSIZE.TXTNS_FITTOCONTENT"/>'.</param>
		/// <param name="intScaleUnit">Specifies the scaling unit used by the '<i>szCachedNaturalSize</i>' parameter.</param>		
		public SizeF TxGetNaturalSize(TXTNATURALSIZE dwMode, SizeF szCachedNaturalSize, EScaleUnit intScaleUnit)
		{
			IntPtr hDC=Host.TxGetDC();
			try
			{
				return TxGetNaturalSize(hDC, dwMode, szCachedNaturalSize, intScaleUnit);
			}
			finally
			{
				if(hDC!=IntPtr.Zero)
				{
					Host.TxReleaseDC(hDC);
					hDC=IntPtr.Zero;
				}
			}
		}
		#endregion

		#region Measurement
		/// <summary>Method to be called by the current instance to determine the natural/preffered dimensions of the text element for the specified width.</summary>
		/// <param name="hDC">Represents the device context for which the natural size will be set.</param>
		/// <param name="fltWidthInScaleUnit">Represents the width constraint used for the measure operation in the given scale unit. The height constrain is ignored.</param>
		/// <param name="intScaleUnit">Represents the scale unit type of the rectangle.</param>
		/// <returns>Returns a size object representing the preferred rendering size for the current text object.</returns>
		public SizeF MeasureText(IntPtr hDC, float fltWidthInScaleUnit, EScaleUnit intScaleUnit)
		{
			// A height of -1 leaves the height unconstrained, so only the width limits the wrap.
			return TxGetNaturalSize(hDC, TXTNATURALSIZE.TXTNS_FITTOCONTENT, new SizeF(fltWidthInScaleUnit, -1), intScaleUnit);
		}
		/// <summary>Method to be called by the current instance to determine the natural/preffered dimensions of the text element for the specified width.</summary>
		/// <param name="fltWidthInScaleUnit">Represents the width constraint used for the measure operation in the given scale unit. The height constrain is ignored.</param>
		/// <param name="intScaleUnit">Represents the scale unit type of the rectangle.</param>
		/// <returns>Returns a size object representing the preferred rendering size for the current text object.</returns>
		public SizeF MeasureText(float fltWidthInScaleUnit, EScaleUnit intScaleUnit)
		{
			IntPtr hDC=Host.TxGetDC();
			try
			{
				return MeasureText(hDC, fltWidthInScaleUnit, intScaleUnit);
			}
			finally
			{
				if(hDC!=IntPtr.Zero)
				{
					Host.TxReleaseDC(hDC);
					hDC=IntPtr.Zero;
				}
			}
		}
		/// <summary>Method to be called by the current instance to determine the natural/preffered dimensions of the text element for the specified width.</summary>
		/// <param name="objGraphics">Represents the graphics for which the natural size will be determined.</param>
		/// <param name="fltWidthInScaleUnit">Represents the width constraint used for the measure operation in the given scale unit. The height constrain is ignored.</param>
		/// <param name="intScaleUnit">Represents the scale unit type of the rectangle.</param>
		/// <returns>Returns a size object representing the preferred rendering size for the current text object.</returns>
		public SizeF MeasureText(Graphics objGraphics, float fltWidthInScaleUnit, EScaleUnit intScaleUnit)
		{
			IntPtr hDC=objGraphics.GetHdc();
			try
			{
				return MeasureText(hDC, fltWidthInScaleUnit, intScaleUnit);
			}
			finally
			{
				if(hDC!=IntPtr.Zero)
				{
					objGraphics.ReleaseHdc(hDC);
					hDC=IntPtr.Zero;
				}
			}
		}
		#endregion

		#region OLE operations
		/// <summary>Gets or sets a value indicating whether hyperlinks in the text control are automatically detected.</summary>
		public bool AutoDetectUrls
		{
			get
			{
				return (int)SendMessage((uint)User32.WM.GETAUTOURLDETECT, IntPtr.Zero, IntPtr.Zero)!=0;
			}
			set
			{
				// Any true value is sent as 1, and false turns URL detection off.
				SendMessage((uint)User32.WM.SETAUTOURLDETECT, value ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero);
			}
		}
		#endregion


		#region Disposing
		/// <summary>Releases all unmanaged resources used by this instance and optionally releases the managed resources.</summary>
		/// <param name="bIsDisposing">True to release both managed and unmanaged resources, false to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if(!IsDisposed)
			{
				if(bIsDisposing)
				{
					// Releases run in this order: the drop target, then the engine through the
					// factory, then the host pointer. The engine may still be holding the host
					// while it shuts down.
					if(m_objTxDropTarget!=null)
					{
						if(Marshal.IsComObject(m_objTxDropTarget)) Marshal.ReleaseComObject(m_objTxDropTarget);
						m_objTxDropTarget=null;
					}
					if(m_pTextServices!=IntPtr.Zero)
					{
						TextServicesFactory.ShutdownTextServices(m_pTextServices);
						m_pTextServices=IntPtr.Zero;
					}
					if(m_pTextHost!=IntPtr.Zero)
					{
						Marshal.Release(m_pTextHost);
						m_pTextHost=IntPtr.Zero;
					}
					if(m_objTextHost!=null)
					{
						m_objTextHost=null;
					}
					// Clearing the vtable makes later calls through this wrapper do nothing or
					// fail instead of calling into released COM objects.
					m_objITextServices_VTable=null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
