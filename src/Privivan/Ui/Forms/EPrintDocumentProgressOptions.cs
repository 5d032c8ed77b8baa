using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Options of printing with a progress dialog.
    /// </summary>
    [Flags]
    public enum EPrintDocumentProgressOptions
    {
        /// <summary>The dialog shows only when printing takes a while.</summary>
        None = 0x00,
        /// <summary>The dialog is always shown.</summary>
        ForceShowProgressDialog = 0x01
    }
}
