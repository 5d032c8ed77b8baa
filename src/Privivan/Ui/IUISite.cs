using System;
using System.Diagnostics.CodeAnalysis;


namespace Privivan.Ui
{
    /// <summary>
    /// Defines access to the UI object
    /// </summary>
    public interface IUISite : IServiceProvider, IDisposable
    {
        /// <summary>
        /// Gets a UI element that current object works for.
        /// </summary>
        IUIObject UIObject { get; }

        /// <summary>
        /// Gets a boolean value that indicate current instance works under Visual Studio IDE.
        /// </summary>
        bool DesignMode { get; }
    }
}
