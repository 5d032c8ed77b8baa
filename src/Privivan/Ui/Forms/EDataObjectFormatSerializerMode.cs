namespace Privivan.Ui.Forms
{
    /// <summary>
    /// What a data object format serializer is asked about: reading or writing, the managed data
    /// of this process or the COM data exchanged with other processes.
    /// </summary>
    public enum EDataObjectFormatSerializerMode
    {
        /// <summary>Managed data is read from the object.</summary>
        ReadManagedData = 0,
        /// <summary>Data is read from a COM data object (storage media).</summary>
        ReadComData = 1,
        /// <summary>Managed data is written into the object.</summary>
        WriteManagedData = 2,
        /// <summary>Data is written for COM consumers (rendered into storage media).</summary>
        WriteComData = 3,
        /// <summary>Reading, as ReadManagedData.</summary>
        Read = ReadManagedData,
        /// <summary>Writing, as WriteManagedData.</summary>
        Write = WriteManagedData,
        /// <summary>Rendering for a consumer, as WriteComData.</summary>
        ForRendering = WriteComData
    }
}
