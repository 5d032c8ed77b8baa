/*
 * Arithmetic on Size and SizeF: scaling, taking the larger of two sizes, clamping, absolute
 * values, rounding, growing and shrinking, min and max, swapping width and height, and checks on
 * span lengths. Most operations come in pairs. The ref form changes the caller's value in place.
 * The by-value form copies, calls the ref form and returns the copy, leaving the caller's value
 * alone. Overloads taking one scale or a Size feed one core per family, such as two-int Scale,
 * two-float Scale, ScaleF and InflateF.
 */
using System;
using System.Drawing;

namespace Privivan.Drawing
{
    public static class SizeUtility
    {
        /// <summary>
        /// The integer multiply is unchecked unless the build enables checking, so a large size can
        /// wrap. (10,20) scaled by 3 and 2 gives (30,40).
        /// </summary>
        public static void Scale(ref Size szInOutSize, int intScaleX, int intScaleY)
        {
            szInOutSize = new Size(
                szInOutSize.Width * intScaleX,
                szInOutSize.Height * intScaleY);
        }

        /// <summary>
        /// szSize is a by-value copy, so the ref call changes only this copy before it is returned.
        /// </summary>
        public static Size Scale(Size szSize, int intScaleX, int intScaleY)
        {
            Scale(ref szSize, intScaleX, intScaleY);
            return szSize;
        }

        public static void Scale(ref Size szInOutSize, int intScale)
        {
            Scale(ref szInOutSize, intScale, intScale);
        }

        public static Size Scale(Size szSize, int intScale)
        {
            Scale(ref szSize, intScale);
            return szSize;
        }

        public static void Scale(ref Size szInOutSize, in Size szScale)
        {
            Scale(ref szInOutSize, szScale.Width, szScale.Height);
        }

        public static Size Scale(Size szSize, in Size szScale)
        {
            Scale(ref szSize, in szScale);
            return szSize;
        }

        /// <summary>
        /// Math.Round uses round-half-to-even by default. Width 5 scaled by 0.5 gives 2.5, which
        /// rounds to 2, while 7 scaled by 0.5 gives 3.5, which rounds to 4.
        /// </summary>
        public static void Scale(ref Size szInOutSize, float fltScaleX, float fltScaleY)
        {
            szInOutSize = new Size(
                (int)Math.Round(szInOutSize.Width * fltScaleX),
                (int)Math.Round(szInOutSize.Height * fltScaleY));
        }

        public static Size Scale(Size szSize, float fltScaleX, float fltScaleY)
        {
            Scale(ref szSize, fltScaleX, fltScaleY);
            return szSize;
        }

        public static void Scale(ref Size szInOutSize, float fltScale)
        {
            Scale(ref szInOutSize, fltScale, fltScale);
        }

        public static Size Scale(Size szSize, float fltScale)
        {
            Scale(ref szSize, fltScale);
            return szSize;
        }

        public static void Scale(ref Size szInOutSize, in SizeF szScale)
        {
            Scale(ref szInOutSize, szScale.Width, szScale.Height);
        }

        public static Size Scale(Size szSize, in SizeF szScale)
        {
            Scale(ref szSize, in szScale);
            return szSize;
        }

        /// <summary>
        /// Each dimension takes the larger value independently, so the result can match neither
        /// input. (10,30) and (20,5) give (20,30).
        /// </summary>
        public static void Union(ref Size szInOutSource, in Size szChild)
        {
            if (szChild.Width > szInOutSource.Width) szInOutSource.Width = szChild.Width;
            if (szChild.Height > szInOutSource.Height) szInOutSource.Height = szChild.Height;
        }

        public static Size Union(Size szSize1, in Size szSize2)
        {
            Union(ref szSize1, in szSize2);
            return szSize1;
        }

        public static void Validate(this in Size szSize)
        {
        }

        /// <summary>
        /// Both dimensions must pass FloatUtility.IsZero for the result to be true.
        /// </summary>
        public static bool IsZeroF(in SizeF szValue)
        {
            return FloatUtility.IsZero(szValue.Width) && FloatUtility.IsZero(szValue.Height);
        }

        public static bool EqualsF(in SizeF szValue1, in SizeF szValue2)
        {
            return FloatUtility.Equals(szValue1.Width, szValue2.Width) && FloatUtility.Equals(szValue1.Height, szValue2.Height);
        }

        /// <summary>
        /// Each dimension is clamped on its own. (-5,300) with 0 and 100 gives (0,100). A NaN fails
        /// both comparisons and stays NaN.
        /// </summary>
        public static void ClampF(ref SizeF szInOutValue, float fltMinValue, float fltMaxValue)
        {
            if (szInOutValue.Width < fltMinValue) szInOutValue.Width = fltMinValue;
            else if (szInOutValue.Width > fltMaxValue) szInOutValue.Width = fltMaxValue;

            if (szInOutValue.Height < fltMinValue) szInOutValue.Height = fltMinValue;
            else if (szInOutValue.Height > fltMaxValue) szInOutValue.Height = fltMaxValue;
        }

