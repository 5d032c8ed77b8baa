/*
 * Holds the page elements of a wizard menu under its owner.
 */
using Privivan.Drawing.Effects;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	public class WizardMenuPageCollection : UIElementChildCollection
	{
		public WizardMenuPageCollection( UIElement objOwner ) : base( objOwner ) {}
				
	}
}
