using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Options of running a task with a progress dialog.
    /// </summary>
    [Flags]
    public enum EProgressDialogOptions
    {
        /// <summary>The dialog shows only when the task takes a while.</summary>
        None = 0x00,
        /// <summary>The dialog is always shown.</summary>
        ForceShowProgressDialog = 0x01
    }
}
