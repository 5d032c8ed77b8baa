/*
 * Contract for building a Path2D from a custom geometry under a given transform matrix.
 */
namespace Privivan.Drawing.Geometry
{
	public interface IGraphicsPathProvider
	{
		Path2D CreatePathInstance(Matrix2D mxTransform, CustomGeometry2D objGeometry);
	}
}
