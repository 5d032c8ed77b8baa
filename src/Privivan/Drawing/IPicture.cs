/*
 * Contract for a disposable picture that reports its size and draws itself into a destination
 * rectangle in a given scale unit and shape.
 */
using System.Drawing;


namespace Privivan.Drawing
{
	public interface IPicture : IDisposableObject
	{
		SizeF Size { get; }
		
		void Draw(System.Drawing.Graphics objGraphics, RectangleF rcDestinationBounds, EScaleUnit intDestinationUnit, EPxPictureShapeType intShapeType);
	}
}
