using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of applying a zoom factor typed into a zoom tool strip item.
	/// </summary>
	[Flags]
	public enum EToolStripZoomComboBoxZoomOptions
	{
		None = 0,
		/// <summary>
		/// Applies the zoom factor even when it has not changed.
		/// </summary>
		Force = 1
	}
}
