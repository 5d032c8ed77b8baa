namespace Privivan.Ui.Forms
{
    /// <summary>Runs a task on a worker thread, reporting to the progress state.</summary>
    public delegate void ProgressStateAsyncCallback(IProgressStateAsync objProgressState);
}
