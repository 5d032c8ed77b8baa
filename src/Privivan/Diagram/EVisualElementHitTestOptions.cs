using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options that filter and refine hit tests of visual elements.
	/// </summary>
	[Flags]
	public enum EVisualElementHitTestOptions
	{
		None = 0,
		/// <summary>
		/// Only elements whose visibility is Visible are hit.
		/// </summary>
		IsVisible = 1,
		/// <summary>
		/// Only selectable elements are hit.
		/// </summary>
		IsSelectable = 2,
		/// <summary>
		/// Only elements that accept drops are hit.
		/// </summary>
		AllowDrop = 4,
		GeometryBounds = 8,
		/// <summary>
		/// Tests against the geometry's path.
		/// </summary>
		GeometryPath = 16,
		/// <summary>
		/// Tests against the geometry's selection path.
		/// </summary>
		GeometrySelectionPath = 32,
		FrameBounds = 64,
		SubParts = 128,
		Allow_IntersectedBorder = 256,
		AllowIntersectedBorder_OnlyIfNotContained = 512,
		Ignore_ExceedsClient = 1024,
		Ignore_NotVisible = 2048,
		Ignore_StandOut = 4096,
		Include_Opened = 8192,
		CenteredFidelityTestSupported = 16384,
		PrecisionNotRequired = 32768,
		/// <summary>
		/// Visible elements only.
		/// </summary>
		Default = IsVisible
	}
}
