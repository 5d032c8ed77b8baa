/*
 * Typed read-only list of PrinterDeviceResolution entries, optionally sized by an initial
 * capacity, with all behavior inherited from the shared base.
 */
using System.Collections;

namespace Privivan.Drawing.Printing
{
    public class PrinterDeviceResolutionCollection : Privivan.Collections.ReadOnlyCollectionBase<PrinterDeviceResolution>
    {
        #region constructors
        public PrinterDeviceResolutionCollection() : base() { }
        public PrinterDeviceResolutionCollection(int intCapacity) : base(intCapacity) { }
        #endregion
    }
}
