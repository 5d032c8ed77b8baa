using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of scrolling a rectangle into view (CanvasControl.ScrollInView).
	/// </summary>
	[Flags]
	public enum EScollInViewOptions
	{
		None = 0,
		/// <summary>
		/// A rectangle larger than the canvas is centred instead of aligned.
		/// </summary>
		CenterOnOverflow = 1
	}
}