        /// <summary>
        /// Only negative components are flipped, so (-3,4) becomes (3,4).
        /// </summary>
        public static void AbsF(ref SizeF szInOutValue)
        {
            if (szInOutValue.Width < 0.0f) szInOutValue.Width = -szInOutValue.Width;
            if (szInOutValue.Height < 0.0f) szInOutValue.Height = -szInOutValue.Height;
        }

        public static SizeF AbsF(SizeF szValue)
        {
            AbsF(ref szValue);
            return szValue;
        }

        /// <summary>
        /// The clamp runs before the cast, and the cast truncates toward zero. (2.9,-1.5) with 0
        /// and 10 gives (2,0).
        /// </summary>
        public static Size ToSize(this SizeF szValue, float fltMinValue, float fltMaxValue)
        {
            ClampF(ref szValue, fltMinValue, fltMaxValue);
            return new Size((int)szValue.Width, (int)szValue.Height);
        }

        public static void RoundF(ref SizeF szInOutSize)
        {
            // Round-half-to-even applies here too: 2.5 becomes 2 and 3.5 becomes 4.
            szInOutSize.Width = (float)Math.Round(szInOutSize.Width);
            szInOutSize.Height = (float)Math.Round(szInOutSize.Height);
        }
	
        public static SizeF RoundF(this SizeF szSize)
        {
            RoundF(ref szSize);
            return szSize;
        }

        /// <summary>
        /// Unlike the Size Scale overloads, nothing is rounded here; the products are kept as
        /// floats.
        /// </summary>
        public static void ScaleF(ref SizeF szSize, float fltScaleX, float fltScaleY)
        {
            szSize.Width = szSize.Width * fltScaleX;
            szSize.Height = szSize.Height * fltScaleY;
        }
	
        public static SizeF ScaleF(this SizeF szSize, float fltScaleX, float fltScaleY)
        {
            ScaleF(ref szSize, fltScaleX, fltScaleY);
            return szSize;
        }
	
        public static void ScaleF(ref SizeF szSize, float fltScale)
        {
            ScaleF(ref szSize, fltScale, fltScale);
        }
	
        public static SizeF ScaleF(this SizeF szSize, float fltScale)
        {
            ScaleF(ref szSize, fltScale);
            return szSize;
        }
	
        public static void ScaleF(ref SizeF szSize, SizeF szScale)
        {
            ScaleF(ref szSize, szScale.Width, szScale.Height);
        }
	
        public static SizeF ScaleF(this SizeF szSize, SizeF szScale)
        {
            ScaleF(ref szSize, szScale);
            return szSize;
        }

        /// <summary>
        /// Width grows by twice fltWidth and Height by twice fltHeight. (10,10) with 2 and 3
        /// becomes (14,16).
        /// </summary>
        public static void InflateF(ref SizeF szSize, float fltWidth, float fltHeight)
        {
            szSize.Width = szSize.Width + fltWidth;
            szSize.Width = szSize.Width + fltWidth;
            szSize.Height = szSize.Height + fltHeight;
            szSize.Height = szSize.Height + fltHeight;
        }
	
        public static SizeF InflateF(this SizeF szSize, float fltWidth, float fltHeight)
        {
            InflateF(ref szSize, fltWidth, fltHeight);
            return szSize;
        }
	
        public static void InflateF(ref SizeF szSize, float fltSize)
        {
            InflateF(ref szSize, fltSize, fltSize);
        }
	
        public static SizeF InflateF(this SizeF szSize, float fltSize)
        {
            InflateF(ref szSize, fltSize);
            return szSize;
        }
	
        public static void InflateF(ref SizeF szSize, in SizeF szInflate)
        {
            InflateF(ref szSize, szInflate.Width, szInflate.Height);
        }
	
        public static SizeF InflateF(this SizeF szSize, in SizeF szInflate)
        {
            InflateF(ref szSize, in szInflate);
            return szSize;
        }

        /// <summary>
        /// The amounts are negated and passed to InflateF, so each dimension shrinks by twice the
        /// amount. (10,10) with 2 becomes (6,6). Nothing stops the result going negative.
        /// </summary>
        public static void DeflateF(ref SizeF szSize, float fltWidth, float fltHeight)
        {
            InflateF(ref szSize, -fltWidth, -fltHeight);
        }
	
        public static SizeF DeflateF(this SizeF szSize, float fltWidth, float fltHeight)
        {
            DeflateF(ref szSize, fltWidth, fltHeight);
            return szSize;
        }
	
