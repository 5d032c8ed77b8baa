/*
 * Pairs a point with the unit its coordinates are measured in, and converts the point to another
 * unit on request without changing itself.
 */
using System.Drawing;

namespace Privivan.Drawing
{
    public class ScaleUnitPointF : IScaleUnitProvider
    {
        public ScaleUnitPointF(float fltX, float fltY, EScaleUnit intUnit)
        {
            Location = new PointF(fltX, fltY);
            Unit = intUnit;
        }

        public ScaleUnitPointF(in PointF pntLocation, EScaleUnit intUnit)
        {
            Location = pntLocation;
            Unit = intUnit;
        }

        /// <summary>
        /// 位置
        /// </summary>
        public PointF Location { get; set; }

        /// <summary>
        /// X
        /// </summary>
        public float X => Location.X;

        /// <summary>
        /// Y
        /// </summary>
        public float Y => Location.Y;

        #region IScaleUnitProvider

        EScaleUnit IScaleUnitProvider.GetUnit()
        {
            return Unit;
        }

        /// <summary>
        /// Assigning Unit does not convert Location; the same coordinates are simply read in the
        /// new unit.
        /// </summary>
        public EScaleUnit Unit { get; set; }

        /// <summary>
        /// Returns only the converted PointF; Location and Unit stay as they were.
        /// </summary>
        public PointF ConvertTo(EScaleUnit intUnit, IDpiProvider objDpiProvider = null)
        {
            return Location.Convert(Unit, intUnit, objDpiProvider);
        }

        #endregion
    }
}
