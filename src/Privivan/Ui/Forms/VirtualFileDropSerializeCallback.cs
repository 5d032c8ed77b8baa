namespace Privivan.Ui.Forms
{
    /// <summary>Writes the contents of a virtual file to the stream; false when it cannot.</summary>
    public delegate bool VirtualFileDropSerializeCallback(System.IO.Stream objStream);
}
