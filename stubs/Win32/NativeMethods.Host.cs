// Stand-in for the few Windows host functions (ole32 drag-and-drop registration, user32
// RedrawWindow) that the program calls while it starts and while the mouse moves over its
// controls. Mono has no ole32.dll or user32.dll, so these members of the project's Win32 class
// are written here in managed code: the drop targets are kept in a registration table as OLE keeps
// them, and Windows Forms' drags reach them through NativeMethods.Host.DragDrop.cs; a redraw
// invalidates and updates the control that owns the window through Windows Forms.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private const int DRAGDROP_E_NOTREGISTERED = unchecked((int)0x80040100);
		private const int DRAGDROP_E_ALREADYREGISTERED = unchecked((int)0x80040101);
		private const int E_INVALIDARG = unchecked((int)0x80070057);

		private static readonly Dictionary<IntPtr, IOleDropTarget> s_objDropTargets = new Dictionary<IntPtr, IOleDropTarget>();

		public static int RegisterDragDrop(IntPtr hwnd, IOleDropTarget pDropTarget)
		{
			if (hwnd == IntPtr.Zero || pDropTarget == null)
			{
				return E_INVALIDARG;
			}
			lock (s_objDropTargets)
			{
				if (s_objDropTargets.ContainsKey(hwnd))
				{
					return DRAGDROP_E_ALREADYREGISTERED;
				}
				s_objDropTargets.Add(hwnd, pDropTarget);
			}
			JoinWindowsFormsDrop(hwnd);
			return S_OK;
		}

		public static int RevokeDragDrop(IntPtr hwnd)
		{
			lock (s_objDropTargets)
			{
				return s_objDropTargets.Remove(hwnd) ? S_OK : DRAGDROP_E_NOTREGISTERED;
			}
		}

		public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RDW flags)
		{
			Control objControl = Control.FromHandle(hWnd);
			if (objControl == null)
			{
				return false;
			}
			if ((flags & RDW.INVALIDATE) == RDW.INVALIDATE)
			{
				objControl.Invalidate((flags & RDW.ALLCHILDREN) == RDW.ALLCHILDREN);
			}
			if ((flags & RDW.UPDATENOW) == RDW.UPDATENOW)
			{
				objControl.Update();
			}
			return true;
		}
	}
}
