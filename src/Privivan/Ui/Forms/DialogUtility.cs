using System;

using System.Windows.Forms;

using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
  /// <summary>
  /// Helpers for pumping the Windows message queue from code that is already running on the UI
  /// thread.
  /// </summary>
  public static class DialogUtility
  {
    /// <summary>
    /// Verarbeitet alle Nachrichten im Ereigniswarteschlange modal.
    /// </summary>
    /// <remarks>Die Methode MsgWaitForMultipleObjectsEx wird aufgerufen, um die Leerlaufprozesse nur zu aktivieren, 
    /// wenn keine Systemnachrichten in der Warteschlange vorhanden sind.</remarks>
    public static void DoEventsModal()
    {
      DoEvents();

      // After pumping, waits until new input is queued or the MAX_WAIT_IN_MILLISECONDS timeout
      // passes, so repeated calls do not spin the CPU.
      NativeMethods.MsgWaitForMultipleObjectsEx( MAX_WAIT_IN_MILLISECONDS, NativeMethods.QS.QS_ALLINPUT, NativeMethods.MWMO.MWMO_INPUTAVAILABLE );
    }

    /// <summary>
    /// Verarbeitet alle Windows-Nachrichten derzeit in der Warteschlange.
    /// </summary>
    public static void DoEvents()
    {
      Application.DoEvents();
    }


    #region Constanten

    private const UInt32 MAX_WAIT_IN_MILLISECONDS = 250;

    #endregion

  }
}
