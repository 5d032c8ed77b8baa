using System;

namespace Privivan
{
	/// <summary>
	/// An item, for instance of a list or combo box, that stands for one value of an enumeration.
	/// </summary>
	public interface IItemWithEnumValue<TEnum>
		where TEnum : struct, Enum
	{
		TEnum Value { get; }
	}
}
