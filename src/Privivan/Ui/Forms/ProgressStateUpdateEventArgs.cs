/*
 * Event data carrying the EProgressStateChangedOptions value passed at construction, which is
 * read-only afterwards.
 */
using System;

namespace Privivan.Ui.Forms
{
    public class ProgressStateUpdateEventArgs : EventArgs
    {
        public ProgressStateUpdateEventArgs(EProgressStateChangedOptions intChanged)
        {
            this.Changed = intChanged;
        }

        public EProgressStateChangedOptions Changed {
            get;
            private set;
        }
    }
}
