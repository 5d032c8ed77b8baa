using System;
using System.ComponentModel;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes horizontal alignment of a shape header inside shape node .
    /// </summary>
    [Serializable]
    [DefaultValue(EShapeHeaderHAlignment.Left)]
    public enum EShapeHeaderHAlignment : byte
    {
        /// <summary>
        /// No header alignment will result in no header displayed at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// The header will occupy the top space on the left of the shape, aligned vertically.
        /// </summary>
        Left = 1,    
    
        /// <summary>
        /// The header will occupy the top space on the right of the shape, aligned vertically.
        /// </summary>
        Right = 2,    

    }
}
