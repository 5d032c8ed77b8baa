/*
 * UI service that exposes an AsyncInvokePool through a read-only property.
 */
using Privivan.Runtime;

namespace Privivan.Ui
{
    public interface IAsyncService : IUIService
    {
        AsyncInvokePool AsyncInvokePool { get; }
    }
}
