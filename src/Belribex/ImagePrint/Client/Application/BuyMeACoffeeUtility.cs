/*
 * Keeps a per-user registry flag saying whether the support dialog should be shown, and opens that
 * dialog modally over a given owner window.
 */
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Application {

    public static class BuyMeACoffeeUtility {
        public const string BuyMeACoffeeUrl = @"https://www.buymeacoffee.com/example-author";
        public const string BuyMeACoffeeShowFieldName = "BuyMeACoffeeShow";
        public const string BuyMeACoffeeUserPromptDateFieldName = "BuyMeACoffeeUserPromptDate";

        public static bool ShouldShowDialog {
            get => WindowsApplicationUtility.GetUserRegistryValue<bool>(BuyMeACoffeeShowFieldName, true);
            set => WindowsApplicationUtility.SetUserRegistryValue<bool>(BuyMeACoffeeShowFieldName, value);
        }

        public static void ShowBuyMeACoffeeDialog(IWin32Window objOwner) {
            // The using block disposes the form once the modal dialog closes, because a form shown
            // with ShowDialog is hidden on close but not disposed.
            using (var frmBuyMeACoffee = new BuyMeACoffeeDialog()) {
                frmBuyMeACoffee.ShowDialog(objOwner);
            }
        }

    }
}
