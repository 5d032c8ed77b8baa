using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The asynchronous data extraction state of a custom data object (IDataObjectAsyncCapability).
    /// </summary>
    [Flags]
    public enum ECustomDataObjectAsyncState
    {
        /// <summary>Extraction is synchronous only.</summary>
        None = 0,
        /// <summary>The object lets a drop target extract its data asynchronously.</summary>
        SupportsAsync = 1
    }
}
