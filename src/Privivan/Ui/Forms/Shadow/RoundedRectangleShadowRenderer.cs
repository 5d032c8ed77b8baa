/*
 * Computes shadow geometry and drawing for a window: the shadow is the item size grown by a fixed
 * margin on every side, placed up and left by that margin, and painted in the configured color
 * over its full area.
 */
using System;
using System.Drawing;
using Privivan.Drawing;

namespace Privivan.Ui.Forms.Shadow;

/// <summary>
/// Represents the default shadow renderer for intended for rounded rectangle windows.
/// </summary>
[PublicAPI]
public class RoundedRectangleShadowRenderer : IShadowRenderer
{
    private const int SHADOW_SIZE = 10;
    public static readonly Color DefaultColor = Color.Black;
    public static readonly RoundedRectangleShadowRenderer Default = new();

    public RoundedRectangleShadowRenderer(Color intColor)
    {
        Color = intColor;
    }

    public RoundedRectangleShadowRenderer()
        : this(DefaultColor)
    {
    }

    #region IShadowRenderer Members

    public Color Color
    {
        get;
        set;
    }

    public virtual void RenderShadow(Graphics objGraphics, Size szShadowSize)
    {
        var rcShadow = new Rectangle(Point.Empty, szShadowSize);
        objGraphics.PaintHSVShadow(rcShadow, rcShadow, Color);
    }

    public virtual Size GetShadowSize(Size szItemSize)
    {
        // A 200x100 item gives 220x120 here, and with the (-10,-10) offset below the shadow
        // reaches 10 pixels past each edge.
        return new Size(szItemSize.Width + 2 * SHADOW_SIZE, szItemSize.Height + 2 * SHADOW_SIZE);
    }

    public virtual Point GetShadowOffset()
    {
        return new Point(-SHADOW_SIZE, -SHADOW_SIZE);
    }

    #endregion
}
