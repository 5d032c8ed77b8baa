/*
 * Mutable record of a line jump's location and width; HalfWidth is recomputed from Width on each
 * read.
 */
using Privivan.Collections;
using System.ComponentModel;
using System.Drawing;

namespace Privivan.Drawing
{
    public class LineJump2D
    {
        public LineJump2D()
        {
        }

        [TypeConverter(typeof(PointFConverter))]
        public PointF Location { get; set; }

        public float Width { get; set; }

        public float HalfWidth => this.Width / 2;
    }
}
