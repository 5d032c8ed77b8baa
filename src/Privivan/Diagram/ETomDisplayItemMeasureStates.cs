using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Measure state of a display item.
	/// </summary>
	[Flags]
	public enum ETomDisplayItemMeasureStates
	{
		None = 0
	}
}
