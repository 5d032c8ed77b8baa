namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Collection of XssExcelTables.
    /// </summary>
    public class XssExcelTableCollection : XssExcelObjectCollection<XssExcelTable>
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelTableCollection()
        {
        }

        #endregion Custom Constructors
    }
}
