using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of computing the bounds of a set of visual elements; the values are cast to EVisualElementHitTestOptions, so IsVisible shares its value and the others lie above the hit-test flags.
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
		IncludeThis = 65536,
		IncludeCollision = 131072,
		ApplyInflation = 262144,
		FullBounds = 524288
	}
}
