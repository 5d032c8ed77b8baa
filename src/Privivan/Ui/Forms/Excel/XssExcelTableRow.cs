/*
 * Maps an XML spreadsheet Row element to an object whose Cell children land in a cell collection.
 * Cells has no setter, so the deserializer fills the collection the getter returns, which is
 * created on first read.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// A '&lt;Row&gt;' tag.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Row", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public class XssExcelTableRow : XssExcelObject
    {
        /// <summary>
        /// Stays null until Cells is first read; only that getter assigns it.
        /// </summary>
        private XssExcelTableCellCollection m_objCells = null;

        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelTableRow()
        {
        }

        #endregion Custom Constructors

        /// <summary>
        /// Gets the cells.
        /// </summary>
        /// <value>
        /// The cells.
        /// </value>
        [XmlElement(ElementName = "Cell", Type = typeof(XssExcelTableCell))]
        public XssExcelTableCellCollection Cells
        {
            get
            {
                // A row with no Cell elements still yields an empty collection rather than null.
                if (m_objCells == null)
                {
                    m_objCells = new XssExcelTableCellCollection();
                }
                return m_objCells;
            }
        }
    }
}
