namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Collection of XssExcelTableCells.
    /// </summary>
    public class XssExcelTableCellCollection : XssExcelObjectCollection<XssExcelTableCell>
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelTableCellCollection()
        {
        }

        #endregion Custom Constructors
    }
}
