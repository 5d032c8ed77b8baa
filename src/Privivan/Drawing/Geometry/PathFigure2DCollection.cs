/*
 * Names a list of PathFigure2D objects and adds nothing to List<T>.
 */
namespace Privivan.Drawing.Geometry
{
    public class PathFigure2DCollection : System.Collections.Generic.List<PathFigure2D>
    {
    }
}
