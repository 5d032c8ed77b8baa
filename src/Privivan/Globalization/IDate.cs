using System;

namespace Privivan.Globalization
{
	/// <summary>
	/// Date base.
	/// </summary>
	public interface IDateBase : IValidatable
	{
		/// <summary>
		/// The year.
		/// </summary>
		short Year { get; }

		/// <summary>
		/// The month.
		/// </summary>
		byte Month { get; }

		/// <summary>
		/// The day of month.
		/// </summary>
		byte Day { get; }

		/// <summary>
		/// Gets the native date (not the date with a fixed century).
		/// </summary>
		DateTime Value { get; }
	}

	/// <summary>
	/// Mutable date.
	/// </summary>
	public interface IDate : IDateBase
	{
		/// <summary>
		/// Gets the date equivalent to <see cref="IDateBase"/>, fixing century.
		/// </summary>
		DateTime Date { get; }
	}
}
