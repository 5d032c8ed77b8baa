/*
 * Draws a rectangle border in which each of the four sides has its own optional Pen2D, and reports
 * per-side pens and a width through the RectangleBorder2D contract. Draw wraps its drawing in
 * Enter and Leave, which pass to each non-null side pen in left, top, right, bottom order. When
 * all four sides hold equal pens, one DrawRectangle call is used; otherwise each non-null side is
 * drawn as a separate line. The border owns its pens: a clone gets its own copies, and Dispose
 * disposes every pen still held.
 */
using System;

namespace Privivan.Drawing.Geometry
{
    public sealed class AdvancedRectangleBorder2D : RectangleBorder2D
    {
        public AdvancedRectangleBorder2D()
        {
        }

        /// <summary>
        /// The pens are stored as given, without cloning, so the border takes them over and
        /// disposes them in Dispose. TryGetInstanceDescriptor relies on this constructor and on its
        /// parameter order of Left, Top, Right, Bottom.
        /// </summary>
        public AdvancedRectangleBorder2D(Pen2D objLeftPen, Pen2D objTopPen, Pen2D objRightPen, Pen2D objBottomPen)
        {
            m_objLeft = objLeftPen;
            m_objTop = objTopPen;
            m_objRight = objRightPen;
            m_objBottom = objBottomPen;
        }

        public new AdvancedRectangleBorder2D Clone()
        {
            return (AdvancedRectangleBorder2D)base.Clone();
        }

        /// <summary>
        /// Each non-null side pen is replaced on the copy with a clone of its own. Disposing either
        /// border then disposes only its own pens; a null side is left as the base copy has it.
        /// </summary>
        protected override CloneableObject CloneCore()
        {
            var objBorder = (AdvancedRectangleBorder2D)base.CloneCore();

            var objTop = Top;
            var objLeft = Left;
            var objRight = Right;
            var objBottom = Bottom;

            if (objTop != null) objBorder.Top = objTop.Clone();
            if (objLeft != null) objBorder.Left = objLeft.Clone();
            if (objRight != null) objBorder.Right = objRight.Clone();
            if (objBottom != null) objBorder.Bottom = objBottom.Clone();

            return objBorder;
        }

        #region Enter

        /// <summary>
        /// Draw calls this before drawing. A null side is skipped.
        /// </summary>
        public override void Enter()
        {
            if (Left != null)
                Left.Enter();
            if (Top != null)
                Top.Enter();
            if (Right != null)
                Right.Enter();
            if (Bottom != null)
                Bottom.Enter();
        }

