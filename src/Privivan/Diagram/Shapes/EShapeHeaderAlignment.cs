using System;
using System.ComponentModel;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes vertical or horizontal alignment of a shape header inside shape node.
    /// </summary>
    [Serializable]
    [DefaultValue(EShapeHeaderAlignment.Top)]
    public enum EShapeHeaderAlignment : byte
    {
        /// <summary>
        /// No header alignment will result in no header displayed at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// The header will occupy the entire width of the top space.
        /// </summary>
        Top = 1,

        /// <summary>
        /// The header will occupy the top space on the left of the shape, aligned vertically.
        /// </summary>
        Left = 2,

        /// <summary>
        /// The header will occupy the top space on the right of the shape, aligned vertically.
        /// </summary>
        Right = 3,

        /// <summary>
        /// The header will occupy the entire width of the bottom space. 
        /// </summary>
        Bottom = 4
    }
}
