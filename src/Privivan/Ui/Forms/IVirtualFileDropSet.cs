namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A virtual file the program offers, whose contents are written when a drop target asks for them.
    /// </summary>
    public interface IVirtualFileDropSet : IVirtualFileDrop
    {
        /// <summary>Writes the contents of the file.</summary>
        VirtualFileDropSerializeCallback SerializeCallback { get; }
    }
}
