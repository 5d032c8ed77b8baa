/*
 * Serializable value type for a line from Start to End. Each derived member (width, height,
 * bounds, distance, angle, midpoint, emptiness and orientation tests) is recomputed on every read
 * through the Line2DUtility extensions, so nothing is cached when Start or End changes. Text
 * output also goes through ConvertToString.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Privivan.Drawing
{
    [Serializable]
    public struct Line2D : ILine2D, IFormattable
    {
        public static readonly Line2D Empty = new Line2D();

        public Line2D(in PointF pntStart, in PointF pntEnd)
        {
            // Assigns all backing fields first so that the property setters below may run inside
            // the struct constructor.
            this = default(Line2D);
            this.Start = pntStart;
            this.End = pntEnd;
        }

        [TypeConverter(typeof(PointFConverter))]
        public PointF Start { get; set; }

        [TypeConverter(typeof(PointFConverter))]
        public PointF End { get; set; }

        public float Width => this.GetWidth();
        public float Height => this.GetHeight();

        public PointF[] ToArray()
        {
            return Line2DUtility.ToArray(this);
        }

        public bool IsEmpty => Line2DUtility.IsEmpty(this);
        public bool IsVertical => Line2DUtility.IsVertical(this);
        public bool IsHorizontal => Line2DUtility.IsHorizontal(this);

        public RectangleF Bounds => this.GetBounds();
        public RectangleF NormalizedBounds => this.GetNormalizedBounds();

        public float Distance => this.GetDistance();
        public float Angle => this.GetAngle();

        [TypeConverter(typeof(PointFConverter))]
        public PointF MidPoint => this.GetMidPoint();

        public override string ToString()
        {
            return this.ConvertToString(null, null);
        }

        string IFormattable.ToString(string strFormat, IFormatProvider objProvider)
        {
            return this.ConvertToString(strFormat, objProvider);
        }
    }
}
