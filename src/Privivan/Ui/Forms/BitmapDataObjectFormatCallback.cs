namespace Privivan.Ui.Forms
{
    /// <summary>Gives the bitmap of the data into the args; false when it cannot.</summary>
    public delegate bool BitmapDataObjectFormatCallback(BitmapDataObjectFormatArgs e);
}
