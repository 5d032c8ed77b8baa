/*
 * Flag enums for loadable object properties, whose named values combine bitwise.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Ui.Serialization;

namespace Privivan.Ui
{
	[Flags]
	[DefaultValue(LoadableObjectPropertyEnsureLoadedOptions.None)]
	public enum LoadableObjectPropertyEnsureLoadedOptions
	{
		None = 0,
		Scalar = 0x1,
		List = 0x2,
		All = Scalar | List,
		/// <summary>
		/// Default equals Scalar (1), so the two compare equal.
		/// </summary>
		Default = Scalar
	}

	[Flags]
	[DefaultValue(LoadableObjectPropertyState.None)]
	public enum LoadableObjectPropertyState
	{
		None = 0,
		Select = 0x1,
		Insert = 0x2,
		Remove = 0x4,
		Reload = 0x8,
		/// <summary>
		/// All is 0x7 and leaves out Reload (0x8).
		/// </summary>
		All = Select | Insert | Remove
	}
}
