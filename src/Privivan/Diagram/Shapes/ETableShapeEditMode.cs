using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes the edit mode to be used when the user is editing a TableShape.
    /// </summary>
    [Serializable]
    public enum ETableShapeEditMode : byte
    {
        /// <summary>
        /// Currently there are no changes being made.
        /// </summary>
        None = 0,

        /// <summary>
        /// The user is currently resizing a column header.
        /// </summary>
        ResizeColumn = 1,

        /// <summary>
        /// The user is currently moving a column to a new location.
        /// </summary>
        MoveColumn = 2,

        /// <summary>
        /// The user is currently resizing a row header.
        /// </summary>
        ResizeRow = 3,

        /// <summary>
        /// The user is currently moving a row to a new location.
        /// </summary>
        MoveRow = 4
    }
}
