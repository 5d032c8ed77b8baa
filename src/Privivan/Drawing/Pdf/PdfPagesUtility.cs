using PdfSharp.Pdf;

namespace Privivan.Drawing.Pdf
{
    using PdfSharp.Drawing;

    /// <summary>
    /// Provides PDF related utilities for <see cref="PdfPages"/> class.
    /// </summary>
    public static class PdfPagesUtility
    {
        /// <summary>
        /// Removes all pages from the collection.
        /// </summary>
        /// <param name="objPages"></param>
        public static void Clear(this PdfPages objPages)
        {
            // Pages are removed from the last index down so that each removal leaves the indices
            // still to be visited unchanged.
            for (int intIndex = objPages.Count - 1; intIndex >= 0; intIndex--)
            {
                var objPage = objPages[intIndex];
                objPages.RemoveAt(intIndex);
            }
        }
    }
}
