/*
 * Writes a Version with only the parts chosen in an EVersionStringOptions mask, dropping any
 * negative part (Version uses -1 for an undefined build or revision) and placing dots only between
 * parts actually written.
 */
using System;
using System.Text;
using System.Globalization;

namespace Privivan
{
	/// <summary>
	/// Additional utility methods for dealing with version numbers and strings.
	/// </summary>
	/// <globalgroupref name="CommonTypesDataType"/>
	public static class VersionUtility
	{
		public static string ToString(this Version objVersion, EVersionStringOptions intOptions = EVersionStringOptions.Revision)
		{
			StringBuilder objSB = new StringBuilder();

			if (((intOptions & EVersionStringOptions.Major) == EVersionStringOptions.Major) && (objVersion.Major >= 0))
			{
				objSB.Append(objVersion.Major.ToString(CultureInfo.InvariantCulture));
			}

			if (((intOptions & EVersionStringOptions.Minor) == EVersionStringOptions.Minor) && (objVersion.Minor >= 0))
			{
				// Adding the dot only after earlier output prevents a leading dot when Major is
				// not selected.
				if (objSB.Length > 0)
				{
					objSB.Append(".");
				}

				objSB.Append(objVersion.Minor.ToString(CultureInfo.InvariantCulture));
			}

			if (((intOptions & EVersionStringOptions.Build) == EVersionStringOptions.Build) && (objVersion.Build >= 0))
			{
				if (objSB.Length > 0)
				{
					objSB.Append(".");
				}

				objSB.Append(objVersion.Build.ToString(CultureInfo.InvariantCulture));
			}

			if (((intOptions & EVersionStringOptions.Revision) == EVersionStringOptions.Revision) && (objVersion.Revision >= 0))
			{
				if (objSB.Length > 0)
				{
					objSB.Append(".");
				}

				objSB.Append(objVersion.Revision.ToString(CultureInfo.InvariantCulture));
			}

			return objSB.ToString();
		}
	}
}
