using Privivan.Globalization;

namespace Privivan.Ui
{
    /// <summary>
    /// Represents object that implements a logic of providing a user friendly object name.
    /// </summary>
    public interface IUIObjectNameProvider
    {
        /// <summary>
        /// Tries to get a user friendly display name.
        /// </summary>
        bool TryGetDisplayName(ICultureManager objCultureManager, out string strOutDisplayName);

        /// <summary>
        /// Tries to get a user friendly plural display name.
        /// </summary>
        bool TryGetPluralDisplayName(ICultureManager objCultureManager, out string strOutDisplayName);
    }
}
