namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A progress state handed to a task that runs on another thread, bound to the task's async
    /// context so the task can see whether it was aborted.
    /// </summary>
    public interface IProgressStateAsync : IProgressState
    {
        /// <summary>The async context of the task (an AsyncContext), or null.</summary>
        object Context { get; }
    }
}
