namespace Privivan.Ui.Forms
{
    /// <summary>Writes the contents of the virtual file at the index of the args to its stream; false when it cannot.</summary>
    public delegate bool CustomVirtualFileDropDataObjectFormatFileContentsCallback(DataObjectFormatSerializerStreamWriteArgs e);
}
