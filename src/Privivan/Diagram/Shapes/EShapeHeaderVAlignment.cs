using System;
using System.ComponentModel;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes vertical alignment of a shape header inside shape node.
    /// </summary>
    [Serializable]
    [DefaultValue(EShapeHeaderVAlignment.Top)]
    public enum EShapeHeaderVAlignment : byte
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
        /// The header will occupy the entire width of the bottom space. 
        /// </summary>
        Bottom = 2    
    }
}
