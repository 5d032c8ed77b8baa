namespace Privivan.Diagram.Forms
{
	/// <summary>
	/// The colour component a colour selector shows along its axis.
	/// </summary>
	public enum EColorSelectorDrawStyle
	{
		Hue,
		Saturation,
		Brightness,
		Red,
		Green,
		Blue
	}
}