        public static void DeflateF(ref SizeF szSize, float fltSize)
        {
            DeflateF(ref szSize, fltSize, fltSize);
        }
	
        public static SizeF DeflateF(this SizeF szSize, float fltSize)
        {
            DeflateF(ref szSize, fltSize);
            return szSize;
        }
	
        public static void DeflateF(ref SizeF szSize, in SizeF szDeflate)
        {
            DeflateF(ref szSize, szDeflate.Width, szDeflate.Height);
        }
	
        public static SizeF DeflateF(this SizeF szSize, in SizeF szDeflate)
        {
            DeflateF(ref szSize, in szDeflate);
            return szSize;
        }

        /// <summary>
        /// This is the float form of Union: the larger width and the larger height are kept
        /// independently.
        /// </summary>
        public static void UnionF(ref SizeF szSource, in SizeF szChild)
        {
            if (szChild.Width > szSource.Width) szSource.Width = szChild.Width;
            if (szChild.Height > szSource.Height) szSource.Height = szChild.Height;
        }
	
        public static SizeF UnionF(this SizeF szSize1, in SizeF szSize2)
        {
            UnionF(ref szSize1, in szSize2);
            return szSize1;
        }
	
        /// <summary>
        /// This gives the same values as UnionF but builds a new SizeF and changes neither input.
        /// </summary>
        public static SizeF MaxF(in SizeF szValue1, in SizeF szValue2)
        {
            return new SizeF(
                Math.Max(szValue1.Width, szValue2.Width),
                Math.Max(szValue1.Height, szValue2.Height));
        }
	
        public static SizeF MinF(in SizeF szValue1, in SizeF szValue2)
        {
            return new SizeF(
                Math.Min(szValue1.Width, szValue2.Width),
                Math.Min(szValue1.Height, szValue2.Height));
        }
	
        public static void FloorF(ref SizeF szSize)
        {
            // Floor moves toward negative infinity, so -1.5 becomes -2 and 1.5 becomes 1.
            szSize.Width = (float)Math.Floor(szSize.Width);
            szSize.Height = (float)Math.Floor(szSize.Height);
        }
	
        public static SizeF FloorF(this SizeF szSize)
        {
            FloorF(ref szSize);
            return szSize;
        }
	
        public static void CeilingF(ref SizeF szSize)
        {
            szSize.Width = (float) Math.Ceiling(szSize.Width);
            szSize.Height = (float) Math.Ceiling(szSize.Height);
        }
	
        public static SizeF CeilingF(this SizeF szSize)
        {
            CeilingF(ref szSize);
            return szSize;
        }
	
        public static void CeilingF(ref SizeF szSize, int intDecimals)
        {
            // Each dimension goes through MathUtility.Ceiling with intDecimals and is cast back to
            // float.
            szSize.Width = (float) MathUtility.Ceiling(szSize.Width, intDecimals);
            szSize.Height = (float) MathUtility.Ceiling(szSize.Height, intDecimals);
        }
	
        public static SizeF CeilingF(this SizeF szSize, int intDecimals)
        {
            CeilingF(ref szSize, intDecimals);
            return szSize;
        }

        public static void TransposeF(ref SizeF szSize)
        {
            // Width and height are swapped through a temporary, so (3,7) becomes (7,3).
            float fltTempWidth = szSize.Width;
            szSize.Width = szSize.Height;
            szSize.Height = fltTempWidth;
        }

        public static SizeF TransposeF(this SizeF szSize)
        {
            TransposeF(ref szSize);
            return szSize;
        }

        /// <summary>
        /// Without negatives the span must run forward by at least the minimum. Left 10 and Right 4
        /// with minimum 2 give -6, which fails. With bAllowNegativeSize the absolute value 6
        /// passes.
        /// </summary>
        public static bool IsValidNormalizedWidthF(float fltLeft, float fltRight, float fltMinimumWidth, bool bAllowNegativeSize)
        {
            if (bAllowNegativeSize) return Math.Abs(fltRight - fltLeft) >= fltMinimumWidth;
            return (fltRight - fltLeft) >= fltMinimumWidth;
        }

        public static bool IsValidNormalizedHeightF(float fltTop, float fltBottom, float fltMinimumHeight, bool bAllowNegativeSize)
        {
            // This is the vertical form of the width check. Top 0 and Bottom 5 with minimum 5
            // pass, because the comparison is >=.
            if (bAllowNegativeSize) return Math.Abs(fltBottom - fltTop) >= fltMinimumHeight;
            return (fltBottom - fltTop) >= fltMinimumHeight;
        }

        public static void ValidateF(this in SizeF szSize)
        {
        }
    }
}
