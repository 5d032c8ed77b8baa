namespace Privivan.Ui.EntityModel.Forms {
    /// <summary>
    /// Handler for progress changes reported by an Rendazo control.
    /// </summary>
    public delegate void RendazoControlProgressChangedEventHandler(object sender, RendazoControlProgressChangedEventArgs e);
}
