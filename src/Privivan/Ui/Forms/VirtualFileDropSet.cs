namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A <see cref="IVirtualFileDropSet"/> implementation.
    /// </summary>
    public sealed class VirtualFileDropSet : VirtualFileDrop, IVirtualFileDropSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFileDropSet"/> class.
        /// </summary>
        public VirtualFileDropSet(string strFilename, VirtualFileDropSerializeCallback objCallback) : base(strFilename)
        {
            // Holds the callback that produces this file's contents when it is written out.
            SerializeCallback = objCallback;
        }

        public VirtualFileDropSerializeCallback SerializeCallback { get; private set; }
    }
}
