using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The base of the progress states that providers hand out. The setters record which values
    /// changed; <see cref="Update"/> passes those changes to <see cref="OnUpdate"/> and starts
    /// recording anew. Disposing the state ends the progress at its owner.
    /// </summary>
    public abstract class ProgressState : DisposableObject, IProgressState
    {
        private readonly IProgressStateProvider m_objOwner;
        private int m_intMinimum;
        private int m_intMaximum = 100;
        private int m_intValue;
        private string m_strDescription;
        private EProgressStyle m_intStyle;
        private EProgressStateChangedOptions m_intChanged;
        private bool m_bIsEnded;

        protected ProgressState(IProgressStateProvider objOwner)
        {
            m_objOwner = objOwner ?? throw new ArgumentNullException(nameof(objOwner));
        }

        /// <summary>The provider that shows this progress.</summary>
        public IProgressStateProvider Owner => m_objOwner;

        /// <summary>Whether the progress still runs: the state is not disposed.</summary>
        public bool InProgress => !IsDisposed;

        public int Minimum
        {
            get => m_intMinimum;
            set => SetValue(ref m_intMinimum, value, EProgressStateChangedOptions.Minimum);
        }

        public int Maximum
        {
            get => m_intMaximum;
            set => SetValue(ref m_intMaximum, value, EProgressStateChangedOptions.Maximum);
        }

        public int Value
        {
            get => m_intValue;
            set => SetValue(ref m_intValue, value, EProgressStateChangedOptions.Value);
        }

        public string Description
        {
            get => m_strDescription;
            set
            {
                if (!string.Equals(m_strDescription, value, StringComparison.Ordinal))
                {
                    m_strDescription = value;
                    m_intChanged |= EProgressStateChangedOptions.Description;
                }
            }
        }

        public EProgressStyle Style
        {
            get => m_intStyle;
            set
            {
                if (m_intStyle != value)
                {
                    m_intStyle = value;
                    m_intChanged |= EProgressStateChangedOptions.Style;
                }
            }
        }

        private void SetValue(ref int intField, int intValue, EProgressStateChangedOptions intOption)
        {
            if (intField != intValue)
            {
                intField = intValue;
                m_intChanged |= intOption;
            }
        }

        /// <summary>Passes the values changed since the last update to <see cref="OnUpdate"/>; nothing happens when none changed.</summary>
        public void Update()
        {
            EProgressStateChangedOptions intChanged = m_intChanged;
            if (intChanged != EProgressStateChangedOptions.None && InProgress)
            {
                m_intChanged = EProgressStateChangedOptions.None;
                OnUpdate(new ProgressStateUpdateEventArgs(intChanged));
            }
        }

        /// <summary>Shows the changed values at the owner.</summary>
        protected abstract void OnUpdate(ProgressStateUpdateEventArgs e);

        /// <summary>Ends the progress at its owner, once; disposing the state ends it too.</summary>
        public void End()
        {
            if (!m_bIsEnded)
            {
                m_bIsEnded = true;
                m_objOwner.EndProgress(this);
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (bIsDisposing)
            {
                End();
            }
            base.Dispose(bIsDisposing);
        }
    }
}
