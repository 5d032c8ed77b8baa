using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes paint state of a shape for reaction to events and customized painting effects.
    /// </summary>
    [Serializable]
    [Flags]
    public enum EShapePaintState : byte
    {
        /// <summary>
        /// No special paint state, just normal paint mode.
        /// </summary>
        None = 0,

        /// <summary>
        /// A hover paint effect.
        /// </summary>
        Hover = 1,
    
        /// <summary>
        /// This can only happen to a container that allows other shapes to be added as child shapes.
        /// </summary>
        DropTarget = 2,

        /// <summary>
        /// A shape is selected.
        /// </summary>
        Selected = 4,

        /// <summary>
        /// The cursor is over an connection point, ready to connect to its source.
        /// </summary>
        HoverConnectSink = 8
    }
}
