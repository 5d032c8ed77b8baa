using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Directions in which a path may leave a connection point.
	/// </summary>
	[Flags]
	public enum EPathFinderDirections
	{
		None = 0,
		North = 1,
		East = 2,
		South = 4,
		West = 8,
		All = North | East | South | West
	}
}
