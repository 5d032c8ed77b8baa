/*
 * Shows a modal-style list of the objects that block a delete, built entirely in code. Setting
 * ObjectsInUse replaces the array and at once rebuilds the list, with one row for each descriptor
 * that GetInUseBy returns, so an object with no uses gives no row. The OK button is both the
 * accept and the cancel button, so Enter and Escape both close the dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Tells why a delete was refused: lists each object that is in use, with every object that
    /// uses it and the property through which it does, one row a use.
    /// </summary>
    public class ObjectsInUseDialog : Form
    {
        private readonly Label m_lblMessage;
        private readonly ListView m_lvwObjects;
        private readonly Button m_cmdOK;
        /// <summary>
        /// Starts as an empty array, and the setter never stores null, so the getter and FillList
        /// always have an array to enumerate.
        /// </summary>
        private IUIObjectInUse[] m_arrObjectsInUse = new IUIObjectInUse[0];

        public ObjectsInUseDialog()
        {
            this.SuspendLayout();

            m_lblMessage = new Label
            {
                Dock = DockStyle.Top,
                Height = 36,
                Padding = new Padding(6),
                Text = "The selected items can not be deleted because other objects use them:"
            };
            m_lvwObjects = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = false,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            m_lvwObjects.Columns.Add("Object", 160);
            m_lvwObjects.Columns.Add("Used by", 160);
            m_lvwObjects.Columns.Add("Property", 120);
            m_cmdOK = new Button
            {
                Text = "OK",
                DialogResult = DialogResult.OK,
                Anchor = AnchorStyles.Right | AnchorStyles.Bottom
            };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            // The panel still has its default width of 200 here, so the button, 75 wide by
            // default, is placed at x = 117; its right and bottom anchor keeps that right margin
            // once docking widens the panel.
            m_cmdOK.Location = new Point(pnlButtons.Width - m_cmdOK.Width - 8, 8);
            pnlButtons.Controls.Add(m_cmdOK);

            this.Text = "Objects in use";
            this.ClientSize = new Size(460, 280);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = m_cmdOK;
            // Escape closes through the same OK button, because the dialog has nothing to cancel.
            this.CancelButton = m_cmdOK;
            // Docking runs in reverse order of adding: the button panel is docked first, then the
            // label, and the fill list, added first, takes only the space left over.
            this.Controls.Add(m_lvwObjects);
            this.Controls.Add(m_lblMessage);
            this.Controls.Add(pnlButtons);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// The objects in use to list; setting them fills the list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IUIObjectInUse[] ObjectsInUse
        {
            get { return m_arrObjectsInUse; }
            set
            {
                // Assigning null clears the list instead of failing.
                m_arrObjectsInUse = value ?? new IUIObjectInUse[0];
                this.FillList();
            }
        }

        private void FillList()
        {
            // Redraw is suspended during the rebuild, and EndUpdate sits in finally so drawing
            // resumes even if GetInUseBy throws.
            m_lvwObjects.BeginUpdate();
            try
            {
                m_lvwObjects.Items.Clear();
                foreach (IUIObjectInUse objObject in m_arrObjectsInUse)
                {
                    // Null entries are skipped rather than producing a row.
                    if (objObject == null)
                    {
                        continue;
                    }
                    foreach (UIObjectInUseDescriptor objUse in objObject.GetInUseBy())
                    {
                        // The object text is repeated on each of its rows; Convert.ToString turns
                        // a null owner into an empty cell.
                        ListViewItem objItem = new ListViewItem(Convert.ToString(objObject));
                        objItem.SubItems.Add(Convert.ToString(objUse.Owner));
                        objItem.SubItems.Add(objUse.OwnerPropertyName ?? string.Empty);
                        // Every row of one object carries that same object as Tag.
                        objItem.Tag = objObject;
                        m_lvwObjects.Items.Add(objItem);
                    }
                }
            }
            finally
            {
                m_lvwObjects.EndUpdate();
            }
        }
    }
}
