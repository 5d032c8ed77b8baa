/*
 * Wraps a raw window handle in an IWin32Window, so it can be passed wherever WinForms expects a
 * window object.
 */
#region Using Directives

using System;
using System.Security.Permissions;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Windows.Win32;

#endregion

namespace Privivan.Ui.Forms;

//####################################################################################################
/// <summary>
/// Object wrapper around a window handle.
/// </summary>
public class WindowHandle : IWin32Window {
  /// <summary>
  /// The handle is stored as given, with no check for zero.
  /// </summary>
  public WindowHandle(IntPtr hHandle) {
    this.Handle = hHandle;
  }

  public IntPtr Handle { get; private set; }
}
