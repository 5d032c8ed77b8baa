using System.Drawing.Printing;
using Privivan.Drawing.Printing;
using PdfSharp;
using PdfSharp.Pdf;

namespace Privivan.Drawing.Pdf
{
    using PdfSharp.Drawing;

    /// <summary>
    /// Provides PDF related utilities for <see cref="PdfPage"/> class.
    /// </summary>
    public static class PdfPageUtility
    {
        /// <summary>
        /// Set page size based on Printer settings
        /// </summary>
        /// <param name="objPdfPage"></param>
        /// <param name="objPaperSize"></param>
        /// <param name="intOrientation"></param>
        public static void SetPageSizeInPoints(
            this PdfPage objPdfPage,
            PaperSizeF objPaperSize,
            EPaperOrientation intOrientation)
        {
            // Known paper kinds map to a built-in PDFsharp size; any other kind, including custom
            // sizes, yields Undefined and takes the explicit-dimensions branch below.
            var intPageSize = GetPageSizeFromPaperKindInternal(objPaperSize.Kind);
            if (intPageSize == PageSize.Undefined)
            {
                // Paper dimensions are given in portrait terms, so they are converted to PDF
                // points (1/72 inch) before being assigned.
                var szPageSizeInPdfPoints = objPaperSize.ConvertTo(EScaleUnit.Point);
                if (intOrientation == EPaperOrientation.Portrait)
                {
                    objPdfPage.Orientation = PdfSharp.PageOrientation.Portrait;
                    objPdfPage.Width = XUnit.FromPoint(szPageSizeInPdfPoints.Width);
                    objPdfPage.Height = XUnit.FromPoint(szPageSizeInPdfPoints.Height);
                }
                else
                {
                    // For landscape the width and height are swapped by hand, so a 612 x 792 point
                    // sheet becomes a 792 x 612 point page.
                    objPdfPage.Orientation = PdfSharp.PageOrientation.Landscape;
                    objPdfPage.Width = XUnit.FromPoint(szPageSizeInPdfPoints.Height);
                    objPdfPage.Height = XUnit.FromPoint(szPageSizeInPdfPoints.Width);
                }
            }
            else
            {
                // Size is set before Orientation so that PDFsharp, rather than this code, swaps
                // the built-in dimensions for landscape.
                objPdfPage.Size = intPageSize;
                objPdfPage.Orientation = intOrientation==EPaperOrientation.Portrait ? PdfSharp.PageOrientation.Portrait : PdfSharp.PageOrientation.Landscape;
            }
        }

        /// <summary>
        /// Set page size based on Document Page Printer Settings
        /// </summary>
        /// <param name="objPdfPage"></param>
        /// <param name="objPrinterSettings"></param>
        public static void SetPageSizeInPoints(this PdfPage objPdfPage, DocumentPagePrinterSettings objPrinterSettings)
        {
            objPdfPage.SetPageSizeInPoints(objPrinterSettings.PaperSize, objPrinterSettings.Orientation);
        }



        /// <summary>
        /// Returns PageSize enum from PrinterSettings.PaperSize
        /// </summary>
        /// <param name="intKind"></param>
        /// <returns></returns>
        private static PageSize GetPageSizeFromPaperKindInternal(PaperKind intKind)
        {
            // Only these eleven kinds have a PDFsharp equivalent; a new mapping must name the same
            // physical sheet on both sides.
            switch (intKind)
            {
                case PaperKind.A3: return PageSize.A3;
                case PaperKind.A4: return PageSize.A4;
                case PaperKind.A5: return PageSize.A5;
                case PaperKind.A2: return PageSize.A2;
                case PaperKind.B4: return PageSize.B4;
                case PaperKind.B5: return PageSize.Undefined; // 182 x 257 mm sheet has no PDFsharp equivalent
                case PaperKind.Executive: return PageSize.Executive;
                case PaperKind.Letter: return PageSize.Letter;
                case PaperKind.Legal: return PageSize.Legal;
                case PaperKind.Ledger: return PageSize.Ledger;
                case PaperKind.Tabloid: return PageSize.Tabloid;
                case PaperKind.Statement: return PageSize.Statement;
            }
            return PageSize.Undefined;
        }
    }

}
