/*
 * Checks conversions from RGB into HSL and CMYK and back. Pure blue gets hue 240/360 and full
 * saturation, and grey has none. Pure red keeps magenta and yellow at 1 and cyan at 0, and returns
 * the same ARGB after the round trip.
 */
using System.Drawing;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
    public class ColorTests
    {
        [Fact]
        public void HslOfPureColours()
        {
            HslColor objBlue = HslColor.FromRgb(Color.FromArgb(0, 0, 255));

            Assert.Equal(240f / 360f, objBlue.Hue, 3);
            Assert.Equal(1f, objBlue.Saturation, 3);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), HslColor.FromRgb(Color.FromArgb(255, 0, 0)).ToRgb().ToArgb());
            Assert.Equal(0f, HslColor.FromRgb(Color.FromArgb(128, 128, 128)).Saturation);
        }

        [Fact]
        public void CmykKeepsBlackApartFromTheInks()
        {
            CmykColor objRed = CmykColor.FromRgb(Color.FromArgb(255, 0, 0));

            Assert.Equal(0f, objRed.Cyan);
            Assert.Equal(1f, objRed.Magenta);
            Assert.Equal(1f, objRed.Yellow);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), objRed.ToRgb().ToArgb());
        }
    }
}
