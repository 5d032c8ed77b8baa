namespace Privivan.Ui.Forms
{
    /// <summary>Gives the virtual files the data stands for; false when there are none.</summary>
    public delegate bool CustomVirtualFileDropDataObjectFormatVirtualFilesCallback(object objData, out System.Collections.Generic.IList<IVirtualFileDrop> objOutVirtualFiles);
}
