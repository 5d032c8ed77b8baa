/*
 * Gives text styles the same string-only name conversion as ShapeStyleConverter.
 */
using Privivan.Diagram;

namespace Privivan.Diagram.Shapes
{
	public class ShapeTextStyleConverter : ShapeStyleConverter
	{
		public ShapeTextStyleConverter()
		{
		}
	}
}
