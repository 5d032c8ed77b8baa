/*
 * Read-only list of PrinterPaperSource entries that adds a lookup by paper source kind on top of
 * the shared base's indexing and count.
 */
using System.Collections;

namespace Privivan.Drawing.Printing
{
    public class PrinterPaperSourceCollection : Privivan.Collections.ReadOnlyCollectionBase<PrinterPaperSource>
    {
        #region constructors
        public PrinterPaperSourceCollection() : base() { }
        public PrinterPaperSourceCollection(int intCapacity) : base(intCapacity) { }
        #endregion

        #region methods
        /// <summary>
        /// Linear scan by index: when duplicates exist, the first entry whose RawKind equals the
        /// kind wins; an empty list or no match yields null and false.
        /// </summary>
        public bool TryGetValue(System.Drawing.Printing.PaperSourceKind intPaperSourceKind, out PrinterPaperSource objOutPaperSource)
        {
            for (int i = 0; i < this.Count; i++)
            {
                var objPaperSource = this[i];
                if (objPaperSource.RawKind == intPaperSourceKind)
                {
                    objOutPaperSource = objPaperSource;
                    return true;
                }
            }
            objOutPaperSource = null;
            return false;
        }
        #endregion
    }
}
