namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Collection of XssExcelTableRows.
    /// </summary>
    public class XssExcelTableRowCollection : XssExcelObjectCollection<XssExcelTableRow>
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelTableRowCollection()
        {
        }

        #endregion Custom Constructors
    }
}
