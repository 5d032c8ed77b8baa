using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes how a connection point is being changed when a OnConnectionChanged is invoked on shapes.
    /// </summary>
    [Serializable]
    public enum EConnectionPointChangedType : byte
    {
        /// <summary>
        /// Nothing is happening to the connection point data.
        /// </summary>
        None = 0,

        /// <summary>
        /// Another connection point node is about to be added at the end of the list.
        /// </summary>
        Added = 1,
        
        /// <summary>
        /// Another connection point node is about to be removed at the specified index.
        /// </summary>
        Removed = 2,
        
        /// <summary>
        /// An existing connection point node is being moved from one position to another within the same list.
        /// </summary>
        Moved = 3
    }
}
