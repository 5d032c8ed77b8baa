using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// A '&lt;Table&gt;' tag.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Table", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public class XssExcelTable : XssExcelObject
    {
        /// <summary>
        /// Created lazily by Rows so the property never returns null.
        /// </summary>
        private XssExcelTableRowCollection m_objRows = null;

        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelTable()
        {
        }

        #endregion Custom Constructors

        /// <summary>
        /// Gets or sets the expanded column count.
        /// </summary>
        /// <value>
        /// The expanded column count.
        /// </value>
        [XmlAttribute(AttributeName = "ExpandedColumnCount", Form = XmlSchemaForm.Qualified)]
        public int ExpandedColumnCount { get; set; }
        /// <summary>
        /// Gets or sets the expanded row count.
        /// </summary>
        /// <value>
        /// The expanded row count.
        /// </value>
        [XmlAttribute(AttributeName = "ExpandedRowCount", Form = XmlSchemaForm.Qualified)]
        public int ExpandedRowCount { get; set; }
        /// <summary>
        /// Gets or sets the height of the default row.
        /// </summary>
        /// <value>
        /// The height of the default row.
        /// </value>
        [XmlAttribute(AttributeName = "DefaultRowHeight", Form = XmlSchemaForm.Qualified)]
        public double DefaultRowHeight { get; set; }
        /// <summary>
        /// Gets or sets the width of the default column.
        /// </summary>
        /// <value>
        /// The width of the default column.
        /// </value>
        [XmlAttribute(AttributeName = "DefaultColumnWidth", Form = XmlSchemaForm.Qualified)]
        public double DefaultColumnWidth { get; set; }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        /// <value>
        /// The rows.
        /// </value>
        [XmlElement(ElementName = "Row", Type = typeof(XssExcelTableRow))]
        public XssExcelTableRowCollection Rows
        {
            // There is no setter: XmlSerializer fills the collection by calling Add on the
            // instance returned here, which is why it must never be null.
            get
            {
                // A table read from XML with no Row elements still exposes an empty collection
                // rather than null.
                if (m_objRows == null)
                {
                    m_objRows = new XssExcelTableRowCollection();
                }
                return m_objRows;
            }
        }
    }
}
