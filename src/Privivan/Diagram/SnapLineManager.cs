/*
 * Declares SnapLineManager, which has only an empty constructor and no state.
 */
namespace Privivan.Diagram
{
  public sealed class SnapLineManager
  {
    public SnapLineManager()
    {
    }
  }
}
