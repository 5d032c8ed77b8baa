using System.Diagnostics.CodeAnalysis;

namespace Privivan.Ui
{
    /// <summary>
    /// Objects that uses as a flatten.
    /// </summary>
    public interface IUIFlattenObject : IUIObjectInUse
    {
        /// <summary>
        /// Gets target objects.
        /// </summary>
        /// <returns>The target objects.</returns>
        IUIObject[] GetTargetObjects();
    }
}
