using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Attributes of a displayed paragraph.
	/// </summary>
	[Flags]
	public enum ETomDisplayParagraphAttributes
	{
		None = 0,
		/// <summary>
		/// The paragraph's lines must be wrapped again.
		/// </summary>
		ReWrap = 1
	}
}
