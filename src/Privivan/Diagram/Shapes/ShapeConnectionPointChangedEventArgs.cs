using Privivan.Diagram.Shapes.Design;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Provides data for the <see cref="ShapeDocument.ConnectionPointChanged"/> event.
    /// </summary>
    public class ShapeConnectionPointChangedEventArgs : VisualItemEventArgs
    {
        // constructors

        /// <summary>
        /// Initializes a new instance of the ShapeConnectionPointChangedEventArgs class.
        /// </summary>
        /// <param name="bIsHandled">A value that indicates whether the event is already handled.</param>
        public ShapeConnectionPointChangedEventArgs(EConnectionPointChangedType intChangedType, IConnectionPoint objConnectionPoint, bool bIsHandled = false)
            : base(bIsHandled)
        {
            // The intChangedType argument is accepted but not stored, so handlers cannot read it
            // from these arguments.
            ConnectionPoint = objConnectionPoint;
        }

        /// <summary>
        /// The connection point that was changed.
        /// </summary>
        public IConnectionPoint ConnectionPoint { get; private set; }
    }
}
