using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// How a page view lays out the text of an element (see CanvasPageView.TryGetLayoutAndOldTransform).
	/// </summary>
	[Flags]
	public enum ECanvasElementLayoutOptions
	{
		None = 0,
		/// <summary>
		/// The layout follows the element's rotation.
		/// </summary>
		SupportRotation = 1,
		/// <summary>
		/// The layout is snapped to whole pixels.
		/// </summary>
		Snap = 2,
		/// <summary>
		/// Text of an element with a negative width or height is flipped back so it reads normally.
		/// </summary>
		AutoScaleTextNegativeSizeFlipXY = 4
	}
}
