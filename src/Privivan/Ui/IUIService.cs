namespace Privivan.Ui
{
    /// <summary>
    /// Marks a type as a service of the UI: an instance that a <see cref="UIManager"/> or another
    /// UI service provider can hand out. It has no members of its own.
    /// </summary>
    public interface IUIService
    {
    }
}
