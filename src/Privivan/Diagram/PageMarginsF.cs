using Privivan.Collections;
using Privivan.Drawing;
using System.Drawing.Printing;

namespace Privivan.Diagram
{
    public class PageMarginsF : ScaleUnitPaddingF
    {
        #region Values

        /// <summary>
        /// Values are taken as millimetres, so Normal is a 25 mm margin on every side.
        /// </summary>
        public static readonly PageMarginsF Normal = new PageMarginsF(25f, 25f, 25f, 25f, EScaleUnit.Millimeter);
        public static readonly PageMarginsF Narrow = new PageMarginsF(12.7f, 12.7f, 12.7f, 12.7f, EScaleUnit.Millimeter);
        public static readonly PageMarginsF Moderate = new PageMarginsF(25.4f, 19.1f, 19.1f, 25.4f, EScaleUnit.Millimeter);
        public static readonly PageMarginsF Wide = new PageMarginsF(25.4f, 50.8f, 50.8f, 25.4f, EScaleUnit.Millimeter);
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
        /// converted to tenth millimetres, scaled to hundredths of an inch and then truncated, not rounded.
        /// </summary>
        public Margins ToMargins()
        {
            PaddingF objMargins = ScaleUnitUtility.Convert(this.Padding, this.Unit, EScaleUnit.TenthsOfAMillimeter, null);
            // The Margins constructor takes its arguments in the order left, right, top, bottom,
            // which differs from the order this class uses.
            return new Margins((int)(objMargins.Left / 2.54f), (int)(objMargins.Right / 2.54f), (int)(objMargins.Top / 2.54f), (int)(objMargins.Bottom / 2.54f));
        }
    }
}
