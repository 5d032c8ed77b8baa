/*
 * Converts an integer Point to a PointF with the same X and Y; coordinates beyond 2^24 in
 * magnitude may round.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Privivan.Drawing
{
    public static class PointExtension
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static PointF ToPointF(this in Point pntPoint)
        {
            return new PointF(pntPoint.X, pntPoint.Y);
        }
    }
}
