/*
 * A page type that adds no behavior of its own beyond WizardMenuPage.
 */
using System.Windows.Forms;

namespace Privivan.Ui.Forms {
	public class WizardMenuTabPage : WizardMenuPage {

		public WizardMenuTabPage() {
		}
	}
}
