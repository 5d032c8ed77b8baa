using System;
using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines the type of the button inside the <see cref="TokenComboBox"/>.</summary>
	[DefaultValue(ETokenComboBoxButtonType.None)]
	[Serializable]
	public enum ETokenComboBoxButtonType : byte
	{
		/// <summary>No button.</summary>
		None,

		/// <summary>Normal button.</summary>
		Normal,

		/// <summary>ComboBox button.</summary>
		ComboBox,

		/// <summary>Browse button.</summary>
		Browse,
	}
}
