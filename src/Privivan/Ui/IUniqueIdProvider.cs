/*
 * UI service that creates integer ids, registers instances under them, checks whether an id is
 * registered, and resets.
 */
using Privivan.Runtime.Serialization;

namespace Privivan.Ui
{
    public interface IUniqueIdProvider : IUIService
    {
        int CreateUniqueId();
        void RegisterUniqueId(int intUniqueId, object objInstance);
        bool IsRegisteredUniqueId(int intUniqueId);
        void ResetUniqueId();
    }
}
