/*
 * Defines the contract every rectangle border implements: drawing into a rectangle, wrapping that
 * drawing in Enter and Leave, and supplying a GDI+ pen and a width for each side. The explicit
 * IInstanceDescriptorProvider member forwards to the protected abstract TryGetInstanceDescriptor,
 * so subclasses describe their constructor without making that method public. Clone hides the base
 * method so it returns the border type.
 */
using System.ComponentModel.Design.Serialization;
using Privivan.ComponentModel;
using Privivan.Ui;

namespace Privivan.Drawing.Geometry
{
    public abstract class RectangleBorder2D : CloneableObject, IInstanceDescriptorProvider, IUIService
    {
        public abstract void Draw(System.Drawing.Graphics objGraphics, System.Drawing.RectangleF rcRectangle);

        public abstract void Enter();
        public abstract void Leave();

        public abstract float GetPenWidth();

        public abstract System.Drawing.Pen GetLeftPen();
        public abstract System.Drawing.Pen GetTopPen();
        public abstract System.Drawing.Pen GetRightPen();
        public abstract System.Drawing.Pen GetBottomPen();

        bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
        {
            return this.TryGetInstanceDescriptor(out objOutInstanceDescriptor);
        }

        protected abstract bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor);

        public new RectangleBorder2D Clone()
        {
            return (RectangleBorder2D)base.Clone();
        }
    }
}
