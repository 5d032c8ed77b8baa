using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// A '&lt;Worksheet&gt;' tag.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Worksheet", Namespace = XssExcelWorkbook.SpreadsheetNamespace)]
    public class XssExcelWorksheet : XssExcelObject
    {
        /// <summary>
        /// Created lazily by Tables so the property never returns null.
        /// </summary>
        private XssExcelTableCollection m_objTables = null;

        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public XssExcelWorksheet()
        {
        }

        #endregion Custom Constructors

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute(AttributeName = "Name", Form = XmlSchemaForm.Qualified)]
        public string Name { get; set; }

        /// <summary>
        /// Gets the tables.
        /// </summary>
        /// <value>
        /// The tables.
        /// </value>
        [XmlElement(ElementName = "Table", Type = typeof(XssExcelTable))]
        public XssExcelTableCollection Tables
        {
            // No setter: the serializer adds each Table element to the collection returned here,
            // so it must never be null.
            get
            {
                if (m_objTables == null)
                {
                    m_objTables = new XssExcelTableCollection();
                }
                return m_objTables;
            }
        }
    }
}
