using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of painting a page into an exported image.
	/// </summary>
	[Flags]
	public enum EShapeExportPaintOptions
	{
		None = 0,
		/// <summary>
		/// Connectors are painted too.
		/// </summary>
		Connectors = 1
	}
}
