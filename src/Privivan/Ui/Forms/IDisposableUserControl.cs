using System.ComponentModel;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A user control that is a disposable object of the framework: it tells when it is being
    /// disposed and whether it is disposed, and it can be initialized in one batch (BeginInit and
    /// EndInit, as the designer's code calls them).
    /// </summary>
    public interface IDisposableUserControl : IDisposableObject, ISupportInitialize
    {
    }
}
