/*
 * Carries a progress value and its maximum, both set in the constructor and read-only afterwards.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoControlProgressChangedEventArgs : EventArgs
    {
        public RendazoControlProgressChangedEventArgs( int intValue, int intMaximum )
        {
            this.Value = intValue;
            this.Maximum = intMaximum;
        }
        public int Value
        {
            get;
            private set;
        }
        public int Maximum
        {
            get;
            private set;
        }
    }
}
