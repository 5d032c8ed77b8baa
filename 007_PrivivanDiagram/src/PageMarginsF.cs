using Privivan.Collections;
using Privivan.Drawing;
using System.Drawing.Printing;

namespace Privivan.Diagram
{
    public class PageMarginsF : ScaleUnitPaddingF
    {
        #region Values

        /// <summary>
        /// Values are taken as millimetres, so Normal is a 2.5 mm margin on every side.
        /// </summary>
        public static readonly PageMarginsF Normal = new PageMarginsF(2.5f, 2.5f, 2.5f, 2.5f, EScaleUnit.Millimeter);
        public static readonly PageMarginsF Narrow = new PageMarginsF(1.27f, 1.27f, 1.27f, 1.27f, EScaleUnit.Millimeter);
        public static readonly PageMarginsF Moderate = new PageMarginsF(2.54f, 1.91f, 1.91f, 2.54f, EScaleUnit.Millimeter);
        public static readonly PageMarginsF Wide = new PageMarginsF(2.54f, 5.08f, 5.08f, 2.54f, EScaleUnit.Millimeter);
        private static readonly PageMarginsF[] s_arrPageMargins = new PageMarginsF[] { PageMarginsF.Normal, PageMarginsF.Narrow, PageMarginsF.Moderate, PageMarginsF.Wide };

        #endregion Values

        #region Constructor

        public PageMarginsF(float fltLeft, float fltTop, float fltRight, float fltBottom, EScaleUnit intUnit) : base(fltLeft, fltTop, fltRight, fltBottom, intUnit)
        {
        }

        public PageMarginsF(PaddingF objPadding, EScaleUnit intUnit) : base(ref objPadding, intUnit)
        {
        }

        #endregion Constructor

        /// <summary>
        /// System.Drawing.Printing.Margins is in hundredths of an inch. The values are first
        /// converted to tenth millimetres and then truncated, not rounded.
        /// </summary>
        public Margins ToMargins()
        {
            PaddingF objMargins = ScaleUnitUtility.Convert(this.Padding, this.Unit, EScaleUnit.TenthsOfAMillimeter, null);
            // The Margins constructor takes its arguments in the order left, right, top, bottom,
            // which differs from the order this class uses.
            return new Margins((int)objMargins.Left, (int)objMargins.Right, (int)objMargins.Top, (int)objMargins.Bottom);
        }
    }
}
