using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Effective visibility of a canvas element; any value but Visible keeps it from painting and hit tests.
	/// </summary>
	[Flags]
	public enum ECanvasElementVisibility
	{
		Visible = 0,
		Hidden = 1,
		Collapsed = 2,
		AncestorHidden = 4,
		AncestorContainerCollapsed = 8,
		AncestorSuperiorCollapsed = 16,
		InPlaceEditing = 32
	}
}
