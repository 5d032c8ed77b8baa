using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of a canvas paint pass.
	/// </summary>
	[Flags]
	public enum ECanvasElementPaintOptions
	{
		None = 0,
		/// <summary>
		/// The page is painted for a printer.
		/// </summary>
		IsPrinting = 1,
		/// <summary>
		/// The page is painted in a preview control.
		/// </summary>
		IsPreviewControl = 2,
		/// <summary>
		/// The page is painted into an exported image.
		/// </summary>
		IsExportToImage = 4,
		/// <summary>
		/// Connectors are painted.
		/// </summary>
		ShowConnectors = 8,
		/// <summary>
		/// The page background is filled.
		/// </summary>
		FillBackground = 16
	}
}
