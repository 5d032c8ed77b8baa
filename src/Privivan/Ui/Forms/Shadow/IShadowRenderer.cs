using System.Drawing;

namespace Privivan.Ui.Forms.Shadow
{
    /// <summary>
    /// Draws the shadow of a window and tells its size and offset from the window.
    /// </summary>
    public interface IShadowRenderer
    {
        /// <summary>Draws the shadow into a transparent canvas of the size.</summary>
        void RenderShadow(Graphics objGraphics, Size szShadowSize);

        /// <summary>The size of the shadow of a window of the size.</summary>
        Size GetShadowSize(Size szItemSize);

        /// <summary>The offset of the shadow from the window's location.</summary>
        Point GetShadowOffset();
    }
}
