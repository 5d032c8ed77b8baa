namespace Privivan.Ui.Forms
{
    /// <summary>Gives the object descriptor of a data object; false when there is none.</summary>
    public delegate bool CustomObjectDescriptorDataObjectFormatCallback(out ObjectDescriptor objOutObjectDescriptor);
}
