/*
 * List of data object formats with lookup by format name. Contains(string) reuses TryGetItem, so
 * both match names case-insensitively by ordinal comparison and stop at the first match.
 */
using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
	public class DataObjectFormatCollection : List<DataObjectFormat>
	{
		public DataObjectFormatCollection()
		{}

		public DataObjectFormatCollection(Int32 intCapacity) : base(intCapacity)
		{}

		/// <summary>
		/// Linear scan in list order, so cost grows with Count.
		/// </summary>
		public Boolean TryGetItem(String strFormat, out DataObjectFormat objOutFormat)
		{
			for (Int32 i = 0; i < Count; i++)
			{
				DataObjectFormat objFormat = this[i];
				if (String.Equals(strFormat, objFormat.FormatName, StringComparison.OrdinalIgnoreCase))
				{
					objOutFormat = objFormat;
					return true;
				}
			}
			objOutFormat = null;
			return false;
		}

		public Boolean Contains(String strFormat)
		{
			DataObjectFormat objFormat;
			return TryGetItem(strFormat, out objFormat);
		}
	}
}
