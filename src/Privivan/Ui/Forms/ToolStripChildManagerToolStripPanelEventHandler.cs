namespace Privivan.Ui.Forms
{
    /// <summary>Handles the tool strip panel events of a tool strip child manager.</summary>
    public delegate void ToolStripChildManagerToolStripPanelEventHandler(object sender, ToolStripChildManagerToolStripPanelEventArgs e);
}
