/*
 * Display mode carried in UiShowFormEventArgs from ShowNormalForm to ShowForm subscribers.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public enum EUiShowFormMode : byte {
        Normal,
        Dialog,
        MdiChild,
    }
}
