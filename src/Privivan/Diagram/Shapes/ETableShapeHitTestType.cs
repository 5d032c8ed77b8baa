using System;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Describes the resulting type of table shape hit test result coordinate.
    /// </summary>
    [Serializable]
    public enum ETableShapeHitTestType : byte
    {
        /// <summary>
        /// Whatever somebody was looking for was not found.
        /// </summary>
        None = 0,

        /// <summary>
        /// A column header was found.
        /// </summary>
        ColumnHeader = 1,

        /// <summary>
        /// A column header splitter was found.
        /// </summary>
        ColumnSplitter = 2,

        /// <summary>
        /// A row header was found.
        /// </summary>
        RowHeader = 3,

        /// <summary>
        /// A row header splitter was found.
        /// </summary>
        RowSplitter = 4,

        /// <summary>
        /// Top left corner was found.
        /// </summary>
        TopLeft = 5
    }
}
