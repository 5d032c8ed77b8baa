namespace Privivan.Ui.Forms
{
    /// <summary>Gives the metafile of the data into the args; false when it cannot.</summary>
    public delegate bool MetafileDataObjectFormatCallback(MetafileDataObjectFormatArgs e);
}
