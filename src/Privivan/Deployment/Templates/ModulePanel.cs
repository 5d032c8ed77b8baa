/*
 * User control that looks transparent by rendering its parent's background and content into an
 * offscreen bitmap and drawing the part under itself. It falls back to the normal background in
 * design mode, without a parent, or when that rendering throws.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Privivan.Ui.Forms;

namespace Privivan.Deployment.Templates;

public partial class ModulePanel : DisposableUserControl
{
    public ModulePanel()
    {
        InitializeComponent();
        SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        if (ControlUtility.IsParentDesignMode(this) || base.Parent == null)
        {
            base.OnPaintBackground(e);
            return;
        }

        Size parentSize = base.Parent.ClientSize;
        // The bitmap only has to reach this control's far edges, limited to the parent's client
        // area; e.g. a parent 300 wide with Right at 350 gives width 300.
        int width = Math.Min(parentSize.Width, base.Right);
        int height = Math.Min(parentSize.Height, base.Bottom);
        if (width <= 0 || height <= 0)
        {
            return;
        }

        Bitmap offscreenBitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
        Graphics offscreenGraphics = Graphics.FromImage(offscreenBitmap);

        Rectangle clip = e.ClipRectangle;
        // The clip rectangle is in this control's coordinates, and offsetting it by Location maps
        // it into the parent's coordinates for the parent's paint calls.
        clip.Offset(base.Location);
        PaintEventArgs offscreenPaintEventArgs = new PaintEventArgs(offscreenGraphics, clip);
        try
        {
            base.InvokePaintBackground(base.Parent, offscreenPaintEventArgs);
            base.InvokePaint(base.Parent, offscreenPaintEventArgs);
            // Drawing at the negative location lines the parent's pixels up under this control.
            g.DrawImage(offscreenBitmap, 0 - base.Location.X, 0 - base.Location.Y);
        }
        catch
        {
            base.OnPaintBackground(e);
        }
        finally
        {
            offscreenGraphics.Dispose();
            offscreenBitmap.Dispose();
        }

    }
}
