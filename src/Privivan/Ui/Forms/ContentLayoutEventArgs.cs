using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Provides data for content layout events.
    /// </summary>
    public class ContentLayoutEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentLayoutEventArgs"/> class.
        /// </summary>
        /// <param name="objContext">The obj context.</param>
        /// <exception cref="System.ArgumentNullException">objContext</exception>
        public ContentLayoutEventArgs(ControlDrawingContext objContext)
        {
            // The context is required, so handlers can always read Drawing.
            if (objContext == null)
            {
                throw new ArgumentNullException("objContext");
            }

            // Set only here; the private setter keeps it fixed after construction.
            Drawing = objContext;
        }
        /// <summary>
        /// Gets the drawing.
        /// </summary>
        /// <value>The drawing.</value>
        public ControlDrawingContext Drawing
        {
            get;
            private set;
        }
    }
}
