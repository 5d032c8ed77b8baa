/*
 * Holds a format's display name and result name; the one-argument constructor uses the same string
 * for both, and the parameterless one leaves both null.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public sealed class DataObjectFormatDescriptor
	{
		public String DisplayName { get; set; }
		public String ResultName { get; set; }

		public DataObjectFormatDescriptor()
		{
		}

		public DataObjectFormatDescriptor(String strDisplayName)
			: this(strDisplayName, strDisplayName)
		{
		}

		public DataObjectFormatDescriptor(String strDisplayName, String strResultName)
		{
			DisplayName = strDisplayName;
			ResultName = strResultName;
		}
	}
}
