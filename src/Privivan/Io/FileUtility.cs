using System.IO;

namespace Privivan.Io
{
	/// <summary>
	/// File name and file helpers of the document's load and save.
	/// </summary>
	public static class FileUtility
	{
		/// <summary>
		/// Returns the full path of a file as the file system spells it: relative parts are
		/// resolved, and each folder and the file name take the casing they have on disk (e.g.
		/// "c:\docs\page.cipx" becomes "C:\Docs\Page.cipx"). A path that does not exist is returned
		/// resolved only.
		/// </summary>
		public static string GetSystemFileName(string strFileName)
		{
			string strFullPath = Path.GetFullPath(strFileName);

			if((File.Exists(strFullPath) == false) && (Directory.Exists(strFullPath) == false))
			{
				return strFullPath;
			}

			return GetSystemFileSystemName(new DirectoryInfo(strFullPath));
		}

		private static string GetSystemFileSystemName(DirectoryInfo objEntry)
		{
			DirectoryInfo objParent = objEntry.Parent;

			// The root (e.g. "C:\" or "/") is kept as given, with an upper case drive letter.
			if(objParent == null)
			{
				return objEntry.FullName.ToUpperInvariant();
			}

			string strName = objEntry.Name;
			FileSystemInfo[] arrEntries = objParent.GetFileSystemInfos(strName);

			// An exact match wins over one that differs in case only (file systems that tell the
			// two apart).
			for(int intIndex = 0; intIndex < arrEntries.Length; intIndex++)
			{
				if(arrEntries[intIndex].Name == strName)
				{
					return Path.Combine(GetSystemFileSystemName(objParent), strName);
				}
			}

			if(arrEntries.Length > 0)
			{
				strName = arrEntries[0].Name;
			}

			return Path.Combine(GetSystemFileSystemName(objParent), strName);
		}

		/// <summary>
		/// Deletes the file when there is one; a missing file is no error.
		/// </summary>
		public static void DeleteIfExists(string strFileName)
		{
			if(File.Exists(strFileName))
			{
				File.Delete(strFileName);
			}
		}
	}
}
