/*
 * Handler returning the ContextMenuStrip to show, given a sender and item event arguments.
 */
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms {
    public delegate ContextMenuStrip RendazoDataGridGetItemContextMenuEventHandler(object sender, RendazoDataGridViewGetItemContextMenuEventArgs e);
}
