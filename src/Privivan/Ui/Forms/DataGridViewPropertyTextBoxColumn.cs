/*
 * Gives its cells a DataGridViewPropertyTextBoxCell template and keeps one PropertyDescriptor,
 * keyed by property name, that those cells fetch through GetPropertyDescriptor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    internal class DataGridViewPropertyTextBoxColumn : DataGridViewTextBoxColumn
    {
        private PropertyDescriptor? m_pdProperty;
        private string? m_strPropertyName;

        public DataGridViewPropertyTextBoxColumn()
        {
            CellTemplate = new DataGridViewPropertyTextBoxCell();
        }

        /// <summary>
        /// Reuses the cached descriptor while the name matches, whatever the owner's type. Lookup
        /// exceptions are swallowed and give null, and a null result is looked up again on the next
        /// call.
        /// </summary>
        internal PropertyDescriptor? GetPropertyDescriptor(object objOwner, string strPropertyName)
        {
            if ((m_pdProperty is null) || !string.Equals(strPropertyName, m_strPropertyName))
            {
                m_pdProperty = default!;
                m_strPropertyName = default!;

                try
                {
                    m_pdProperty = TypeDescriptor.GetProperties(objOwner)[strPropertyName];
                    m_strPropertyName = strPropertyName;
                }
                catch { }
            }

            return m_pdProperty;
        }
    }
}
