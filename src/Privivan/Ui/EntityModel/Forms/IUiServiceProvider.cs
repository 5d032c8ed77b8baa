/*
 * Exposes the UiService an object works with; IUiServiceConsumer extends this contract.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public interface IUiServiceProvider {
        UiService UiService { get; }
    }
}
