/*
 * Read-only lists of paper sizes that can be searched by paper kind and, for printer-specific
 * sizes, by paper name. A kind lookup scans the items in order and compares each RawKind, but it
 * never matches PaperKind.Custom. A name lookup is passed on to PrinterPaperSizeF.TryGetPaperSize.
 * SupportsPaperSize asks the matching TryGetPaperSize overload whether this list holds an
 * equivalent size, and it also accepts custom sizes that have no match.
 * TryGetSmallestBestFitPaperSize sorts the sizes by area, smallest first, and returns the first
 * size and orientation whose printable area, after margins, holds the content bounds.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using Privivan.Collections;

namespace Privivan.Drawing.Printing
{
    #region PaperSizeFCollectionBase

    /// <summary>
    /// Base for read-only paper size lists, with TPaperSizeF limited to PaperSizeF or a type
    /// derived from it, so a failed lookup can return null.
    /// </summary>
    public abstract class PaperSizeFCollectionBase<TPaperSizeF> : ReadOnlyCollectionBase<TPaperSizeF>
        where TPaperSizeF : PaperSizeF
    {
        protected PaperSizeFCollectionBase()
        {
        }

        protected PaperSizeFCollectionBase(int intCapacity) : base(intCapacity)
        {
        }

        #region TryGetValue

        /// <summary>
        /// Convenience overload of the kind lookup for callers that do not need the index.
        /// </summary>
        public bool TryGetValue(PaperKind intKind, out TPaperSizeF objOutPaperSize)
        {
            return TryGetValue(intKind, out objOutPaperSize, out _);
        }

        /// <summary>
        /// Returns the first item in index order whose RawKind equals intKind. PaperKind.Custom
        /// skips the scan and always fails, so a Custom kind never selects an entry even when
        /// custom sizes are present.
        /// </summary>
        public bool TryGetValue(PaperKind intKind, out TPaperSizeF objOutPaperSize, out int intOutIndex)
        {
            if (intKind != PaperKind.Custom)
            {
                for (var i = 0; i < Count; i++)
                {
                    var objListItem = this[i];
                    if (objListItem.RawKind == intKind)
                    {
                        objOutPaperSize = objListItem;
                        intOutIndex = i;
                        return true;
                    }
                }
            }

            // Failure result, used both for a kind that is not found and for Custom: null size and
            // index -1.
            objOutPaperSize = null;
            intOutIndex = -1;
            return false;
        }

        #endregion

        #region IndexOf

        /// <summary>
        /// Gives -1 both when the kind is absent and when it is PaperKind.Custom.
        /// </summary>
        public int IndexOf(PaperKind intKind)
        {
            if (TryGetValue(intKind, out _, out var intIndex))
            {
                return intIndex;
            }

            return -1;
        }

        #endregion

        #region Contains

        /// <summary>
        /// False for PaperKind.Custom even when the list holds custom sizes, because IndexOf never
        /// matches that kind.
        /// </summary>
        public bool Contains(PaperKind intPaperKind)
        {
            return IndexOf(intPaperKind) >= 0;
        }

        #endregion

        #region SupportsPaperSize

        /// <summary>
        /// A PrinterPaperSizeF is checked with the overload that also takes its Name, and any other
        /// size is checked without a name. When neither finds a match, the result is true only for
        /// a CustomPaperSizeF, so a custom size is treated as supported even though this list does
        /// not hold it. The optional dpi provider is passed straight to the lookup.
        /// </summary>
        public bool SupportsPaperSize(TPaperSizeF objPaperSize, IDpiProvider objPrinterDpiProvider = null)
        {
            var objPrinterPaperSize = objPaperSize as PrinterPaperSizeF;
            if (objPrinterPaperSize != null)
            {
                var objSize = objPrinterPaperSize.Size;
                if (!PrinterPaperSizeF.TryGetPaperSize<PrinterPaperSizeF>(
                    this,
                    objPrinterPaperSize.Name,
                    objPrinterPaperSize.RawKind,
                    objPrinterPaperSize.Kind,
                    objPrinterDpiProvider,
                    in objSize,
                    objPrinterPaperSize.Unit,
                    out _))
                {
                    return objPrinterPaperSize is CustomPaperSizeF;
                }
            }
            else
            {
                var objSize = objPaperSize.Size;
                if (!PaperSizeF.TryGetPaperSize<TPaperSizeF>(
                    this,
                    objPaperSize.RawKind,
                    objPaperSize.Kind,
                    objPrinterDpiProvider,
                    in objSize,
                    objPaperSize.Unit,
                    out _))
                {
                    return objPaperSize is CustomPaperSizeF;
                }
            }

            return true;
        }

        #endregion

        #region TryGetSmallestBestFitPaperSize

        /// <summary>
        /// Example: with sizes A5, A4 and A3, the sort puts A5 first. Each orientation of A5 is
        /// tried in PaperOrientation.OrientationArray order before A4 is considered, so the
        /// smallest size that fits wins. Within one size, the first orientation that fits wins.
        /// </summary>
        public bool TryGetSmallestBestFitPaperSize(
            IDpiProvider objPrinterDpiProvider,
            ScaleUnitRectangleF objContentBoundsInScaleUnits,
            PaperMarginsF objPaperMarginsInScaleUnits,
            out TPaperSizeF objOutPaperSize,
            out EPaperOrientation intOutOrientation)
        {
            var objAvailablePaperSizes = ToArray();

            // This is the same array seen as PaperSizeF[] through array covariance, so sorting it
            // with the PaperSizeF comparer reorders objAvailablePaperSizes itself.
            PaperSizeF[] objPaperSizeF = objAvailablePaperSizes;
            Array.Sort(objPaperSizeF, new PaperSizeFAreaComparer(objContentBoundsInScaleUnits.Unit, ListSortDirection.Ascending));
            for (var i = 0; i < objAvailablePaperSizes.Length; i++)
            {
                var objPotentialPaperSize = objAvailablePaperSizes[i];
                foreach (var intOrientation in PaperOrientation.OrientationArray)
                {
                    // Make sure the paper margins can encompass the content bounds.
                    var objPrintableAreaInScaleUnits = objPotentialPaperSize
                        .GetPrintableArea(
                            objPrinterDpiProvider,
                            objContentBoundsInScaleUnits.Unit,
                            objPaperMarginsInScaleUnits,
                            intOrientation)
                        .ConvertTo(objContentBoundsInScaleUnits.Unit);

                    // Only the Right and Bottom edges are compared, both in the content's unit
                    // after ConvertTo. For example, content reaching Right 190 and Bottom 270 fits
                    // a printable area reaching Right 200 and Bottom 287.
                    if (objContentBoundsInScaleUnits.Right <= objPrintableAreaInScaleUnits.Right
                     && objContentBoundsInScaleUnits.Bottom <= objPrintableAreaInScaleUnits.Bottom)
                    {
                        objOutPaperSize = objPotentialPaperSize;
                        intOutOrientation = intOrientation;
                        return true;
                    }
                }
            }

            objOutPaperSize = null;
            // On failure the size is null and Portrait is returned only as a placeholder, so
            // callers must check the bool.
            intOutOrientation = EPaperOrientation.Portrait;
            return false;
        }

        #endregion
    }

    #endregion

    #region PrinterPaperSizeFCollectionBase

    /// <summary>
    /// A list of printer specific paper sizes, which are accessible by name and also 
    /// supports looking up a printer paper size by its paper kind.
    /// </summary>
    public abstract class PrinterPaperSizeFCollectionBase<TPrinterPaperSizeF>
        : PaperSizeFCollectionBase<TPrinterPaperSizeF>
        where TPrinterPaperSizeF : PrinterPaperSizeF
    {
        /// <summary>
        /// Adds name lookups to the kind lookups inherited from the base class.
        /// </summary>
        public PrinterPaperSizeFCollectionBase()
        {
        }

        public PrinterPaperSizeFCollectionBase(int intCapacity) : base(intCapacity)
        {
        }

        #region TryGetValue

        public bool TryGetValue(string strPaperName, out TPrinterPaperSizeF objOutPaperSize)
        {
            // Both name overloads give the matching rules to PrinterPaperSizeF.TryGetPaperSize,
            // passing this list as the one to search.
            return PrinterPaperSizeF.TryGetPaperSize(this, strPaperName, out objOutPaperSize, out _);
        }

        public bool TryGetValue(string strPaperName, out TPrinterPaperSizeF objOutPaperSize, out int intOutIndex)
        {
            return PrinterPaperSizeF.TryGetPaperSize(this, strPaperName, out objOutPaperSize, out intOutIndex);
        }

        #endregion

        #region IndexOf

        /// <summary>
        /// Gives -1 when no item matches the name, in the same way as the kind-based IndexOf.
        /// </summary>
        public int IndexOf(string strPaperName)
        {
            if (TryGetValue(strPaperName, out _, out var intIndex))
            {
                return intIndex;
            }

            return -1;
        }

        #endregion

        #region Contains

        /// <summary>
        /// Same name rules as TryGetValue, reduced to a yes or no.
        /// </summary>
        public bool Contains(string strPaperName)
        {
            return IndexOf(strPaperName) >= 0;
        }

        #endregion
    }

    #endregion

    #region PrinterPaperSizeFCollection

    /// <summary>
    /// Concrete list of general printer paper sizes, with no added behaviour.
    /// </summary>
    public class PrinterPaperSizeFCollection : PrinterPaperSizeFCollectionBase<PrinterPaperSizeF>
    {
        public PrinterPaperSizeFCollection()
        {
        }

        public PrinterPaperSizeFCollection(int intCapacity) : base(intCapacity)
        {
        }
    }

    #endregion

    #region PrinterFormPaperSizeFCollection

    /// <summary>
    /// Sealed list of printer form paper sizes, where every item is a PrinterFormPaperSizeF.
    /// </summary>
    public sealed class PrinterFormPaperSizeFCollection : PrinterPaperSizeFCollectionBase<PrinterFormPaperSizeF>
    {
        public PrinterFormPaperSizeFCollection()
        {
        }

        public PrinterFormPaperSizeFCollection(int intCapacity) : base(intCapacity)
        {
        }
    }

    #endregion
}
