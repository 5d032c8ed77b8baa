using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The drag and drop roles a control is in.
    /// </summary>
    [Flags]
    public enum EDropState
    {
        /// <summary>Neither dragging nor a drop target.</summary>
        None = 0x00,
        /// <summary>The control is the source of a running drag.</summary>
        DragSource = 0x01,
        /// <summary>A drag is over the control.</summary>
        DropTarget = 0x02
    }
}
