using System;

namespace Privivan.Ui
{
    /// <summary>
    /// Define a final interface to provide using UI services.
    /// </summary>
    public interface IUIServiceProvider : IUIService
    {
        /// <summary>
        /// Gets specified UI service
        /// </summary>
        /// <param name="objServiceType">A type of service</param>
        /// <returns>A <see cref="IUIService"/> instance that implement service, null if service doesn't exist.</returns>
        IUIService GetService(Type objServiceType);
    }
}
