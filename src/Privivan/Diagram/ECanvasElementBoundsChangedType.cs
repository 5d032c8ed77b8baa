using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Which parts of an element's bounds changed.
	/// </summary>
	[Flags]
	public enum ECanvasElementBoundsChangedType
	{
		None = 0,
		X = 1,
		Y = 2,
		Location = X | Y,
		Width = 4,
		Height = 8,
		Size = Width | Height,
		Bounds = Location | Size,
		Rotation = 16,
		All = Bounds | Rotation
	}
}
