namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Collection of XssExcelWorksheets.
    /// </summary>
    public class XssExcelWorksheetCollection : XssExcelObjectCollection<XssExcelWorksheet>
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelWorksheetCollection()
        {
        }

        #endregion Custom Constructors
    }
}
