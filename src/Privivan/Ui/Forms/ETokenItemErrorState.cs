using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines the state of the <see cref="TokenItem"/> errorness.</summary>
	[DefaultValue(ETokenItemErrorState.None)]
	public enum ETokenItemErrorState : byte
	{
		/// <summary>No error.</summary>
		None = 0,

		/// <summary>Error.</summary>
		Error
	}
}
