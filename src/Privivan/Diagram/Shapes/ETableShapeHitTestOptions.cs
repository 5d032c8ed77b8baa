using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes the options to be used when testing a hit within a TableShape.
    /// </summary>
    [Serializable]
    public enum ETableShapeHitTestOptions : byte
    {
        /// <summary>
        /// Don't ignore anything.
        /// </summary>
        None = 0,

        /// <summary>
        /// Ignore any header splitters when performing a hit test.
        /// </summary>
        Splitter = 1
    }
}
