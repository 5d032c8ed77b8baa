/*
 * Orders line jumps by X and, when X is equal, by Y; each axis is reversed when its direction flag
 * is false. The base is fixed to ascending, so the direction comes only from the two flags.
 */
using Privivan.Collections;
using System.ComponentModel;

namespace Privivan.Drawing
{
    public class LineJumpComparer2D : ComparerBase<LineJump2D>
    {
        private bool m_bIsLeftToRight;
        private bool m_bIsTopToBottom;

        public LineJumpComparer2D(bool bIsLeftToRight, bool bIsTopToBottom)
            : base(ListSortDirection.Ascending)
        {
            m_bIsLeftToRight = bIsLeftToRight;
            m_bIsTopToBottom = bIsTopToBottom;
        }

        protected override ECompareResult CompareAscending(LineJump2D objLineJump1, LineJump2D objLineJump2)
        {
            if (ReferenceEquals(objLineJump1, objLineJump2))
            {
                return ECompareResult.Equal;
            }

            if (objLineJump1 == null)
            {
                return ECompareResult.Smallest1;
            }

            if (objLineJump2 == null)
            {
                return ECompareResult.Smallest2;
            }

            // Example with left-to-right off: comparing (5,0) against (3,0) inverts the X result,
            // so (5,0) sorts first. Y only breaks ties, and only the top-to-bottom flag affects
            // it.
            ECompareResult enmResult = CompareUtility.Compare(objLineJump1.Location.X, objLineJump2.Location.X);
            if (enmResult == ECompareResult.Equal)
            {
                enmResult = CompareUtility.Compare(objLineJump1.Location.Y, objLineJump2.Location.Y);

                if (!m_bIsTopToBottom)
                {
                    return CompareUtility.Inverse(enmResult);
                }
            }
            else if (!m_bIsLeftToRight)
            {
                return CompareUtility.Inverse(enmResult);
            }

            return enmResult;
        }
    }
}
