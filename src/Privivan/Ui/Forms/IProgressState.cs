using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The progress of a task that a progress state provider shows. The values are set, then
    /// <see cref="Update"/> hands what changed to the provider; disposing the state ends the
    /// progress.
    /// </summary>
    public interface IProgressState : IProgressBar, IDisposable
    {
        new int Minimum { get; set; }

        new int Maximum { get; set; }

        new int Value { get; set; }

        /// <summary>The text describing the current step.</summary>
        string Description { get; set; }

        /// <summary>How the progress is shown.</summary>
        EProgressStyle Style { get; set; }

        /// <summary>Shows the values changed since the last update.</summary>
        void Update();
    }
}
