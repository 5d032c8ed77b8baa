using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
    public class VisualItemMouseEventArgs : VisualItemEventArgs
    {
        #region Construction
        /// <summary>
        /// Creates a new instance of the <see cref="VisualItemMouseEventArgs" /> class.
        /// </summary>
        /// <param name="intButton">
        /// The pressed mouse button.
        /// </param>
        /// <param name="intClicks">
        /// The number of clicks as an integer.
        /// </param>
        /// <param name="pntControlLocation">
        /// The x and y coordinate of the mouse cursor in control coordinates.
        /// </param>
        /// <param name="pntElementLocation">
        /// The x and y coordinate of the mouse cursor in element coordinates.
        /// </param>
        /// <param name="intDelta">
        /// The number of detents the mouse wheel has rotated multiplied by the typical value
        /// of 120 (the possible reasons it's otherwise are that the wheel's resolution has
        /// been increased and that the accumulation of partial detents is being returned).
        /// A positive value indicates that the wheel was rotated forward, a negative
        /// value indicates that the wheel was rotated backward.
        /// </param>
        /// <param name="objCursor">
        /// The cursor to display after the mouse event has been handled.
        /// </param>
        /// <param name="bIsHandled">
        /// <see langword="true" /> if the event data should
        /// specifiy that it has been handled already; otherwise
        /// <see langword="false" />.
        /// </param>
        public VisualItemMouseEventArgs(MouseButtons intButton, int intClicks,
            Point pntControlLocation, PointF pntElementLocation, int intDelta, Cursor objCursor,
            bool bIsHandled = false) : base(bIsHandled)
        {
            // ControlLocation is in whole control pixels, while Location is an element-relative
            // PointF. Both describe the same cursor position.
            Button = intButton;
            Clicks = intClicks;
            ControlLocation = pntControlLocation;
            Location = pntElementLocation;
            // Delta is a multiple of 120 per detent, for example 240 for two detents forward and
            // -120 for one detent back, although finer wheels can report other values.
            Delta = intDelta;
            Cursor = objCursor;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets the pressed mouse button.
        /// </summary>
        public MouseButtons Button { get; private set; }

        /// <summary>
        /// Gets the number of times the mouse button was pressed and released.
        /// </summary>
        public int Clicks { get; private set; }

        /// <summary>
        /// Gets a signed count of the number of detents the mouse wheel has rotated,
        /// multiplied by the most typical value of 120, which is usually but not always
        /// identical to the delta specified in the mouse instructions.
        /// </summary>
        /// <remarks>
        /// A positive value indicates that the wheel was rotated forward, a negative value
        /// indicates that the wheel was rotated backward.
        /// </remarks>
        public int Delta { get; private set; }

        /// <summary>
        /// Gets the x and y coordinate of the mouse cursor in control coordinates.
        /// </summary>
        public Point ControlLocation { get; private set; }

        /// <summary>
        /// Gets the x and y coordinate of the mouse cursor in element coordinates.
        /// </summary>
        [TypeConverter(typeof(PointFConverter))]
        public PointF Location { get; private set; }

        /// <summary>
        /// Gets the x coordinate of the mouse cursor in element coordinates.
        /// </summary>
        public float X
        {
            get { return Location.X; }
        }

        /// <summary>
        /// Gets the y coordinate of the mouse cursor in element coordinates.
        /// </summary>
        public float Y
        {
            get { return Location.Y; }
        }

        /// <summary>
        /// The cursor is settable so a handler can choose the cursor that is shown after the event.
        /// </summary>
        public Cursor Cursor { get; set; }
        #endregion Public Properties
    }
}
