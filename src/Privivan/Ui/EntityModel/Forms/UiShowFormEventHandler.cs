/*
 * Signature for ShowForm subscribers, which receive the requested form type, mode and options.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public delegate void UiShowFormEventHandler(object sender, UiShowFormEventArgs e);
}
