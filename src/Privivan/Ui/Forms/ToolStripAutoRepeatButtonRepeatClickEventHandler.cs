namespace Privivan.Ui.Forms
{
    /// <summary>Handles the RepeatClick event of an auto-repeat tool strip button.</summary>
    public delegate void ToolStripAutoRepeatButtonRepeatClickEventHandler(object sender, ToolStripAutoRepeatButtonRepeatClickEventArgs e);
}
