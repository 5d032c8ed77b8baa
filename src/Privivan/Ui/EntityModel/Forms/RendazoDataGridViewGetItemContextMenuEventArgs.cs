/*
 * Carries the grid row for which a context menu is requested, together with the menu options, both
 * set in the constructor and read-only afterwards.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoDataGridViewGetItemContextMenuEventArgs : EventArgs
    {
        public RendazoDataGridViewGetItemContextMenuEventArgs( DataGridViewRow objRow, EContextMenuOptions intOptions )
        {
            this.Row = objRow;
            this.Options = intOptions;
        }
        public DataGridViewRow Row
        {
            get;
            private set;
        }
        public EContextMenuOptions Options
        {
            get;
            private set;
        }
    }
}
