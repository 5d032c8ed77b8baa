using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes the hit test result from a shape container given a coordinate.
    /// </summary>
    [Serializable]
    public enum EShapeHitTest : byte
    {
        /// <summary>
        /// Nothing is hit and the background should be selected.
        /// </summary>
        None = 0,

        /// <summary>
        /// A shape contained within the shape container is being hit. 
        /// </summary>
        Shape = 1,

        /// <summary>
        /// Perhaps a specific connection point was hit, contained within the shape.
        /// </summary>
        ConnectionPoint = 2,

        /// <summary>
        /// A drag handle belonging to the shape container is being hit.
        /// </summary>
        DragHandle = 3
    }
}
