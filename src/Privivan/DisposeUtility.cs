/*
 * Checks dispose state for any object. IDisposableObject instances report their own flags,
 * WinForms controls and tool strip items report IsDisposed, and anything else, null included,
 * counts as not disposed. ClearAndDispose disposes through a ref and nulls the caller's variable,
 * so a second call does nothing.
 */
using System;
using System.Windows.Forms;

namespace Privivan
{
	public static class DisposeUtility
	{
		public static void ClearAndDispose(ref IDisposable objValue)
		{
			if (objValue != null)
			{
				objValue.Dispose(); 
				objValue = null;
			}
		}

		public static bool IsDisposed(object objItem)
		{
			IDisposableObject objDisposableObject = objItem as IDisposableObject;

			if (objDisposableObject != null)
			{
				return objDisposableObject.IsDisposed;
			}

			Control objControl = objItem as Control;

			if (objControl != null)
			{
				return objControl.IsDisposed;
			}

			return false;
		}

		public static bool IsDisposingOrDisposed(IDisposableObject objItem)
		{
			// objItem must not be null here, unlike the object overload, which returns false for
			// null.
			return objItem.IsDisposing || objItem.IsDisposed;
		}

		public static bool IsDisposingOrDisposed(object objItem)
		{
			IDisposableObject objDisposableObject = objItem as IDisposableObject;

			if (objDisposableObject != null)
			{
				return objDisposableObject.IsDisposing || objDisposableObject.IsDisposed;
			}

			Control objControl = objItem as Control;
			if (objControl != null)
			{
				return objControl.IsDisposed;
			}

			ToolStripItem objToolStripItem = objItem as ToolStripItem;

			if (objToolStripItem != null)
			{
				return objToolStripItem.IsDisposed;
			}

			return false;
		}
	}
}
