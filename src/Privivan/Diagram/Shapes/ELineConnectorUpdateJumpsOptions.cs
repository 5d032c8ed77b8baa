using System;

namespace Privivan.Diagram.Shapes
{
#pragma warning disable
    /// <summary>
    /// Describes which sibling line connectors should have their jumps updated.
    /// </summary>
    [Serializable]
    [Flags]
    public enum ELineConnectorUpdateJumpsOptions : byte
    {
        /// <summary>
        /// No sibling line connectors are updated.
        /// </summary>
        None = 0,

        /// <summary>
        /// The jumps of the sibling line connectors above are updated.
        /// </summary>
        UpdateSiblingsAbove = 1,

        /// <summary>
        /// The jumps of the sibling line connectors below are updated.
        /// </summary>
        UpdateSiblingsBelow = 2,

        /// <summary>
        /// The jumps of all sibling line connectors are updated.
        /// </summary>
        UpdateSiblingsAll = 3
    }
#pragma warning restore
}
