using System;
using System.Drawing;

namespace Privivan.Ui.Forms;

public sealed class DragSourceHelperGetDragBitmapArgs : EventArgs
{
    public DragSourceHelperGetDragBitmapArgs(ICustomDataObject objDataObject, Size szBitmapSize)
    {
        DataObject = objDataObject;
        Size = szBitmapSize;
    }

    public ICustomDataObject DataObject { get; private set; }

    /// <summary>
    /// The key applies only to images without per-pixel alpha; it defaults to magenta, like
    /// CreateDragBitmap.
    /// </summary>
    public Color ColorKey { get; set; } = DragSourceHelper.DefaultColorKey;

    /// <summary>
    /// Position of the image relative to the cursor; it defaults to (0,0).
    /// </summary>
    public Point CursorOffset { get; set; }

    // Don't let consumers modify since whether or not they do, we just need to renormalize anyway; it's too likely
    // given the exposure/design of this entire API to misunderstand the expected behavior
    public Size Size { get; private set; }
}
