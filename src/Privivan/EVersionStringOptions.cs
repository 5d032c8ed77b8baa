using System;

namespace Privivan
{
	/// <summary>
	/// How many components of a version are written by <see cref="VersionUtility.ToString(Version, EVersionStringOptions)"/>.
	/// Each option includes the ones before it, so Minor writes "major.minor" and Revision writes
	/// every component that is set.
	/// </summary>
	[Flags]
	public enum EVersionStringOptions
	{
		/// <summary>
		/// Only the major component.
		/// </summary>
		Major = 0x1,

		/// <summary>
		/// Major and minor components.
		/// </summary>
		Minor = Major | 0x2,

		/// <summary>
		/// Major, minor and build components.
		/// </summary>
		Build = Minor | 0x4,

		/// <summary>
		/// All components: major, minor, build and revision.
		/// </summary>
		Revision = Build | 0x8,
	}
}
