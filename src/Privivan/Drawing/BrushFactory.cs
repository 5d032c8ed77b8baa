/*
 * Builds a brush that tiles a 40x40 bitmap: white, with light gray 20x20 squares in two opposite
 * quadrants, so the tiling forms an alternating checkerboard.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Privivan.Drawing;

public static class BrushFactory {
    public static TextureBrush CreateTransparentTextureBrush() {
        Bitmap bitmap = new Bitmap(40, 40, PixelFormat.Format32bppPArgb);

        try {
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                graphics.Clear(Color.White);

                using (Brush brush = new SolidBrush(Color.LightGray)) {
                    // The top-left and bottom-right quadrants turn gray while the other two stay
                    // white.
                    graphics.FillRectangle(brush, new Rectangle(0, 0, 20, 20));
                    graphics.FillRectangle(brush, new Rectangle(20, 20, 20, 20));
                }
            }

            return new TextureBrush(bitmap, WrapMode.Tile);
        }
        catch {
            // The bitmap is disposed only when drawing or brush creation throws; on success it is
            // not disposed here.
            if (bitmap != null) {
                bitmap.Dispose();
                bitmap = null;
            }

            throw;
        }
    }
}
