using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines the state of the <see cref="TokenItem"/> for drawing.</summary>
	[DefaultValue(ETokenItemState.Normal)]
	public enum ETokenItemState : byte
	{
		/// <summary>Normal state.</summary>
		Normal = 0,

		/// <summary>Normal hover state.</summary>
		Hover = 1,

		/// <summary>Normal selected state.</summary>
		SelectedNormal = 2,

		/// <summary>Normal selected hover state.</summary>
		SelectedHover = 3,

		/// <summary>Error normal state.</summary>
		ErrorNormal = 4,

		/// <summary>Error hover state.</summary>
		ErrorHover = 5,

		/// <summary>Error selected normal state.</summary>
		ErrorSelectedNormal = 6,

		/// <summary>Error selected hover state.</summary>
		ErrorSelectedHover = 7,

		/// <summary>Loading normal state.</summary>
		LoadingNormal = 8,

		/// <summary>Loading hover state.</summary>
		LoadingHover = 9,

		/// <summary>Loading selected normal state.</summary>
		LoadingSelectedNormal = 10,

		/// <summary>Loading selected hover state.</summary>
		LoadingSelectedHover = 11,

		/// <summary>Disabled state.</summary>
		Disabled = 12,
	}
}
