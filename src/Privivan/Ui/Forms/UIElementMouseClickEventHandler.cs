namespace Privivan.Ui.Forms
{
    /// <summary>Handles the UIElementClick event of a UI element tree view.</summary>
    public delegate void UIElementMouseClickEventHandler(object sender, UIElementMouseClickEventArgs e);
}
