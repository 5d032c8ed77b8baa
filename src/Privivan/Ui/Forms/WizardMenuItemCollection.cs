/*
 * Holds the child elements of a wizard menu object under its owner.
 */
using Privivan.Drawing.Effects;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	public class WizardMenuItemCollection : UIElementChildCollection
	{
		public WizardMenuItemCollection( UIElement objOwner ) : base( objOwner ) 
		{
		}
	}
}
