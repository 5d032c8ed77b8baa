/*
 * Holds four padding values together with the unit they are measured in, and converts them to
 * other units on demand. ConvertTo returns converted values without changing the instance,
 * ChangeUnit wraps those values in a new instance, and GetPaddingString formats them for display.
 * Padding and Unit can each be set on their own, and Clone copies both through the overridable
 * CloneCore.
 */
using System;
using System.Globalization;
using Privivan.Resource;

namespace Privivan.Drawing
{
    public class ScaleUnitPaddingF : ICloneable, IScaleUnitProvider
    {
        public ScaleUnitPaddingF(float fltLeft, float fltTop, float fltRight, float fltBottom, EScaleUnit intUnit)
        {
            Padding = new PaddingF(fltLeft, fltTop, fltRight, fltBottom);
            Unit = intUnit;
        }

        /// <summary>
        /// Applies one value to all four sides, so 5 gives Horizontal and Vertical of 10 each.
        /// </summary>
        public ScaleUnitPaddingF(float fltAll, EScaleUnit intUnit) : this(fltAll, fltAll, fltAll, fltAll, intUnit)
        {
        }

        public ScaleUnitPaddingF(in PaddingF objPadding, EScaleUnit intUnit)
        {
            Padding = objPadding;
            Unit = intUnit;
        }

        /// <summary>
        /// 間隔
        /// </summary>
        public PaddingF Padding { get; set; }

        /// <summary>
        /// 左邊之間隔
        /// </summary>
        public float Left => Padding.Left;

        /// <summary>
        /// 上方之間隔
        /// </summary>
        public float Top => Padding.Top;

        /// <summary>
        /// 右邊之間隔
        /// </summary>
        public float Right => Padding.Right;

        /// <summary>
        /// 下方之間隔
        /// </summary>
        public float Bottom => Padding.Bottom;

        /// <summary>
        /// 水平方向之間隔 (左 + 右)
        /// </summary>
        public float Horizontal => Padding.Horizontal;

        /// <summary>
        /// 垂直方向之間隔 (上 + 下)
        /// </summary>
        public float Vertical => Padding.Vertical;

        #region IScaleUnitProvider

        EScaleUnit IScaleUnitProvider.GetUnit()
        {
            return Unit;
        }

        /// <summary>
        /// Assigning Unit does not rescale Padding; it only reinterprets the same numbers.
        /// ChangeUnit performs an actual conversion.
        /// </summary>
        public EScaleUnit Unit { get; set; }

        public PaddingF ConvertTo(EScaleUnit intUnit, IDpiProvider objDpiProvider = null)
        {
            // Converts from the stored Unit to intUnit, passing objDpiProvider unchanged to
            // PaddingF.Convert.
            return Padding.Convert(Unit, intUnit, objDpiProvider);
        }

        #endregion

        #region Change Unit

        public ScaleUnitPaddingF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
        {
            PaddingF padding = ConvertTo(intNewUnit, objDpiProvider);
            // Returns a new instance; this one keeps its own values and unit.
            return new ScaleUnitPaddingF(in padding, intNewUnit);
        }

        #endregion

        /// <summary>
        /// Converts each side to intDisplayUnit and formats it with "0.##", at most two decimals,
        /// so 12.5 stays "12.5" and 10 gives "10". objCulture is passed only to the unit text,
        /// while the numbers use float.ToString with the format alone.
        /// </summary>
        public string GetPaddingString(CultureInfo objCulture, EScaleUnit intDisplayUnit)
        {
            const string strFormat = "0.##";
            const EStringResourceOptions intResourceOptions = EStringResourceOptions.None;
            const EMeasurementType intMeasurementType = EMeasurementType.Normal;
            PaddingF displayPadding = ConvertTo(intDisplayUnit);
            string strUnit = intDisplayUnit.ToString(objCulture, intResourceOptions, intMeasurementType);
            return $"Left={displayPadding.Left.ToString(strFormat)} {strUnit}, Top={displayPadding.Top.ToString(strFormat)} {strUnit}, Right={displayPadding.Right.ToString(strFormat)} {strUnit}, Bottom={displayPadding.Bottom.ToString(strFormat)} {strUnit}";
        }

        #region Object

        #region ToString

        public override string ToString()
        {
            // Uses the default scale unit from SystemScaleUnitUtility, so the text can be in a
            // different unit from Unit.
            return GetPaddingString(CultureInfo.CurrentCulture, SystemScaleUnitUtility.DefaultScaleUnit);
        }

        #endregion

        #endregion

        #region ICloneable

        /// <summary>
        /// Routes ICloneable to the typed Clone, which calls the virtual CloneCore so that a
        /// subclass can return its own type.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public ScaleUnitPaddingF Clone()
        {
            return CloneCore();
        }

        protected virtual ScaleUnitPaddingF CloneCore()
        {
            PaddingF padding = Padding;
            return new ScaleUnitPaddingF(in padding, Unit);
        }

        #endregion
    }
}
