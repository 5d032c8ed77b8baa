using System.Threading;

namespace Privivan.Ui.Forms
{
    /// <summary>Runs the task of a progress dialog on a worker thread, reporting to the progress state and stopping when the source is cancelled.</summary>
    public delegate void ProgressDialogExecuteCallback(IProgressState objProgressState, CancellationTokenSource objCancellationTokenSource);
}
