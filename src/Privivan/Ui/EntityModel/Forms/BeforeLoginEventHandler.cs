/*
 * Delegate that receives a UiService subtype and returns an EProgramLoginResult choice.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public delegate EProgramLoginResult BeforeLoginEventHandler<TUiService>(TUiService objUiService) where TUiService : UiService;
}
