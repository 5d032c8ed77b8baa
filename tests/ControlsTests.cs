/*
 * Checks small Windows Forms controls and helpers: an inclusive integer interval, a text box that
 * sizes its width to its text, the height of a wizard progress strip, the caption line a property
 * list draws, and radio buttons grouped by name across containers. The class belongs to the
 * collection named by WindowsFormsCollection.Name, so xunit does not run it in parallel with the
 * other classes in that collection.
 */
using System.Drawing;
using System.Windows.Forms;
using Privivan;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    [Collection(WindowsFormsCollection.Name)]
    public class ControlsTests
    {
        [Fact]
        public void IntervalIncludesBothEnds()
        {
            var objInterval = new Int32Interval(2, 5);

            // Both ends count: 2 and 5 are inside, while 1 and 6 lie just outside.
            Assert.True(objInterval.IsBetween(2));
            Assert.True(objInterval.IsBetween(5));
            Assert.False(objInterval.IsBetween(1));
            Assert.False(objInterval.IsBetween(6));
        }

        [Fact]
        public void AutoWidthTextBoxFollowsItsText()
        {
            using (var txtBox = new AutoWidthTextBox())
            {
                txtBox.Text = "a";
                int intShort = txtBox.Width;
                txtBox.Text = "a much longer text";
                Assert.True(txtBox.Width > intShort);
                // Going back to the short text must give the short width again, so the width
                // follows the text rather than only growing.
                txtBox.Text = "a";
                Assert.Equal(intShort, txtBox.Width);
            }
        }

        [Fact]
        public void WizardProgressHeightFitsACaptionInTheSelectedFont()
        {
            // One control uses the big font only for its selected caption, the other for
            // everything. Equal heights show that the height is measured in the selected font.
            using (var objSelectedBig = new WizardProgressControl { Width = 400 })
            using (var objAllBig = new WizardProgressControl { Width = 400, Font = new Font(FontFamily.GenericSansSerif, 30f) })
            {
                objSelectedBig.Items.Add(new WizardProgressItem { Text = "One" });
                objAllBig.Items.Add(new WizardProgressItem { Text = "One" });
                // SelectedFont is set after the item is added, so the height must be recomputed
                // when it changes.
                objSelectedBig.SelectedFont = new Font(FontFamily.GenericSansSerif, 30f);

                // The selected caption is drawn in SelectedFont, so it gets the room of that font.
                Assert.Equal(objAllBig.Height, objSelectedBig.Height);
            }
        }

        [Fact]
        public void CaptionLineRunsFromAfterTheTextToTheWidth()
        {
            using (var objBitmap = new Bitmap(100, 20))
            using (var objGraphics = Graphics.FromImage(objBitmap))
            using (var objFormat = new StringFormat())
            {
                objGraphics.Clear(Color.White);
                // An empty caption is drawn with a width of 60. The line starts right after the
                // empty text and stops at x 60, so pixel 30 is drawn and pixel 80 stays white.
                PropertyList.DrawCaption(objGraphics, Brushes.Black, string.Empty, new RectangleF(0, 0, 0, 10), 60, SystemFonts.DefaultFont, objFormat);

                Assert.NotEqual(Color.White.ToArgb(), objBitmap.GetPixel(30, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), objBitmap.GetPixel(80, 5).ToArgb());
            }
        }

        [Fact]
        public void RadioButtonsOfOneGroupClearEachOtherAcrossContainers()
        {
            using (var frmForm = new Form())
            {
                var pnlLeft = new Panel();
                var pnlRight = new Panel();
                // The group names differ only in case, and the test expects optA and optB to act
                // as one group.
                var optA = new RadioButtonEx { GroupName = "g" };
                var optB = new RadioButtonEx { GroupName = "G" };
                var optOther = new RadioButtonEx { GroupName = "other" };
                pnlLeft.Controls.Add(optA);
                pnlRight.Controls.Add(optB);
                pnlRight.Controls.Add(new Panel { Controls = { optOther } });
                frmForm.Controls.Add(pnlLeft);
                frmForm.Controls.Add(pnlRight);

                // optOther is checked first, in a group of its own. Checking optA and then optB
                // must clear optA across the two panels and leave optOther alone.
                optOther.Checked = true;
                optA.Checked = true;
                optB.Checked = true;

                Assert.False(optA.Checked);
                Assert.True(optB.Checked);
                Assert.True(optOther.Checked);
            }
        }
    }
}
