using System.Collections.ObjectModel;

namespace Privivan.Io
{
    /// <summary>
    /// The devices found for a device class, each by its device instance ID.
    /// </summary>
    public class DeviceCollection : Collection<string>
    {
        public DeviceCollection()
        {
        }
    }
}
