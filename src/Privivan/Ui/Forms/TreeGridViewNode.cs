/*
 * Row type of a TreeGridView. It keeps its own sited flag and forwards Sited and UnSited to each
 * TreeGridViewExpandableCell among its cells; those cells only apply tree padding while sited.
 * Siting sets the node flag before the cells, and unsiting clears the cells before the node, so
 * each step mirrors the other.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
    [ToolboxItem(false),
        DesignTimeVisible(false)]
    public class TreeGridViewNode : DataGridViewNumberedRow
    {
        public TreeGridViewNode() { }
        
        private IBindingTreeView GetBindingTreeView()
        {
            TreeGridView objGrid = this.TreeGridView;
            if (objGrid != null)
            {
                return objGrid.BindingTreeView;
            }
            return null;
        }

        [Browsable(false)]
        public TreeGridView TreeGridView
        {
            get
            {
                return DataGridView as TreeGridView;
            }
        }
        /// <summary>
        /// Each expandable cell throws if it is not sited. An exception here leaves this node's
        /// IsSited still true and later cells untouched.
        /// </summary>
        protected internal virtual void UnSited()
        {
            foreach (object objCell in this.Cells)
            {
                var objTreeViewCell = objCell as TreeGridViewExpandableCell;
                if (objTreeViewCell != null)
                {
                    objTreeViewCell.UnSited();
                }
            }
            this.IsSited = false;
        }
        /// <summary>
        /// A cell that is already sited throws. The node's flag is already true by then, and later
        /// cells are not sited.
        /// </summary>
        protected internal virtual void Sited()
        {
            this.IsSited = true;
            for (int i = 0; i < this.Cells.Count; i++)
            {
                var objTreeViewCell = Cells[i] as TreeGridViewExpandableCell;
                if (objTreeViewCell != null)
                {
                    objTreeViewCell.Sited();
                }
            }
        }

        public override object Clone()
        {
            return (TreeGridViewNode)base.Clone();
        }
        private void OnImageChanged(System.Drawing.Image value)
        {
            if (IsSited && this.Displayed)
            {
                TreeGridView objTreeGrid = this.TreeGridView;
                if (objTreeGrid != null)
                {
                    objTreeGrid.InvalidateRow(this.Index);
                }
            }
        }

        protected override DataGridViewCellCollection CreateCellsInstance()
        {
            return base.CreateCellsInstance();
        }
        
        [Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewCellCollection Cells
        {
            get
            {
                return base.Cells;
            }
        }
        /// <summary>
        /// Only Sited and UnSited change this. It is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        internal bool IsSited { get; private set; }

        /// <summary>
        /// Produces for example "TreeGridViewNode { Index=3 }", using the current culture to format
        /// the index.
        /// </summary>
        public override string ToString()
        {
            var objBuilder = new System.Text.StringBuilder(36);
            objBuilder.Append("TreeGridViewNode { Index=");
            objBuilder.Append(Index.ToString(System.Globalization.CultureInfo.CurrentCulture));
            objBuilder.Append(" }");
            return objBuilder.ToString();
        }
    }
}
