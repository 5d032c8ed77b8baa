using System.Windows.Forms;

using Privivan.Ui;

namespace Privivan.Ui.Forms {
	public class WizardMenuDocument : UIElement {

		public WizardMenuDocument() { }

		/// <summary>
		/// Pages are stored in a page-specific collection, which the Pages property casts Children
		/// back to.
		/// </summary>
		protected override UIElementChildCollection CreateChildrenInstance() {
			return new WizardMenuPageCollection(this);
		}

		public WizardMenuPageCollection Pages {
			get { return (WizardMenuPageCollection)this.Children; }
		}
	}
}
