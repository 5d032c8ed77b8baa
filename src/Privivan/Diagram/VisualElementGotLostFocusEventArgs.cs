/*
 * Focus gained or lost event data that carries the page view where the focus change happened.
 */
namespace Privivan.Diagram
{
  public class VisualElementGotLostFocusEventArgs : Privivan.Ui.Forms.VisualItemEventArgs
  {
    /// <summary>
    /// Handled defaults to false when it is not given.
    /// </summary>
    public VisualElementGotLostFocusEventArgs(CanvasPageView objPageView, bool bIsHandled = false)
      : base(bIsHandled)
    {
      this.PageView = objPageView;
    }

    public CanvasPageView PageView { get; private set; }
  }
}
