/*
 * Bounds-changed event data that also carries the parent element whose bounds changed.
 */
namespace Privivan.Diagram
{
  public class CanvasElementParentBoundsChangedEventArgs : CanvasElementBoundsChangedEventArgs
  {
    public CanvasElementParentBoundsChangedEventArgs(CanvasElement objParent, ECanvasElementBoundsChangedType intType)
      : base(intType)
    {
      this.Parent = objParent;
    }

    public CanvasElement Parent { get; private set; }
  }
}
