using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Where data of a custom data object is offered and looked for. Each entry keeps the scopes
    /// it was set for, and a look-up sees it when one of the scopes asked for matches. Memory is
    /// the in-process (local) side; File, Clipboard and DragDrop are the ways data leaves the
    /// process through the COM data object (the remote side).
    /// </summary>
    [Flags]
    public enum ECustomDataObjectScope
    {
        /// <summary>No scope.</summary>
        None = 0x00,
        /// <summary>Held in memory for readers in this process.</summary>
        Memory = 0x01,
        /// <summary>Offered to other processes as file data (virtual files, file media).</summary>
        File = 0x02,
        /// <summary>Offered to other processes through the clipboard.</summary>
        Clipboard = 0x04,
        /// <summary>Offered to other processes through drag and drop.</summary>
        DragDrop = 0x08,
        /// <summary>The local side: data read and written in this process.</summary>
        Local = Memory,
        /// <summary>The remote side: data exchanged through the COM data object.</summary>
        Remote = File | Clipboard | DragDrop,
        /// <summary>Every scope.</summary>
        All = Local | Remote,
        /// <summary>Readable and gettable data from any side, as paste handlers look for it.</summary>
        RaGD = Local | Remote
    }
}
