/*
 * Paint event data for a canvas element: the drawing context, the page view and a set of paint
 * option flags.
 */
using Privivan.Ui.Forms;
using System;

namespace Privivan.Diagram
{
  public class CanvasElementPaintEventArgs : EventArgs
  {
    public CanvasElementPaintEventArgs(ControlDrawingContext objDrawing, CanvasPageView objPageView, ECanvasElementPaintOptions intPaintOptions)
    {
      this.Drawing = objDrawing;
      this.PageView = objPageView;
      this.PaintOptions = intPaintOptions;
    }

    /// <summary>
    /// Taken from the drawing context on each read, so it stays tied to that context.
    /// </summary>
    public System.Drawing.Graphics Graphics
    {
      get { return Drawing.Graphics; }
    }

    public ControlDrawingContext Drawing { get; private set; }

    public CanvasPageView PageView { get; private set; }

    public ECanvasElementPaintOptions PaintOptions { get; private set; }

    /// <summary>
    /// Each of these flag properties is true when its bit is set in PaintOptions, whatever other
    /// bits are set; for example, the navigation preview passes IsPreviewControl | ShowConnectors,
    /// so IsPreviewControl is true and IsPrinting is false.
    /// </summary>
    public bool IsPrinting
    {
      get
      {
        return (this.PaintOptions & ECanvasElementPaintOptions.IsPrinting) == ECanvasElementPaintOptions.IsPrinting;
      }
    }

    public bool IsPreviewControl
    {
      get
      {
        return (this.PaintOptions & ECanvasElementPaintOptions.IsPreviewControl) == ECanvasElementPaintOptions.IsPreviewControl;
      }
    }

    public bool IsExportToImage
    {
      get
      {
        return (this.PaintOptions & ECanvasElementPaintOptions.IsExportToImage) == ECanvasElementPaintOptions.IsExportToImage;
      }
    }
  }
}
