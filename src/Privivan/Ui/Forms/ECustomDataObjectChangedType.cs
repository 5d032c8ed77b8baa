namespace Privivan.Ui.Forms
{
    /// <summary>
    /// How the data of a format of a custom data object changed.
    /// </summary>
    public enum ECustomDataObjectChangedType
    {
        /// <summary>Data was set for a format that had none.</summary>
        Inserted = 0,
        /// <summary>The data of a format was replaced.</summary>
        Changed = 1
    }
}
