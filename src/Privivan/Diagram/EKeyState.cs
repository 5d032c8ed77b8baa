using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Mouse buttons and modifier keys held during a drag, as Windows reports them.
	/// </summary>
	[Flags]
	public enum EKeyState
	{
		None = 0,
		MouseLeft = 1,
		MouseRight = 2,
		Shift = 4,
		Control = 8,
		MouseMiddle = 16,
		Alt = 32
	}
}
