namespace Privivan.Ui.Forms
{
	/// <summary>Defines the style of the <see cref="ZoomSlider"/> thumb.</summary>
	public enum EZoomSliderThumbStyle : byte
	{
		/// <summary>Displays the thumb with the left-top corner being cut and hypotenuse pointing towards the right-bottom corner.</summary>
		TopLeft,

		/// <summary>Displays the thumb with the right-bottom corner being cut and hypotenuse pointing towards the left-top corner.</summary>
		BottomRight,

		/// <summary>Displays the thumb as a thin rectangle.</summary>
		Rectangle,

		/// <summary>Displays the thumb as a wide rectangle with rounded corners.</summary>
		Wide
	}
}
