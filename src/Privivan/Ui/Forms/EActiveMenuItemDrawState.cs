using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes the draw state of an active menu item.</summary>
	[Flags]
	public enum EActiveMenuItemDrawState : ushort
	{
		/// <summary>The active menu item is in normal state.</summary>
		Normal = 0,

		/// <summary>The mouse is hovering the active menu item.</summary>
		Hover = 1,

		/// <summary>The mouse is pressing on the active menu item.</summary>
		Pressed = 2,

		/// <summary>The active menu item is selected.</summary>
		Selected = 4,

		/// <summary>The active menu item class has a progress.</summary>
		Progress = 8,

		/// <summary>The active menu item is disabled.</summary>
		Disabled = 16
	}
}
