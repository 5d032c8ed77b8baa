namespace Privivan.Ui.Forms {
    using System.Drawing;

    /// <summary>
    /// Arguments for item measure event.
    /// </summary>
    public class TokenItemMeasureEventArgs : FlowItemMeasureEventArgs {
        /// <summary>
        /// Creates new instance of <see cref="TokenItemMeasureEventArgs"/>.
        /// </summary>
        /// <param name="objControl">Sender of message.</param>
        /// <param name="objGraphics">Graphics.</param>
        /// <param name="objNormalFont">Normal font.</param>
        /// <param name="objSelectedFont">Selected font.</param>
        /// <param name="objHoverFont">Hover font.</param>
        /// <param name="objFormat">Text format.</param>
        /// <param name="objHoverItem">Hover item.</param>
        public TokenItemMeasureEventArgs(ITokenTextBoxControl objControl, Graphics objGraphics, Font objNormalFont, Font objSelectedFont, Font objHoverFont, StringFormat objFormat, IFlowItem objHoverItem)
            : base(objControl,objGraphics,objNormalFont,objSelectedFont,objHoverFont,objFormat,objHoverItem) {
        }

        /// <summary>
        /// Sender of message.
        /// </summary>
        public new ITokenTextBoxControl Control {
            // The cast only holds because the constructor accepts an ITokenTextBoxControl and
            // passes it to the base as the control.
            get { return (ITokenTextBoxControl)base.Control; }
        }
    } // class TokenItemMeasureEventArgs
} // namespace Privivan.Ui.Forms
