using System;


namespace Privivan.Drawing.Geometry
{
	/// <summary>
	/// Each level includes the bits of the one before it: SelectionPath implies Path, and Path
	/// implies PathBounds.
	/// </summary>
	[Flags]
	public enum EGeometry2DHitTestOptions : byte
	{
		None = 0,

		PathBounds = 1 << 0,

		/// <summary>
		/// Examine joints, curves, etc. I.e. "wireframe".
		/// </summary>
		Path = (1 << 1) | PathBounds,

		/// <summary>
		/// Examine filled areas between joints, curves, etc. I.e. "shaded solid"
		/// </summary>
		SelectionPath = (1 << 2) | Path
	}
}
