/*
 * Contracts for objects that report horizontal and vertical resolution, either separately or as
 * one SizeF.
 */
using System.Drawing;


namespace Privivan.Drawing
{
	public interface IDpiProvider
	{
		float DpiX { get; }
		float DpiY { get; }
	}

	public interface IDpiProviderEx : IDpiProvider
	{
		SizeF Dpi { get; }
	}
}
