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

		/// <summary>Caption followed by a line to the right edge, as in the Property style.</summary>
		Line,

		/// <summary>Caption with a line under it across the whole width.</summary>
		Underline,

		/// <summary>Caption on the active caption colours, as a tool window title bar.</summary>
		ToolWindowCaption,

		/// <summary>Caption on a light blue gradient with a frame line at the bottom.</summary>
		VS2008_LightBlue,

		/// <summary>Default style.</summary>
		Default = Outlook,
	}
}
