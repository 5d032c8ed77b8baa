using Privivan.ComponentModel;
using System;
using System.ComponentModel.Design;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a <see cref="DataGridViewUITypeEditorColumn"/> containing <see cref="DataGridViewUITypeEditorCell"/> cells
    /// whose <see cref="DataGridViewUITypeEditorCell.ValueType"/> is set to <see cref="DateTime"/>.
    /// </summary>
	public class DataGridViewDateTimeColumn : DataGridViewUITypeEditorColumn
	{
        /// <summary>
        /// Cells hold DateTime values, edited with DateTimeEditor and converted for display by
        /// ShortDateConverter.
        /// </summary>
        public DataGridViewDateTimeColumn()
		{
            CustomEditor    = typeof(DateTimeEditor);
            CustomConverter = typeof(ShortDateConverter);

            DataGridViewUITypeEditorCell objCellTemplate = new DataGridViewUITypeEditorCell
            {
                 ValueType = typeof(DateTime)
            };

            CellTemplate = objCellTemplate;
		}
	}
}
