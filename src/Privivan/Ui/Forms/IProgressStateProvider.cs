namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Something that shows the progress of a task: a dialog, a menu item, a grid.
    /// </summary>
    public interface IProgressStateProvider
    {
        /// <summary>Starts showing a progress; the state is disposed when the task ends.</summary>
        IProgressState BeginProgress();

        /// <summary>Stops showing the progress; called when the state is disposed.</summary>
        void EndProgress(IProgressState objProgressState);
    }
}
