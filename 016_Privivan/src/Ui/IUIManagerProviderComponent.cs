using System.ComponentModel;

namespace Privivan.Ui
{
    /// <summary>
    /// A component (typically a control) that works with a <see cref="UIManager"/>; property
    /// changes made on it through <see cref="IUIManagerProviderUtility"/> become undoable commands
    /// of that manager.
    /// </summary>
    public interface IUIManagerProviderComponent : IUIManagerProvider, IComponent
    {
    }
}
