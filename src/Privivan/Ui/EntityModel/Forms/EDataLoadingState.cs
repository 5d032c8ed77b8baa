/*
 * Byte state advancing None, Loading, Loaded, implicitly numbered zero, one and two.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public enum EDataLoadingState : byte {
        None=0,
        Loading,
        Loaded,
    }
}
