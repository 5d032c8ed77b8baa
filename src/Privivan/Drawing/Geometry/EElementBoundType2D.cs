/*
 * Chooses which 2D element bounds to use: normalized, relative normalized or path, each plain or
 * transformed.
 */
using System;


namespace Privivan.Drawing.Geometry
{
	[Serializable]
	public enum EElementBoundType2D : byte
	{
		None = 0,

		NormalizedBounds = 1,
		RelativeNormalizedBounds = 2,
		TransformedNormalizedBounds = 3,
		TransformedRelativeNormalizedBounds = 4,

		PathBounds = 5,
		TransformedPathBounds = 6
	}
}
