/*
 * Column for the tree part of a TreeGridView. Its cell template is a TreeGridViewExpandableCell.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class TreeGridViewExpandableColumn : DataGridViewUITypeEditorColumn
    {
        public TreeGridViewExpandableColumn()
        {
            this.CellTemplate = new TreeGridViewExpandableCell();
        }
        public override object Clone()
        {
            return (TreeGridViewExpandableColumn)base.Clone();
        }
        /// <summary>
        /// Redeclared only to attach DefaultValue(Automatic), so designers treat Automatic as this
        /// column's default.
        /// </summary>
        [DefaultValue(DataGridViewColumnSortMode.Automatic)]
        public new DataGridViewColumnSortMode SortMode
        {
            get
            {
                return base.SortMode;
            }
            set
            {
                base.SortMode = value;
            }
        }
    }
}
