/*
 * Byte result of a BeforeLoginEventHandler; zero, the default value, is LoginRequired.
 */
namespace Privivan.Ui.EntityModel.Forms {
    public enum EProgramLoginResult : byte {
	    LoginRequired=0,
	    SkipLogin=1,
	    ExitApplication=2,
    }
}
