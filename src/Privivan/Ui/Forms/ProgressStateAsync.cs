using System;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The progress state a task on a worker thread reports to: it forwards the values to the
    /// progress state of the provider, and an update of an aborted task throws, so the task
    /// stops at its next report.
    /// </summary>
    public sealed class ProgressStateAsync : IProgressStateAsync
    {
        private IProgressState m_objProgressState;
        private readonly AsyncInvokeContext m_objContext;

        public ProgressStateAsync(IProgressState objProgressState, AsyncInvokeContext objContext)
        {
            m_objProgressState = objProgressState ?? throw new ArgumentNullException(nameof(objProgressState));
            m_objContext = objContext;
        }

        private IProgressState State => m_objProgressState ?? throw new ObjectDisposedException(nameof(ProgressStateAsync));

        /// <summary>The async context of the task.</summary>
        public object Context => m_objContext;

        public int Minimum { get => State.Minimum; set => State.Minimum = value; }

        public int Maximum { get => State.Maximum; set => State.Maximum = value; }

        public int Value { get => State.Value; set => State.Value = value; }

        public string Description { get => State.Description; set => State.Description = value; }

        public EProgressStyle Style { get => State.Style; set => State.Style = value; }

        /// <summary>Shows the changed values; throws when the task was aborted.</summary>
        public void Update()
        {
            this.ValidateNotAborted();
            State.Update();
        }

        /// <summary>Detaches from the provider's progress state, which the provider ends itself.</summary>
        public void Dispose()
        {
            m_objProgressState = null;
        }
    }
}
