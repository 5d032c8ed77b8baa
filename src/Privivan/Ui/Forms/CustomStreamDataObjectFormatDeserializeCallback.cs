namespace Privivan.Ui.Forms
{
    /// <summary>Reads the data of a custom format from the stream of the args into its Data; false when it cannot.</summary>
    public delegate bool CustomStreamDataObjectFormatDeserializeCallback(DataObjectFormatSerializerStreamReadArgs e);
}
