using Privivan.Drawing;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Implements the <see cref="DataGridViewColumn"/> for a
    /// <see cref="DataGridViewPaperSizeCell"/>.
    /// </summary>
    public class DataGridViewPaperSizeColumn
        : DataGridViewColumn
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public DataGridViewPaperSizeColumn()
            : base(new DataGridViewPaperSizeCell())
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="DataGridView"/> cell template.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(
            DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set { base.CellTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the column's sorting mode.
        /// </summary>
        [DefaultValue(DataGridViewColumnSortMode.NotSortable)]
        public new DataGridViewColumnSortMode SortMode
        {
            get { return base.SortMode; }
            set { base.SortMode = value; }
        }

        /// <summary>
        /// Gets or sets the display unit for the paper size.
        /// </summary>
        [DefaultValue(EScaleUnit.Millimeter)]
        public EScaleUnit DisplayUnit
        {
            get { return m_intDisplayUnit; }
            set
            {
                if (m_intDisplayUnit != value)
                {
                    m_intDisplayUnit = value;
                    // Changing the unit repaints the whole column, since every cell's text depends
                    // on it.
                    DataGridViewUtility.InvalidateColumn(this);
                }
            }
        }

        /// <summary>
        /// Converts the current <see cref="DataGridViewPaperSizeColumn"/> object to its
        /// string equivalent.
        /// </summary>
        /// <returns>A string holding the type name, the name and the index of this
        /// column.</returns>
        public override string ToString()
        {
            // Uses the same layout as the framework's own column ToString.
            return this.GetType().Name + " { Name=" + this.Name + ", Index=" +
                this.Index.ToString(CultureInfo.CurrentCulture) + " }";
        }

        /// <summary>
        /// The display unit for the paper size.
        /// </summary>
        EScaleUnit m_intDisplayUnit = EScaleUnit.Millimeter;
    }
}
