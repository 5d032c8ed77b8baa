// Stand-in for the ole32 clipboard functions (OleSetClipboard, OleGetClipboard, OleFlushClipboard,
// OleIsCurrentClipboard) that ClipboardUtility calls. Mono has no ole32.dll, so these members of
// the project's Win32 class are written here in managed code and hand on to Windows Forms' own
// clipboard, which Mono keeps on the X clipboard (the CLIPBOARD selection). The data object that
// the program places is rendered into Windows Forms data (each format's data) and stays the
// clipboard's until another program takes the clipboard; OleGetClipboard hands the clipboard's data
// to the program in a data object of its own, as OLE hands a reader the rendered data. Data of
// another program comes through Windows Forms' clipboard; Mono's reads only text from it, so a
// bitmap (an image/png target, as image programs offer it) is read from the X selection here. The
// X selection is asked through libX11 on a connection of its own.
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
		private const int X_SELECTION_NOTIFY = 31;
		// The property of an XSelectionEvent, where a 64-bit process finds it.
		private const int X_SELECTION_EVENT_PROPERTY_OFFSET = 56;
		private const int X_SELECTION_TIMEOUT_MILLISECONDS = 2000;
		private static readonly IntPtr X_ATOM_STRING = new IntPtr(31);

		private static readonly object s_objClipboardLock = new object();
		private static IComDataObject s_objClipboardDataObject;
		private static System.Windows.Forms.IDataObject s_objClipboardData;
		private static IntPtr s_hClipboardOwner;
		private static IntPtr s_hXDisplay;
		private static IntPtr s_hXWindow;

		public static int OleSetClipboard(IComDataObject pDataObj)
		{
			lock (s_objClipboardLock)
			{
				System.Windows.Forms.IDataObject objData = GetRenderedData(pDataObj);
				Clipboard.SetDataObject((object)objData ?? pDataObj, false);
				s_objClipboardDataObject = pDataObj;
				s_objClipboardData = objData;
				// A round trip on Windows Forms' own X connection (the pointer query) sends its
				// request for the selection, so that the owner read here is the new one.
				Point pntMouse = Control.MousePosition;
				s_hClipboardOwner = GetXClipboardOwner();
				return S_OK;
			}
		}

		/// <summary>
		/// A new data object of the program's own with what the clipboard holds: while this program
		/// owns the clipboard, the data its data object rendered (as OLE hands a reader the remote
		/// form of the data); else what Windows Forms' clipboard and the X clipboard give.
		/// </summary>
		public static int OleGetClipboard(out IComDataObject ppDataObj)
		{
			lock (s_objClipboardLock)
			{
				IntPtr hOwner = GetXClipboardOwner();
				System.Windows.Forms.IDataObject objData = null;
				byte[] arrImage = null;
				if (hOwner == s_hClipboardOwner)
				{
					objData = s_objClipboardData ?? (hOwner == IntPtr.Zero ? null : Clipboard.GetDataObject());
				}
				else
				{
					// Windows Forms' clipboard reads the X clipboard as text, so it is asked only
					// when the owner offers text, and a bitmap is read here.
					IntPtr[] arrTargets = GetXClipboardTargets();
					if (Array.IndexOf(arrTargets, XInternAtom(s_hXDisplay, "UTF8_STRING", false)) >= 0 || Array.IndexOf(arrTargets, X_ATOM_STRING) >= 0)
					{
						objData = Clipboard.GetDataObject();
					}
					arrImage = Array.IndexOf(arrTargets, XInternAtom(s_hXDisplay, "image/png", false)) >= 0 ? GetXClipboardData("image/png") : null;
				}
				CustomDataObject objDataObject = GetProgramDataObject(objData, ECustomDataObjectSource.OleClipboard);
				if (arrImage != null)
				{
					objDataObject.SetImage(new Bitmap(new MemoryStream(arrImage)));
				}
				ppDataObj = objDataObject;
				return S_OK;
			}
		}

		/// <summary>
		/// A data object of the program's own with the data of a Windows Forms data object: a list of
		/// files as the program's file drop, the other formats as they are.
		/// </summary>
		private static CustomDataObject GetProgramDataObject(System.Windows.Forms.IDataObject objData, ECustomDataObjectSource intSource)
		{
			CustomDataObject objDataObject = new CustomDataObject(new LocalDataStore(intSource));
			foreach (string strFormat in objData == null ? new string[0] : objData.GetFormats())
			{
				object objFormatData = objData.GetData(strFormat);
				if (strFormat == DataFormats.FileDrop && objFormatData is string[])
				{
					objDataObject.SetFileDrop((string[])objFormatData);
				}
				else if (objFormatData != null)
				{
					((System.Windows.Forms.IDataObject)objDataObject).SetData(strFormat, objFormatData);
				}
			}
			return objDataObject;
		}

		/// <summary>
		/// OLE renders a format only when a reader asks for it, Windows Forms' clipboard takes the
		/// data of every format at once, so it is rendered here: a format that cannot be rendered
		/// here (a metafile, of which libgdiplus records little) is left out rather than failing the
		/// whole copy. A data object that is not a Windows Forms one gives none.
		/// </summary>
		private static System.Windows.Forms.IDataObject GetRenderedData(IComDataObject pDataObj)
		{
			System.Windows.Forms.IDataObject objData = pDataObj as System.Windows.Forms.IDataObject;
			if (objData == null)
			{
				return null;
			}
			DataObject objRendered = new DataObject();
			foreach (string strFormat in objData.GetFormats())
			{
				try
				{
					object objFormatData = objData.GetData(strFormat);
					if (objFormatData != null)
					{
						objRendered.SetData(strFormat, objFormatData);
					}
				}
				catch (ArgumentException)
				{
				}
			}
			return objRendered;
		}

		/// <summary>
		/// The data was rendered when the object was placed, so flushing only lets go of the
		/// object; the rendered data stays the clipboard's.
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
