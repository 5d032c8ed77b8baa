/*
 * Typed collection of LineStyle2D; the second constructor passes an initial capacity to the base.
 */
using Privivan.Collections;

namespace Privivan.Drawing
{
    public class LineStyle2DCollection : CollectionBase<LineStyle2D>
    {
        public LineStyle2DCollection()
        {
        }

        public LineStyle2DCollection(int intCapacity) : base(intCapacity) { }
    }
}
