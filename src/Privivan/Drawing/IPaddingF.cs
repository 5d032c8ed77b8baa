/*
 * Read-only contract for floating-point padding on the left, top, right and bottom.
 */
namespace Privivan.Drawing
{
	public interface IPaddingF
	{
		float Left { get; }
		float Top { get; }
		float Right { get; }
		float Bottom { get; }
	}
}
