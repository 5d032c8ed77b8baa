using System;

namespace Privivan.Globalization
{
	/// <summary>
	/// Defines how a value is given.
	/// </summary>
	[Serializable]
	public enum EValueType : byte
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Plain text.
		/// </summary>
		Text = 1,

		/// <summary>
		/// Expression.
		/// </summary>
		Expression = 2,

		/// <summary>
		/// Script.
		/// </summary>
		Script = 3
	}
}
