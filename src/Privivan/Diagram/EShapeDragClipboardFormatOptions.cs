using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Parts that make up the clipboard and drag format name of shapes.
	/// </summary>
	[Flags]
	public enum EShapeDragClipboardFormatOptions
	{
		None = 0,
		ProductName = 1,
		ProductVersion = 2,
		DocumentName = 4,
		PageName = 8,
		Default = ProductName | ProductVersion
	}
}
