using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of computing the bounds of a set of visual elements.
	/// </summary>
	[Flags]
	public enum EVisualElementBoundOptions2D
	{
		None = 0,
		/// <summary>
		/// Only visible elements count.
		/// </summary>
		IsVisible = 1,
		Visible = IsVisible,
		IncludeThis = 2,
		IncludeCollision = 4,
		ApplyInflation = 8,
		FullBounds = 16
	}
}
