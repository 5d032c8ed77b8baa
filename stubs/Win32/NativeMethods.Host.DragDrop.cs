// Stand-in for the part of ole32 drag-and-drop that calls the registered drop targets: during a drag,
// OLE finds the window under the cursor that has a drop target registered (RegisterDragDrop) and
// calls that target (enter, over, leave, drop) with the data and the point. Mono has no OLE; its
// Windows Forms drag-and-drop (XDND on X) reaches only a control whose Windows Forms AllowDrop is
// set, and a registered window keeps that off, as it registers its own target instead. So the parent
// of a registered window takes Windows Forms' drops here and hands them on to the registered target
// under the point, with the dragged data in a data object of the program's own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private static readonly HashSet<Control> s_objDropParents = new HashSet<Control>();
		private static IntPtr s_hDragTargetWindow;
		private static CustomDataObject s_objDragDataObject;

		/// <summary>
		/// Lets the parent of the registered window take Windows Forms' drops for it.
		/// </summary>
		private static void JoinWindowsFormsDrop(IntPtr hwnd)
		{
			Control objControl = Control.FromHandle(hwnd);
			Control objParent = objControl == null ? null : objControl.Parent;
			if (objParent != null && s_objDropParents.Add(objParent))
			{
				objParent.DragEnter += DropParent_DragOver;
				objParent.DragOver += DropParent_DragOver;
				objParent.DragLeave += DropParent_DragLeave;
				objParent.DragDrop += DropParent_DragDrop;
				objParent.AllowDrop = true;
			}
		}

		/// <summary>
		/// The registered window under the screen point, looked for from the deepest control there
		/// up to the parent that took the drop; zero when there is none.
		/// </summary>
		private static IntPtr GetDragTargetWindow(Control objDropParent, Point ptScreen)
		{
			Control objControl = objDropParent;
			Control objChild;
			while ((objChild = objControl.GetChildAtPoint(objControl.PointToClient(ptScreen))) != null)
			{
				objControl = objChild;
			}
			for (; objControl != null; objControl = objControl == objDropParent ? null : objControl.Parent)
			{
				if (objControl.IsHandleCreated && s_objDropTargets.ContainsKey(objControl.Handle))
				{
					return objControl.Handle;
				}
			}
			return IntPtr.Zero;
		}

		private static IOleDropTarget GetDropTarget(IntPtr hwnd)
		{
			lock (s_objDropTargets)
			{
				s_objDropTargets.TryGetValue(hwnd, out IOleDropTarget objDropTarget);
				return objDropTarget;
			}
		}

		private static void DropParent_DragOver(object sender, DragEventArgs e)
		{
			IntPtr hWindow = GetDragTargetWindow((Control)sender, new Point(e.X, e.Y));
			DROPEFFECT intEffect = (DROPEFFECT)e.AllowedEffect;
			if (hWindow != s_hDragTargetWindow)
			{
				DropParent_DragLeave(sender, e);
				if (hWindow != IntPtr.Zero)
				{
					s_hDragTargetWindow = hWindow;
					s_objDragDataObject = GetProgramDataObject(e.Data, ECustomDataObjectSource.OleDragDrop);
					GetDropTarget(hWindow).OleDragEnter(s_objDragDataObject, e.KeyState, new POINT(e.X, e.Y), ref intEffect);
				}
			}
			else if (hWindow != IntPtr.Zero)
			{
				GetDropTarget(hWindow).OleDragOver(e.KeyState, new POINT(e.X, e.Y), ref intEffect);
			}
			e.Effect = hWindow == IntPtr.Zero ? DragDropEffects.None : (DragDropEffects)intEffect;
		}

		private static void DropParent_DragLeave(object sender, EventArgs e)
		{
			IntPtr hWindow = s_hDragTargetWindow;
			if (hWindow != IntPtr.Zero)
			{
				s_hDragTargetWindow = IntPtr.Zero;
				GetDropTarget(hWindow).OleDragLeave();
				s_objDragDataObject.Dispose();
				s_objDragDataObject = null;
			}
		}

		private static void DropParent_DragDrop(object sender, DragEventArgs e)
		{
			IntPtr hWindow = s_hDragTargetWindow;
			if (hWindow != IntPtr.Zero)
			{
				DROPEFFECT intEffect = (DROPEFFECT)e.AllowedEffect;
				s_hDragTargetWindow = IntPtr.Zero;
				GetDropTarget(hWindow).OleDrop(s_objDragDataObject, e.KeyState, new POINT(e.X, e.Y), ref intEffect);
				e.Effect = (DragDropEffects)intEffect;
				s_objDragDataObject.Dispose();
				s_objDragDataObject = null;
			}
		}
	}
}
