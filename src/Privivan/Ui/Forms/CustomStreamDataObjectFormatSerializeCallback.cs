namespace Privivan.Ui.Forms
{
    /// <summary>Writes the data of a custom format to the stream of the args; false when it cannot.</summary>
    public delegate bool CustomStreamDataObjectFormatSerializeCallback(DataObjectFormatSerializerStreamWriteArgs e);
}
