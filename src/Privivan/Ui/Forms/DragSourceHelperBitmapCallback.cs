namespace Privivan.Ui.Forms
{
    /// <summary>Gives the bitmap the shell shows while dragging; the caller disposes it.</summary>
    public delegate System.Drawing.Bitmap DragSourceHelperBitmapCallback(DragSourceHelperGetDragBitmapArgs e);
}
