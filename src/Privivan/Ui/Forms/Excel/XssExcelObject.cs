using System;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Basic element.
    /// </summary>
    [Serializable]
    [XmlType(IncludeInSchema = false, Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    [XmlRoot(ElementName = "Table", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public abstract class XssExcelObject
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        protected XssExcelObject()
        {
        }

        #endregion Custom Constructors
    }
}
