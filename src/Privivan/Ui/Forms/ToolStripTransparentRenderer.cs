using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a <see cref="ToolStripTransparentRenderer"/>.
    /// </summary>
    public class ToolStripTransparentRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolStripTransparentRenderer"/> class.
        /// </summary>
        public ToolStripTransparentRenderer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolStripTransparentRenderer"/> class
        /// with the specified color table.
        /// </summary>
        /// <param name="objColorTable">
        /// The color table.
        /// </param>
        public ToolStripTransparentRenderer(ProfessionalColorTable objColorTable)
            : base(objColorTable)
        {
        }

        /// <summary>
        /// Only the background of the main strip is skipped, so it shows what lies behind it.
        /// Drop-down menus keep the normal background so their items stay readable.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip.IsDropDown)
            {
                base.OnRenderToolStripBackground(e);
            }
        }

        /// <summary>
        /// Left empty so no border is drawn.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {

        }
    }
}
