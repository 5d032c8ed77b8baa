/*
 * Contract UiService.Initialize uses to hand an object its service; it also exposes one.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public interface IUiServiceConsumer : IUiServiceProvider {
        void InitializeUiService(UiService objUiService);
    }
}
