namespace Privivan.Ui.Forms
{
    /// <summary>Handles the tool strip events of a tool strip child manager.</summary>
    public delegate void ToolStripChildManagerToolStripEventHandler(object sender, ToolStripChildManagerToolStripEventArgs e);
}
