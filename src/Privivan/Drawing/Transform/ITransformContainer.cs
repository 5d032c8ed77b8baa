/*
 * Contract for containers that may expose a client rectangle, as indicated by
 * SupportsClientRectangle.
 */
using System.Drawing;


namespace Privivan.Drawing.Transform
{
	public interface ITransformContainer
	{
		bool SupportsClientRectangle { get; }
		RectangleF ClientRectangle { get; }
	}
}
