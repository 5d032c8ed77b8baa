using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// How a delegate is invoked on the thread of a control or invoke manager.
    /// </summary>
    [Flags]
    public enum EInvokeOptions
    {
        /// <summary>The target's own invoke, waiting for the delegate.</summary>
        Default = 0x0000,
        /// <summary>The invoke goes through the target's invoke manager (IInvokeManagerProvider).</summary>
        InvokeManager = 0x0001,
        /// <summary>The delegate is queued and the call returns at once.</summary>
        Asynchronous = 0x0002,
        /// <summary>As Asynchronous, and failures of the delegate are not rethrown.</summary>
        AsyncNoThrow = 0x0004 | Asynchronous,
        /// <summary>The call waits for the delegate to complete.</summary>
        Wait = 0x0008,
        /// <summary>The call blocks the calling thread, not pumping messages, until the delegate completes.</summary>
        Blocking = 0x0010 | Wait,
        /// <summary>An asynchronous invoke still running is aborted when the target closes.</summary>
        AbortAsync = 0x0020,
        /// <summary>The delegate is invoked only when the caller is on another thread; otherwise it runs directly.</summary>
        IfRequired = 0x0040,
        /// <summary>On the target's thread the delegate runs inline instead of being queued.</summary>
        Inline = 0x0080,
        /// <summary>The invoke is run even when the target has closed.</summary>
        WhenClosed = 0x0100,
        /// <summary>The invoke is run even when the target's message loop does not run.</summary>
        WhenNotRunning = 0x0200,
        /// <summary>Failures of the delegate are logged.</summary>
        Logged = 0x0400
    }
}
