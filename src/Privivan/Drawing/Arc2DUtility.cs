/*
 * Builds a rounded corner between two lines that meet where the first line ends and the second
 * starts, and formats arcs as text. TryGetArc finds the corner angle and works out how far back
 * along each line the arc must touch. If that distance would pass either line's midpoint, it
 * shrinks the radius, then centres the arc on the angle bisector. It fills any IArc2D type that
 * has a parameterless constructor, and also returns the two tangent points on the lines.
 */
using System;
using System.Drawing;
using System.Text;

namespace Privivan.Drawing
{
    public static class Arc2DUtility
    {
        public static bool TryGetArc<TArc>(ILine2D objLine1, ILine2D objLine2, float fltRadius, out TArc objOutArc, out PointF pntOutLine1End, out PointF pntOutLine2Start) where TArc : IArc2D, new()
        {
            pntOutLine2Start = default(PointF);
            pntOutLine1End = default(PointF);

            // Line1's angle points from its end back towards its start, while line2's points from
            // its start towards its end, so both directions lead away from the corner.
            double dblLine1Angle = Math.Atan2(objLine1.Start.Y - objLine1.End.Y, objLine1.Start.X - objLine1.End.X);
            double dblLine2Angle = Math.Atan2(objLine2.End.Y - objLine2.Start.Y, objLine2.End.X - objLine2.Start.X);

            double dblAngleBetween = dblLine2Angle - dblLine1Angle;
            // Exactly 0 means line2 folds back along line1, and ±π means it carries straight on;
            // in neither case is there room for an arc.
            if (dblAngleBetween == 0 || Math.Abs(dblAngleBetween) == Math.PI)
            {
                objOutArc = default(TArc);
                return false;
            }

            // This is the distance from the corner to each tangent point. For a 90° corner (π/2)
            // with radius 10, tan(π/4) is 1, so the offset is 10. Its sign follows the direction
            // of the turn.
            double dblOffset = fltRadius / Math.Tan(dblAngleBetween / 2);
            double dblLine1Distance = objLine1.GetDistance();
            double dblLine2Distance = objLine2.GetDistance();
            double dblRadius = fltRadius;
            if (Math.Abs(dblOffset) > dblLine1Distance / 2 || Math.Abs(dblOffset) > dblLine2Distance / 2)
            {
                if (dblOffset < 0)
                {
                    dblOffset = -Math.Min(dblLine1Distance / 2, dblLine2Distance / 2);
                }
                else
                {
                    dblOffset = Math.Min(dblLine1Distance / 2, dblLine2Distance / 2);
                }
                dblRadius = dblOffset * Math.Tan(dblAngleBetween / 2);
            }
            pntOutLine1End.X = objLine1.End.X + (float)(Math.Abs(dblOffset) * Math.Cos(dblLine1Angle));
            pntOutLine1End.Y = objLine1.End.Y + (float)(Math.Abs(dblOffset) * Math.Sin(dblLine1Angle));
            pntOutLine2Start.X = objLine2.Start.X + (float)(Math.Abs(dblOffset) * Math.Cos(dblLine2Angle));
            pntOutLine2Start.Y = objLine2.Start.Y + (float)(Math.Abs(dblOffset) * Math.Sin(dblLine2Angle));
            // The centre sits on the corner's bisector at radius / sin(half-angle) from the
            // corner, about 14.14 in the 90°, radius-10 case. The sign of the offset picks which
            // way along the bisector the centre goes.
            double dblAngleBisector = dblLine1Angle + dblAngleBetween / 2;

            // a = c / Sin(A)
            // b = c / Sin(B)
            // c is opposite of C and so a & b have an equal distance b/w its sides and starts at same point (Center)

            double dblDistance = dblRadius / Math.Sin(dblAngleBetween / 2);
            PointF pntCenter = default(PointF);
            if (dblOffset > 0)
            {
                pntCenter.X = (float)(objLine1.End.X + dblDistance * Math.Cos(dblAngleBisector));
                pntCenter.Y = (float)(objLine1.End.Y + dblDistance * Math.Sin(dblAngleBisector));
            }
            else
            {
                pntCenter.X = (float)(objLine1.End.X - dblDistance * Math.Cos(dblAngleBisector));
                pntCenter.Y = (float)(objLine1.End.Y - dblDistance * Math.Sin(dblAngleBisector));
            }

            double dblStartAngle = Math.Atan2(pntOutLine1End.Y - pntCenter.Y, pntOutLine1End.X - pntCenter.X);
            double dblEndAngle = Math.Atan2(pntOutLine2Start.Y - pntCenter.Y, pntOutLine2Start.X - pntCenter.X);

            double dblArcStartAngle = dblStartAngle;
            // The raw difference of two Atan2 results can approach a full turn, so it is wrapped
            // into [-π, π]. For example, start -170° and end 170° give 340°, which wraps to -20°.
            double dblArcSweepAngle = dblEndAngle - dblStartAngle;
            if (dblArcSweepAngle > Math.PI)
            {
                dblArcSweepAngle -= 2 * Math.PI;
            }
            else if (dblArcSweepAngle < -Math.PI)
            {
                dblArcSweepAngle += 2 * Math.PI;
            }

            // A sweep that is zero as a float yields no arc, but the tangent points have already
            // been set.
            if (!((float)dblArcSweepAngle).IsZero())
            {
                objOutArc = new TArc
                {
                    Bounds = new RectangleF(pntCenter.X - (float)dblRadius, pntCenter.Y - (float)dblRadius, (float)(dblRadius * 2), (float)(dblRadius * 2)),
                    StartAngle = (float)MathUtility.ConvertRadiansToDegrees(dblArcStartAngle),
                    SweepAngle = (float)MathUtility.ConvertRadiansToDegrees(dblArcSweepAngle)
                };
                return true;
            }

            objOutArc = default(TArc);
            return false;
        }

        public static string ConvertToString(this IArc2D objArc, string strFormat, IFormatProvider objProvider)
        {
            // The separator comes from the current culture, not from objProvider; only the numbers
            // use strFormat and objProvider.
            string strListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

            StringBuilder objBuilder = new StringBuilder();
            objBuilder.Append("(");
            objBuilder.Append(objArc.Bounds.X.ToString(strFormat, objProvider));
            objBuilder.Append(strListSeparator);

            objBuilder.Append(objArc.Bounds.Y.ToString(strFormat, objProvider));
            objBuilder.Append(strListSeparator);

            objBuilder.Append(objArc.Bounds.Width.ToString(strFormat, objProvider));
            objBuilder.Append(strListSeparator);

            objBuilder.Append(objArc.Bounds.Height.ToString(strFormat, objProvider));
            objBuilder.Append(")");
            objBuilder.Append(strListSeparator);

            objBuilder.Append("Start angle: ");
            objBuilder.Append(objArc.StartAngle.ToString(strFormat, objProvider));
            objBuilder.Append(strListSeparator);

            objBuilder.Append("Sweep angle: ");
            objBuilder.Append(objArc.SweepAngle.ToString(strFormat, objProvider));

            return objBuilder.ToString();
        }

        public static string ToString(this IArc2D objArc, IFormatProvider objProvider)
        {
            // A null format gives each number its general format.
            return objArc.ConvertToString(null, objProvider);
        }
    }
}
