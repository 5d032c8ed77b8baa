// Stand-in for the ole32 clipboard functions (OleSetClipboard, OleGetClipboard, OleFlushClipboard,
// OleIsCurrentClipboard) that ClipboardUtility calls. Mono has no ole32.dll, so these members of
// the project's Win32 class are written here in managed code and hand on to Windows Forms' own
// clipboard, which Mono keeps on the X clipboard (the CLIPBOARD selection). As OLE does, the data
// object that the program places stays the clipboard's data until it is flushed or another program
// takes the clipboard, and OleGetClipboard hands it back while it is. Data of another program comes
// through Windows Forms' clipboard into a data object of the program's own; Mono's reads only text
// from it, so a bitmap (an image/png target, as image programs offer it) is read from the X
// selection here. The X selection is asked through libX11 on a connection of its own.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Privivan.Ui.Forms;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private const int CLIPBRD_E_CANT_OPEN = unchecked((int)0x800401D0);
		private const int X_SELECTION_NOTIFY = 31;
		private const int X_SELECTION_EVENT_PROPERTY_OFFSET = 56;
		private const int X_SELECTION_TIMEOUT_MILLISECONDS = 2000;
		private static readonly IntPtr X_ATOM_STRING = new IntPtr(31);

		private static readonly object s_objClipboardLock = new object();
		private static IComDataObject s_objClipboardDataObject;
		private static IntPtr s_hClipboardOwner;
		private static IntPtr s_hXDisplay;
		private static IntPtr s_hXWindow;

		public static int OleSetClipboard(IComDataObject pDataObj)
		{
			lock (s_objClipboardLock)
			{
				try
				{
					if (pDataObj == null)
					{
						Clipboard.Clear();
					}
					else
					{
						Clipboard.SetDataObject(pDataObj, false);
					}
				}
				catch (ExternalException)
				{
					return CLIPBRD_E_CANT_OPEN;
				}
				s_objClipboardDataObject = pDataObj;
				s_hClipboardOwner = GetXClipboardOwner();
				return S_OK;
			}
		}

		/// <summary>
		/// The data object this program placed, while it still owns the clipboard; else what the
		/// clipboard holds, as a data object over Windows Forms' clipboard data.
		/// </summary>
		public static int OleGetClipboard(out IComDataObject ppDataObj)
		{
			lock (s_objClipboardLock)
			{
				IntPtr hOwner = GetXClipboardOwner();
				if (s_objClipboardDataObject != null && hOwner == s_hClipboardOwner)
				{
					ppDataObj = s_objClipboardDataObject;
					return S_OK;
				}

				// Windows Forms' clipboard reads the X clipboard as text, so it is asked only when the
				// owner offers text (or is this program), and a bitmap is read here.
				CustomDataObject objDataObject = new CustomDataObject(new LocalDataStore(ECustomDataObjectSource.OleClipboard));
				System.Windows.Forms.IDataObject objData = null;
				if (hOwner == s_hClipboardOwner)
				{
					objData = hOwner == IntPtr.Zero ? null : Clipboard.GetDataObject();
				}
				else
				{
					IntPtr[] arrTargets = GetXClipboardTargets();
					if (Array.IndexOf(arrTargets, XInternAtom(s_hXDisplay, "UTF8_STRING", false)) >= 0 || Array.IndexOf(arrTargets, X_ATOM_STRING) >= 0)
					{
						objData = Clipboard.GetDataObject();
					}
					byte[] arrImage = Array.IndexOf(arrTargets, XInternAtom(s_hXDisplay, "image/png", false)) >= 0 ? GetXClipboardData("image/png") : null;
					if (arrImage != null)
					{
						objDataObject.SetImage(new Bitmap(new MemoryStream(arrImage)));
					}
				}
				foreach (string strFormat in objData == null ? new string[0] : objData.GetFormats())
				{
					object objFormatData = objData.GetData(strFormat);
					if (objFormatData != null)
					{
						((System.Windows.Forms.IDataObject)objDataObject).SetData(strFormat, objFormatData);
					}
				}
				ppDataObj = objDataObject;
				return S_OK;
			}
		}

		/// <summary>
		/// Windows Forms' clipboard took the data of each format when the object was placed, so
		/// flushing only lets go of the object.
		/// </summary>
		public static int OleFlushClipboard()
		{
			lock (s_objClipboardLock)
			{
				s_objClipboardDataObject = null;
				return S_OK;
			}
		}

		public static int OleIsCurrentClipboard(IComDataObject pDataObj)
		{
			lock (s_objClipboardLock)
			{
				return pDataObj != null && pDataObj == s_objClipboardDataObject && GetXClipboardOwner() == s_hClipboardOwner ? S_OK : S_FALSE;
			}
		}

		private static bool EnsureXConnection()
		{
			if (s_hXDisplay == IntPtr.Zero)
			{
				s_hXDisplay = XOpenDisplay(IntPtr.Zero);
				if (s_hXDisplay != IntPtr.Zero)
				{
					s_hXWindow = XCreateSimpleWindow(s_hXDisplay, XDefaultRootWindow(s_hXDisplay), 0, 0, 1, 1, 0, UIntPtr.Zero, UIntPtr.Zero);
				}
			}
			return s_hXDisplay != IntPtr.Zero;
		}

		private static IntPtr GetXClipboardOwner()
		{
			return EnsureXConnection() ? XGetSelectionOwner(s_hXDisplay, XInternAtom(s_hXDisplay, "CLIPBOARD", false)) : IntPtr.Zero;
		}

		/// <summary>
		/// The targets (formats) the owner of the X clipboard offers; none when it offers no list.
		/// </summary>
		private static IntPtr[] GetXClipboardTargets()
		{
			byte[] arrData = GetXClipboardData("TARGETS");
			IntPtr[] arrTargets = new IntPtr[arrData == null ? 0 : arrData.Length / IntPtr.Size];
			for (int i = 0; i < arrTargets.Length; i++)
			{
				arrTargets[i] = new IntPtr(BitConverter.ToInt64(arrData, i * IntPtr.Size));
			}
			return arrTargets;
		}

		/// <summary>
		/// The data of one target of the X clipboard, or null when its owner does not offer it (or
		/// offers it only in increments, as owners do for very large data).
		/// </summary>
		private static byte[] GetXClipboardData(string strTarget)
		{
			if (EnsureXConnection() == false)
			{
				return null;
			}
			IntPtr hProperty = XInternAtom(s_hXDisplay, "PRIVIVAN_CLIPBOARD", false);
			XConvertSelection(s_hXDisplay, XInternAtom(s_hXDisplay, "CLIPBOARD", false), XInternAtom(s_hXDisplay, strTarget, false), hProperty, s_hXWindow, IntPtr.Zero);
			XFlush(s_hXDisplay);

			IntPtr pEvent = Marshal.AllocHGlobal(192);
			try
			{
				DateTime dtmEnd = DateTime.UtcNow.AddMilliseconds(X_SELECTION_TIMEOUT_MILLISECONDS);
				while (XCheckTypedWindowEvent(s_hXDisplay, s_hXWindow, X_SELECTION_NOTIFY, pEvent) == false)
				{
					if (DateTime.UtcNow > dtmEnd)
					{
						return null;
					}
					Thread.Sleep(10);
				}
				if (Marshal.ReadIntPtr(pEvent, X_SELECTION_EVENT_PROPERTY_OFFSET) == IntPtr.Zero)
				{
					return null;
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pEvent);
			}

			XGetWindowProperty(s_hXDisplay, s_hXWindow, hProperty, IntPtr.Zero, new IntPtr(int.MaxValue / 4), true, IntPtr.Zero,
				out IntPtr hType, out int intFormat, out IntPtr intItems, out IntPtr intBytesAfter, out IntPtr pData);
			try
			{
				if (pData == IntPtr.Zero || hType == XInternAtom(s_hXDisplay, "INCR", false))
				{
					return null;
				}
				// Items of format 32 come as C longs.
				byte[] arrData = new byte[intItems.ToInt64() * (intFormat == 32 ? IntPtr.Size : intFormat / 8)];
				Marshal.Copy(pData, arrData, 0, arrData.Length);
				return arrData;
			}
			finally
			{
				if (pData != IntPtr.Zero)
				{
					XFree(pData);
				}
			}
		}

		[DllImport("libX11.so.6")]
		private static extern IntPtr XOpenDisplay(IntPtr pDisplayName);

		[DllImport("libX11.so.6")]
		private static extern IntPtr XDefaultRootWindow(IntPtr hDisplay);

		[DllImport("libX11.so.6")]
		private static extern IntPtr XCreateSimpleWindow(IntPtr hDisplay, IntPtr hParent, int x, int y, uint width, uint height, uint borderWidth, UIntPtr border, UIntPtr background);

		[DllImport("libX11.so.6")]
		private static extern IntPtr XInternAtom(IntPtr hDisplay, string strAtomName, bool bOnlyIfExists);

		[DllImport("libX11.so.6")]
		private static extern IntPtr XGetSelectionOwner(IntPtr hDisplay, IntPtr hSelection);

		[DllImport("libX11.so.6")]
		private static extern int XConvertSelection(IntPtr hDisplay, IntPtr hSelection, IntPtr hTarget, IntPtr hProperty, IntPtr hRequestor, IntPtr time);

		[DllImport("libX11.so.6")]
		private static extern int XFlush(IntPtr hDisplay);

		[DllImport("libX11.so.6")]
		private static extern bool XCheckTypedWindowEvent(IntPtr hDisplay, IntPtr hWindow, int intEventType, IntPtr pEvent);

		[DllImport("libX11.so.6")]
		private static extern int XGetWindowProperty(IntPtr hDisplay, IntPtr hWindow, IntPtr hProperty, IntPtr intOffset, IntPtr intLength, bool bDelete, IntPtr hRequestedType,
			out IntPtr hActualType, out int intActualFormat, out IntPtr intItems, out IntPtr intBytesAfter, out IntPtr pData);

		[DllImport("libX11.so.6")]
		private static extern int XFree(IntPtr pData);
	}
}
