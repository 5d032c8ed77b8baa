#region Using Directives

using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Forms;
using Privivan.Runtime;

#endregion

namespace Privivan.Ui.Forms;

/// <summary>
/// Represents an object showing a wait cursor on the whole screen and leaving this on dispose.
/// </summary>
public class WaitCursor : DisposableObject {
  #region Variables

  //################################################################################
  /// <summary>
  /// The control affected by the wait cursor, if any.
  /// </summary>
  private Control m_objControl;
  /// <summary>
  /// The screen cursor before the wait cursor was shown.
  /// </summary>
  private Cursor m_objOldScreenCursor;
  /// <summary>
  /// The number of wait cursors currently shown.
  /// </summary>
  private static int s_intCursorsCreated;

  #endregion

  //################################################################################

  #region Constructors

  //################################################################################
  /// <summary>
  /// Initializes a new instance of the <see cref="WaitCursor"/> class.
  /// </summary>
  /// <param name="objControl">Optional <see cref="Control"/> affected by the wait cursor. <see langword="null"/> to only affect the screen.</param>
  private WaitCursor(Control objControl)
    : base() {
    // save data
    m_objControl = objControl;

    // store and set cursor
    SafeCounter.Increment(ref WaitCursor.s_intCursorsCreated);
    // The cursor is captured before every nested instance. Only the value saved by the instance
    // that brings the count back to zero is restored, so with interleaved disposals it may not be
    // the one from before the first call.
    m_objOldScreenCursor = Cursor.Current;
    Cursor.Current = Cursors.WaitCursor;
    // This is a process-wide flag, shared by all instances through the static counter.
    Application.UseWaitCursor = true;

    // set control wait cursor
    if (m_objControl != null)
      m_objControl.UseWaitCursor = true;
  }

  #endregion

  //################################################################################

  #region Dispose

  //################################################################################
  /// <summary>
  /// Releases the unmanaged resources used by the <see cref="WaitCursor"/> and optionally releases the managed resources.
  /// </summary>
  /// <param name="bIsDisposing">If set to <see langword="true"/> then this method has been called by code, 
  /// else it has been called by runtime from inside the finalizer and you should not reference 
  /// other objects. Only unmanaged resources can be disposed.</param>
  [HandleProcessCorruptedStateExceptions]
  [SecurityCritical]
  protected override void Dispose(Boolean bIsDisposing) {
    if (!base.IsDisposed) {
      if (bIsDisposing) {
        // cleanup
        try {
          // restore old cursor if this is the last one
          if (SafeCounter.Decrement(ref WaitCursor.s_intCursorsCreated) == 0) {
            // The old cursor is not restored if other code has since set a different cursor.
            if (m_objOldScreenCursor != null && Cursor.Current == Cursors.WaitCursor) {
              Cursor.Current = m_objOldScreenCursor;
            }
            // The application-wide wait cursor stays on until the last undisposed instance is
            // released, so every Show must be paired with a Dispose.
            Application.UseWaitCursor = false;
          }
          m_objOldScreenCursor = null;

          // reset control wait cursor
          if (m_objControl != null) {
            // The control flag is cleared per instance, not by the count. Two nested instances on
            // the same control turn it off when the first one is disposed.
            m_objControl.UseWaitCursor = false;
            m_objControl = null;
          }
        } catch (Exception objException) {
          // wrap exception
          throw new ApplicationException(objException.ToString());
        }
      }
    }

    // let base dispose
    base.Dispose(bIsDisposing);
  }
  #endregion

  //################################################################################
  #region Methods

  //################################################################################
  /// <summary>
  /// Displays the <see cref="WaitCursor"/>.
  /// </summary>
  /// <param name="objControl">Optional <see cref="Control"/> affected by the wait cursor. <see langword="null"/> in case of desktop.</param>
  [HandleProcessCorruptedStateExceptions]
  [SecurityCritical]
  public static WaitCursor Show(Control objControl) {
    try {
      return new WaitCursor(objControl);
    } catch (Exception objException) {
      // Failures are rethrown as ApplicationException carrying only the text of the original
      // exception, so its type and inner exception are lost.
      throw new ApplicationException(objException.ToString());
    }
  }

  //################################################################################
  /// <summary>
  /// Displays the <see cref="WaitCursor"/>.
  /// </summary>
  public static WaitCursor Show() {
    return Show(null);
  }

  #endregion
}
