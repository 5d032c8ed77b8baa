namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the <see cref="WizardMenu"/> page Shown and Hidden events.</summary>
	public delegate void WizardMenuPageShowHideEventHandler(WizardMenuPage mpShowPage, WizardMenuPage mpHidePage);
}
