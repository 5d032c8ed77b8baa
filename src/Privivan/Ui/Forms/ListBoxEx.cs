/*
 * A ListBox that always paints double-buffered and repaints fully when it is resized.
 */
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class ListBoxEx : ListBox
    {
        #region Constructors

        public ListBoxEx()
        {
            this.SetStyle(
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
        }

        #endregion

        #region DoubleBuffered

        /// <summary>
        /// Overrides <see cref="Control.DoubleBuffered"/> so that it is always true. 
        /// </summary>
        protected sealed override bool DoubleBuffered
        {
            // The property is sealed and fixed at true, and the setter discards any value, so
            // neither callers nor subclasses can turn buffering off.
            get { return true; }
            set { ; }
        }

        #endregion
    }
}
