namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A form that is a disposable object of the framework: it tells when it is being disposed
    /// and whether it is disposed.
    /// </summary>
    public interface IDisposableForm : IDisposableObject
    {
    }
}
