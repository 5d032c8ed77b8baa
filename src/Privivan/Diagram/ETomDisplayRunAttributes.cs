using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Attributes of a displayed text run.
	/// </summary>
	[Flags]
	public enum ETomDisplayRunAttributes : ushort
	{
		None = 0,
		EndParagraph = 1,
		Tab = 2,
		Splittable = 4,
		NoJoin = 8,
		StartWhiteSpace = 16,
		EndWhiteSpace = 32,
		WhiteSpaces = 64,
		IncludePrevious = 128,
		IncludeNext = 256
	}
}
