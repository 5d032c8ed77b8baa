namespace Privivan.Ui.Forms {
    using Privivan.Drawing;
    using System.Drawing;

    /// <summary>
    /// Arguments for item paint event.
    /// </summary>
    public class TokenItemPaintEventArgs : FlowItemPaintEventArgs {
        /// <summary>
        /// Creates new instance of <see cref="TokenItemPaintEventArgs"/>.
        /// </summary>
        /// <param name="objControl">Sender of message.</param>
        /// <param name="objGraphics">Graphics.</param>
        /// <param name="objNormalFont">Normal font.</param>
        /// <param name="objSelectedFont">Selected font.</param>
        /// <param name="objHoverFont">Hover font.</param>
        /// <param name="objFormat">Text format.</param>
        /// <param name="objNormalBrush">Normal brush.</param>
        /// <param name="objSelectedBrush">Selected brush.</param>
        /// <param name="objHoverBrush">Hover brush.</param>
        /// <param name="rcClip">Clipping area.</param>
        /// <param name="objHoverItem">Hover item.</param>
        public TokenItemPaintEventArgs(ITokenTextBoxControl objControl, Graphics objGraphics, Font objNormalFont, Font objSelectedFont, Font objHoverFont, StringFormat objFormat, Brush objNormalBrush, Brush objSelectedBrush, Brush objHoverBrush, RectangleF rcClip, IFlowItem objHoverItem)
            : base(objControl,objGraphics,objNormalFont,objSelectedFont,objHoverFont,objFormat,objNormalBrush,objSelectedBrush,objHoverBrush,rcClip,objHoverItem) {
        }

        /// <summary>
        /// Sender of message.
        /// </summary>
        public new ITokenTextBoxControl Control {
            // The cast only holds because the constructor accepts an ITokenTextBoxControl and
            // passes it to the base as the control; the casting IFlowItem.OnPaint in TokenItem
            // relies on the paint arguments being of this type.
            get { return (ITokenTextBoxControl)base.Control; }
        }
    } // class TokenItemPaintEventArgs
} // namespace Privivan.Ui.Forms
