using System;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Represents an Excel 2003 XMLSS Workbook element.
    /// !! This is the only top level element, the root, and all other elements are its children.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Workbook", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public class XssExcelWorkbook : XssExcelObject
    {
        /// <summary>
        /// XML Spreadsheet namespace.
        /// </summary>
        public const string SpreadsheetNamespace = @"urn:schemas-microsoft-com:office:spreadsheet";
        /// <summary>
        /// Excel namespace.
        /// </summary>
        public const string ExcelNamespace = "urn:schemas-microsoft-com:office:excel";
        /// <summary>
        /// Office namespace.
        /// </summary>
        public const string OfficeNamespace = @"urn:schemas-microsoft-com:office:office";
        /// <summary>
        /// HTML namespace.
        /// </summary>
        public const string HtmlNamespace = @"http://www.w3.org/TR/REC-html40";

        /// <summary>
        /// Created lazily by Worksheets so the property never returns null.
        /// </summary>
        private XssExcelWorksheetCollection m_objWorksheets = null;

        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelWorkbook()
        {
        }

        #endregion Custom Constructors

        /// <summary>
        /// Gets the worksheets.
        /// </summary>
        /// <value>
        /// The worksheets.
        /// </value>
        [XmlElement(ElementName = "Worksheet", Type = typeof(XssExcelWorksheet))]
        public XssExcelWorksheetCollection Worksheets
        {
            // No setter: the serializer appends each Worksheet element to this instance; a
            // workbook with no worksheets yields an empty collection.
            get
            {
                if (m_objWorksheets == null)
                {
                    m_objWorksheets = new XssExcelWorksheetCollection();
                }
                return m_objWorksheets;
            }
        }
    }
}
