using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes how to align a tab.</summary>
	[Serializable]
	public enum EMsdnTabAlignment : byte
	{
		/// <summary>Aligns the tab to the left.</summary>
		Left,

		/// <summary>Aligns the tab to the right.</summary>
		Right
	}
}
