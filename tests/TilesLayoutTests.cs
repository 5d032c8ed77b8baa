using System.Drawing;
using Belribex.ImagePrint.Client.Data;
using Xunit;

namespace ImagePrint.Tests
{
    public class TilesLayoutTests
    {
        [Fact]
        public void TilesFillRowsAndWrapAtTheRightEdge()
        {
            BritetecTilesShape objTiles = new BritetecTilesShape { Bounds = new RectangleF(0f, 0f, 3f, 3f) };
            BritetecImageShape[] arrImages = new BritetecImageShape[3];
            for (int intIndex = 0; intIndex < arrImages.Length; intIndex++)
            {
                arrImages[intIndex] = new BritetecImageShape { Bounds = new RectangleF(7f, 7f, 1f, 1f) };
                objTiles.Children.Add(arrImages[intIndex]);
            }
            objTiles.Margins = new TileMarginsF(0.5f, 0.5f);

            BritetecTilesLayoutEngine.Instance.PerformLayout(objTiles, null);

            // Each tile takes its width plus the horizontal margin; a tile that would reach the
            // right edge (1.5 + 1 + 0.5 + 1 >= 3) starts the next row, one tile and margin lower.
            PointF pntOrigin = objTiles.ClientRectangle.Location;
            Assert.Equal(pntOrigin, arrImages[0].Location);
            Assert.Equal(new PointF(pntOrigin.X + 1.5f, pntOrigin.Y), arrImages[1].Location);
            Assert.Equal(new PointF(pntOrigin.X, pntOrigin.Y + 1.5f), arrImages[2].Location);
        }
    }
}
