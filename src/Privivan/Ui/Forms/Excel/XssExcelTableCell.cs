using System;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// A '&lt;Cell&gt;' tag.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Cell", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public class XssExcelTableCell : XssExcelObject
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelTableCell()
        {
        }

        #endregion Custom Constructors

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [XmlElement(ElementName = "Data")]
        public XssExcelData Data { get; set; }
    }
}
