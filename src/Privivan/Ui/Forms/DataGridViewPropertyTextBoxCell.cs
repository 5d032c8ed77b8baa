/*
 * Limits typing in a text box editor from a StringMaximumLengthAttribute on the bound property.
 * When editing starts, the cell asks its owning column for the descriptor of the column's
 * DataPropertyName on the row's data-bound item. It then copies a non-default attribute's Maximum
 * into the editing TextBox's MaxLength.
 */
using Privivan.ComponentModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    internal class DataGridViewPropertyTextBoxCell : DataGridViewTextBoxCell
    {
        #region Constructors

        public DataGridViewPropertyTextBoxCell()
        {
        }

        #endregion

        #region Public Virtual Methods

        public override void InitializeEditingControl(int rowIndex, object? initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            if (DataGridView.EditingControl is TextBox objTextBox)
            {
                // The descriptor can still be null when the property name is not found on the
                // item, so both conditions are needed.
                if (GetPropertyDescriptorInternal(out PropertyDescriptor? pdProperty, out _) && pdProperty is not null)
                {
                    // A default attribute leaves the MaxLength that the base initialization set.
                    if (pdProperty.Attributes[typeof(StringMaximumLengthAttribute)] is StringMaximumLengthAttribute objAttribute
                        && !objAttribute.IsDefaultAttribute())
                    {
                        objTextBox.MaxLength = objAttribute.Maximum;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true only for a data-bound column and a row with a bound item, and even then the
        /// descriptor may be null. The cast requires the owning column to be a
        /// DataGridViewPropertyTextBoxColumn.
        /// </summary>
        private bool GetPropertyDescriptorInternal(out PropertyDescriptor? pdProperty, out object? objOwner)
        {
            pdProperty = default!;
            objOwner = default!;

            DataGridViewPropertyTextBoxColumn objColumn = (DataGridViewPropertyTextBoxColumn) base.OwningColumn;

            if (objColumn.IsDataBound)
            {
                string strPropertyName = objColumn.DataPropertyName;

                objOwner = OwningRow.DataBoundItem;

                if (objOwner is not null)
                {
                    pdProperty = objColumn.GetPropertyDescriptor(objOwner, strPropertyName);

                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
