using System;
using System.Windows.Forms;
namespace Privivan.Ui.Forms.Shadow;

/// <summary>
/// Represents a shadow manager.
/// </summary>
[PublicAPI]
public static class ShadowManager
{
    /// <summary>
    /// Attach shadow to <see cref="Form"/> window.
    /// </summary>
    /// <param name="objOwner">The owner parent <see cref="Form"/> control.</param>
    public static void Attach(Form objOwner)
    {
    }
}
