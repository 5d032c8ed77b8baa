using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Deals with the MouseClick, MouseDoubleClick event of a
    /// <see cref="VisualItem" />.
    /// </summary>
    public class VisualItemClickEventArgs : VisualItemEventArgs
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="VisualItemClickEventArgs"/> class.
        /// </summary>
        /// <param name="intButton">
        /// The pressed mouse button.
        /// </param>
        /// <param name="pntLocation">
        /// The x and y coordinate  of the click location in element coordinates.
        /// </param>
        /// <param name="bIsHandled">
        /// <see langword="true" /> if the event data should
        /// specifiy that it has been handled already; otherwise
        /// <see langword="false" />.
        /// </param>
        public VisualItemClickEventArgs(MouseButtons intButton, PointF pntLocation, bool bIsHandled = false) : base(bIsHandled)
        {
            // Location is in element coordinates, as the constructor's documentation says, even
            // though the property comments call them client coordinates.
            Button = intButton;
            Location = pntLocation;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets the pressed mouse button.
        /// </summary>
        public MouseButtons Button { get; private set; }

        /// <summary>
        /// Gets the x and y coordinate of the mouse cursor in client coordinates.
        /// </summary>
        [TypeConverter(typeof(PointFConverter))]
        public PointF Location { get; private set; }

        /// <summary>
        /// Gets the x coordinate of the mouse cursor in client coordinates.
        /// </summary>
        public float X
        {
            get { return Location.X; }
        }

        /// <summary>
        /// Gets the y coordinate of the mouse cursor in client coordinates.
        /// </summary>
        public float Y
        {
            get { return Location.Y; }
        }
        #endregion Public Properties
    }
}