        /// <summary>
        /// Undoes Enter for the same four sides, in the same order.
        /// </summary>
        public override void Leave()
        {
            if (Left != null)
                Left.Leave();
            if (Top != null)
                Top.Leave();
            if (Right != null)
                Right.Leave();
            if (Bottom != null)
                Bottom.Leave();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replacing a pen only swaps the reference and does not dispose the previous pen. Whoever
        /// replaces it is left to dispose the old pen; Dispose only reaches the pens held at that
        /// moment.
        /// </summary>
        public Pen2D Top
        {
            get { return m_objTop; }
            set
            {
                if (value != m_objTop)
                    m_objTop = value;
            }
        }
        private Pen2D m_objTop = null;

        public Pen2D Left
        {
            get { return m_objLeft; }
            set
            {
                if (value != m_objLeft)
                    m_objLeft = value;
            }
        }
        private Pen2D m_objLeft = null;

        public Pen2D Right
        {
            get { return m_objRight; }
            set
            {
                if (value != m_objRight)
                    m_objRight = value;
            }
        }
        private Pen2D m_objRight = null;

        public Pen2D Bottom
        {
            get { return m_objBottom; }
            set
            {
                if (value != m_objBottom)
                    m_objBottom = value;
            }
        }
        private Pen2D m_objBottom = null;

        #endregion

        #region GetPen

        public override System.Drawing.Pen GetLeftPen()
        {
            if (Left != null)
                return Left.GetPen();
            else
                return null;
        }

        public override System.Drawing.Pen GetTopPen()
        {
            if (Top != null)
                return Top.GetPen();
            return null;
        }

        public override System.Drawing.Pen GetRightPen()
        {
            if (Right != null)
                return Right.GetPen();
            else
                return null;
        }

        public override System.Drawing.Pen GetBottomPen()
        {
            if (Bottom != null)
                return Bottom.GetPen();
            else
                return null;
        }

        #endregion

        #region IsEqual

        /// <summary>
        /// True when Left, Top, Right and Bottom all compare equal with ==. This is also true when
        /// all four are null; Draw then takes its per-side branch, which draws nothing.
        /// </summary>
        public bool IsEqual
        {
            get { return ((Left == Top) && (Top == Right) && (Right == Bottom)); }
        }

        #endregion

        #region GetPenWidth

        /// <summary>
        /// Uses the widest side as the width of the whole border.
        /// </summary>
        public override float GetPenWidth()
        {
            return GetMaxPenWidth();
        }

        /// <summary>
        /// Starts at zero and keeps the largest width among the non-null sides. A border with no
        /// pens, or with only widths of zero or less, therefore gives 0. Example: Top 1, Left 3,
        /// Right null and Bottom 2 give 3.
        /// </summary>
        public float GetMaxPenWidth()
        {
            float fltWidth = 0.0f;

            if (Top != null && Top.Width > fltWidth)
                fltWidth = Top.Width;

            if (Left != null && Left.Width > fltWidth)
                fltWidth = Left.Width;

            if (Right != null && Right.Width > fltWidth)
                fltWidth = Right.Width;

            if (Bottom != null && Bottom.Width > fltWidth)
                fltWidth = Bottom.Width;

            return fltWidth;
        }

        #endregion

        public override void Draw(System.Drawing.Graphics objGraphics, System.Drawing.RectangleF rcRectangle)
        {
            // With one pen on every side, a single DrawRectangle keeps the corners joined. Left is
            // checked because IsEqual is also true when all four sides are null.
            if (IsEqual && Left != null)
            {
                Enter();
                // The try/finally makes Leave run even if DrawRectangle throws.
                try
                {
                    objGraphics.DrawRectangle(GetLeftPen(), rcRectangle);
                }
                finally
                {
                    Leave();
                }
            }
            else
            {
                Enter();

                // Each side is its own line between corners of rcRectangle. The left side runs
                // bottom to top, the top and bottom run left to right, and the right runs top to
                // bottom. A null side leaves a gap.
                if (Left != null)
                {
                    objGraphics.DrawLine(GetLeftPen(), rcRectangle.X, rcRectangle.Bottom, rcRectangle.X, rcRectangle.Y);
                }
                if (Top != null)
                {
                    objGraphics.DrawLine(GetTopPen(), rcRectangle.X, rcRectangle.Y, rcRectangle.Right, rcRectangle.Y);
                }
                if (Right != null)
                {
                    objGraphics.DrawLine(GetRightPen(), rcRectangle.Right, rcRectangle.Y, rcRectangle.Right, rcRectangle.Bottom);
                }
                if (Bottom != null)
                {
                    objGraphics.DrawLine(GetBottomPen(), rcRectangle.X, rcRectangle.Bottom, rcRectangle.Right, rcRectangle.Bottom);
                }

                Leave();
            }
        }

        /// <summary>
        /// Describes how to rebuild this border through the four-pen constructor, passing the
        /// current pens in that constructor's parameter order.
        /// </summary>
        protected override bool TryGetInstanceDescriptor(out System.ComponentModel.Design.Serialization.InstanceDescriptor objOutInstanceDescriptor)
        {
            objOutInstanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(AdvancedRectangleBorder2D).GetConstructor(new Type[]
            {
                typeof(Pen2D),
                typeof(Pen2D),
                typeof(Pen2D),
                typeof(Pen2D)
            }), new object[]
            {
                Left,
                Top,
                Right,
                Bottom
            });

            return true;
        }

        /// <summary>
        /// Disposes each held pen once and clears its field. IsDisposed stops a second call from
        /// disposing the pens again, and the base Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Get rid of managed resources
                    if (m_objTop != null)
                    {
                        m_objTop.Dispose();
                        m_objTop = null;
                    }

                    if (m_objLeft != null)
                    {
                        m_objLeft.Dispose();
                        m_objLeft = null;
                    }

                    if (m_objRight != null)
                    {
                        m_objRight.Dispose();
                        m_objRight = null;
                    }

                    if (m_objBottom != null)
                    {
                        m_objBottom.Dispose();
                        m_objBottom = null;
                    }
                }
            }

            // Call Dispose of base class.
            base.Dispose(bIsDisposing);
        }
    }
}
