using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Privivan;
using Privivan.Drawing;
using Privivan.Drawing.Pdf;
using Privivan.Drawing.Printing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    [Collection(WindowsFormsCollection.Name)]
    public class PdfExportProgressTests
    {
        private sealed class SlowPageDocument : RenderDocument
        {
            public override EScaleUnit Unit => EScaleUnit.Millimeter;
            public override ScaleUnitRectangleF GetContentBoundsInScaleUnits() => new ScaleUnitRectangleF(0, 0, 100, 100, Unit);
            public override int GetPageCount(IDpiProvider objDpiProvider) => 1;
            public override void OnPaintPage(RenderDocumentPaintPageEventArgs e)
            {
                // Longer than the half second the progress dialog waits before it shows.
                Thread.Sleep(800);
                e.Graphics.FillRectangle(Brushes.Red, 10, 10, 50, 30);
                base.OnPaintPage(e);
            }
        }

        // File > Export > PDF renders the page through the progress dialog (its wait loop, shown
        // dialog and shadow), before the PDF is written from it. An error box that shows instead is
        // closed and named. The page is a PNG: libgdiplus leaves an EMF+ page's resolution to
        // whatever its memory held, and its page scale from that fails now and then.
        [Fact]
        public void TheExportRendersThePageThroughTheProgressDialog()
        {
            var objDocument = new SlowPageDocument { PaperSize = PaperSizeF.A4, PaperOrientation = EPaperOrientation.Landscape };
            var lstErrorBoxes = new List<string>();

            using (var objCloser = new System.Windows.Forms.Timer { Interval = 100 })
            using (var objOwner = new Form())
            using (var objController = new PdfRenderDocumentController { ImageFormat = EImageFormat.Png })
            using (var objProgressDialog = new RenderDocumentControllerProgressDialog(objController, objDocument, "Exporting page {page_index}"))
            {
                objCloser.Tick += (s, e) =>
                {
                    foreach (Form objOpen in new ArrayList(Application.OpenForms))
                        if (objOpen.Modal && objOpen is ProgressDialog == false)
                        {
                            lstErrorBoxes.Add(objOpen.Text);
                            objOpen.Close();
                        }
                };
                objCloser.Start();
                objOwner.Show();

                bool bRendered = objProgressDialog.Render(objOwner, EProgressDialogOptions.None);

                Assert.Empty(lstErrorBoxes);
                Assert.True(bRendered);
                Assert.IsType<Bitmap>(Assert.Single(objController.Pages).Image);
            }
        }

        // An export's third page starts while the value is still 1 (the end of page two): its
        // description, not a multiple of five, reaches the shown dialog all the same.
        [Fact]
        public void APageDescriptionIsShownWhateverTheValue()
        {
            string strShown = null;

            using (var objOwner = new Form())
            {
                objOwner.Show();

                ProgressDialog.Execute(objOwner, (objProgress, objCancellation) =>
                {
                    var objDialog = (ProgressDialog)((ProgressState)objProgress).Owner;
                    SpinWait.SpinUntil(() => objDialog.Visible, 5000);

                    objProgress.Maximum = 3;
                    objProgress.Value = 1;
                    objProgress.Update();
                    objProgress.Description = "Exporting page 3 / 3";
                    objProgress.Update();

                    SpinWait.SpinUntil(() => (strShown = (string)objDialog.Invoke(new System.Func<string>(() => objDialog.Controls.OfType<Label>().Single().Text))) == objProgress.Description, 2000);
                }, EProgressDialogOptions.ForceShowProgressDialog);
            }

            Assert.Equal("Exporting page 3 / 3", strShown);
        }
    }
}
