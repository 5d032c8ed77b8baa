namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Where a custom data object came from.
    /// </summary>
    public enum ECustomDataObjectSource
    {
        /// <summary>Created by the program itself.</summary>
        None = 0,
        /// <summary>Taken from the OLE clipboard.</summary>
        OleClipboard = 1,
        /// <summary>Handed over by an OLE drag and drop operation.</summary>
        OleDragDrop = 2
    }
}
