using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes options when getting the property value for the <see cref="PropertyList"/>.</summary>
	[Flags]
	[Serializable]
	public enum EPropertyControlValueOptions : byte
	{
		/// <summary>No test.</summary>
		None = 0,

		/// <summary>Validates the value by calling <see cref="PropertyControl.IsValid"/>.</summary>
		ValidateValue = 1,

		/// <summary>Sets the property's value by calling <see cref="System.ComponentModel.PropertyDescriptor.SetValue">PropertyDescriptor.SetValue()</see> method.</summary>
		SetValue = 2,

		/// <summary>Throws an ArgumentException if the property errors out.</summary>
		ThrowException = 4,

		/// <summary>Clears the modified state.</summary>
		ClearModified = 8
	}
}
