using Privivan.Diagram.Shapes.Design;
using System.Drawing;

namespace Privivan.Diagram.Shapes
{
  public class TextBoxShapeDesigner : RectangleShapeDesigner, ITextBoxShapeDesigner
  {
    public TextBoxShapeDesigner(IShape objShape)
      : base(objShape)
    {
    }

    public override object[] GetHandles(EShapeHandleOptions intOptions)
    {
      return base.GetHandles(intOptions);
    }

    public new ITextBoxShape Shape
    {
      get
      {
        return (ITextBoxShape)base.Shape;
      }
    }

    public override bool AllowNegativeSize
    {
      get
      {
        return true;
      }
    }

    protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
    {
      if (Shape.Border == null)
      {
        DrawSelectedBorderRectangle(objGraphics, objPageView);
      }

      base.DrawDragHandles(objGraphics, objPageView, intState);
    }

    #region GetHandleRectangleF

    RectangleF IShapeDesigner.GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize)
    {
      return GetHandleRectangleF(objPageView, objGraphics, objHandle, in szHandleSize);
    }

    #endregion GetHandleRectangleF
  }
}
