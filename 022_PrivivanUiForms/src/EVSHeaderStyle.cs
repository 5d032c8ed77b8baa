using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes the header style for Visual Studio controls.</summary>
	[DefaultValue(EVSHeaderStyle.Outlook)]
	public enum EVSHeaderStyle : byte
	{
		/// <summary>Outlook style.</summary>
		Outlook = 0,

		/// <summary>Property style.</summary>
		Property = 1,

		/// <summary>Gradient style.</summary>
		Gradient,

		/// <summary>Section Header style.</summary>
		SectionHeader,

		/// <summary>Default style.</summary>
		Default = Outlook,
	}
}
