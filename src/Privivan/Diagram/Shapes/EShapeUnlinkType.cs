using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes how a shape can be logically disconnected.
    /// </summary>
    [Serializable]
    public enum EShapeUnlinkType : byte
    {
        /// <summary>
        /// No unlink options. This should not happen.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Only break out the immediate connections from a chain
        /// </summary>
        Chain = 1,

        /// <summary>
        /// Break all connections to all other shapes.
        /// </summary>
        All = 2
    }
}
