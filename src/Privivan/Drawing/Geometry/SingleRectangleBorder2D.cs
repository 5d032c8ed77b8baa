/*
 * Draws a rectangle border, or a given path, with one optional Pen2D that serves all four sides.
 * Every per-side pen getter returns the same GDI+ pen, and the border width is that pen's width.
 * The border owns its pen: a clone gets its own copy, and Dispose disposes it.
 */
using System;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry
{
    public sealed class SingleRectangleBorder2D : RectangleBorder2D
    {
        public SingleRectangleBorder2D()
        {
        }

        /// <summary>
        /// Stores the pen without cloning, so it is disposed along with the border.
        /// TryGetInstanceDescriptor relies on this constructor.
        /// </summary>
        public SingleRectangleBorder2D(Pen2D objPen)
        {
            m_objPen = objPen;
        }

        public new SingleRectangleBorder2D Clone()
        {
            return (SingleRectangleBorder2D)base.Clone();
        }

        /// <summary>
        /// Gives the copy its own clone of the pen, so disposing one border does not dispose the
        /// other's pen.
        /// </summary>
        protected override CloneableObject CloneCore()
        {
            var objBorder = (SingleRectangleBorder2D)base.CloneCore();

            Pen2D objPen = Pen;

            if (objPen != null)
                objBorder.Pen = objPen.Clone();

            return objBorder;
        }

        #region Enter

        public override void Enter()
        {
            if (Pen != null)
                Pen.Enter();
        }

        public override void Leave()
        {
            if (Pen != null)
                Pen.Leave();
        }

        #endregion

        #region Properties

        /// <summary>
        /// A replaced pen is not disposed here.
        /// </summary>
        public Pen2D Pen
        {
            get { return m_objPen; }
            set
            {
                if (value != m_objPen)
                    m_objPen = value;
            }
        }
        private Pen2D m_objPen = null;

        #endregion

        #region GetPenWidth

        /// <summary>
        /// Returns 0 when no pen is set.
        /// </summary>
        public override float GetPenWidth()
        {
            if (Pen != null)
                return Pen.Width;

            return 0;
        }

        #endregion

        public System.Drawing.Pen GetPen()
        {
            if (Pen != null)
                return Pen.GetPen();
            else
                return null;
        }

        /// <summary>
        /// All four side getters return GetPen, so each call yields the single pen or null.
        /// </summary>
        public override System.Drawing.Pen GetLeftPen()
        {
            return this.GetPen();
        }

        public override System.Drawing.Pen GetTopPen()
        {
            return this.GetPen();
        }

        public override System.Drawing.Pen GetRightPen()
        {
            return this.GetPen();
        }

        public override System.Drawing.Pen GetBottomPen()
        {
            return this.GetPen();
        }

        /// <summary>
        /// All three Draw overloads do nothing when no pen is set. Unlike
        /// AdvancedRectangleBorder2D.Draw, they do not call Enter and Leave.
        /// </summary>
        public override void Draw(System.Drawing.Graphics objGraphics, System.Drawing.RectangleF rcRectangle)
        {
            if (Pen != null)
                objGraphics.DrawRectangle(Pen, rcRectangle);
        }

        /// <summary>
        /// Draws a GDI+ path through GraphicsExtension.DrawPath; the next overload takes a Path2D
        /// instead.
        /// </summary>
        public void Draw(System.Drawing.Graphics objGraphics, System.Drawing.Drawing2D.GraphicsPath objPath)
        {
            if (Pen != null)
                GraphicsExtension.DrawPath(objGraphics, Pen, objPath);
        }

        public void Draw(System.Drawing.Graphics objGraphics, Path2D objPath)
        {
            if (Pen != null)
                objGraphics.DrawPath(Pen, objPath);
        }

        /// <summary>
        /// Rebuilds the border through the single-pen constructor with the current pen.
        /// </summary>
        protected override bool TryGetInstanceDescriptor(out System.ComponentModel.Design.Serialization.InstanceDescriptor objOutInstanceDescriptor)
        {
            objOutInstanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(SingleRectangleBorder2D).GetConstructor(new Type[]
            {
                typeof(Pen2D)
            }), new object[]
            {
                Pen
            });

            return true;
        }

        /// <summary>
        /// Disposes the pen once, guarded by IsDisposed, and always calls the base Dispose.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Get rid of managed resources
                    if (m_objPen != null)
                    {
                        m_objPen.Dispose();
                        m_objPen = null;
                    }
                }
            }

            // Call Dispose of base class.
            base.Dispose(bIsDisposing);
        }
    }
}
