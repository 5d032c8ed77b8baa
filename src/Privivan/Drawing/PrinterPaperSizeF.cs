/*
 * Extends PaperSizeF with a paper name reported by a printer; the name takes precedence in display
 * text and counts toward equality. Rotation and unit change build new PrinterPaperSizeF instances
 * that keep the name and raw kind. The static TryGetPaperSize overloads search an untyped list,
 * first by name and, in the widest overload, then by kind and dimensions through PaperSizeF.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;

namespace Privivan.Drawing
{
    public class PrinterPaperSizeF : PaperSizeF, IEquatable<PrinterPaperSizeF>
    {
        #region Constructors

        public PrinterPaperSizeF(string strPaperName, float fltWidth, float fltHeight, EScaleUnit intUnit, PaperKind intPaperKind) : base(fltWidth, fltHeight, intUnit, intPaperKind)
        {
            Name = strPaperName;
        }

        public PrinterPaperSizeF(string strPaperName, in SizeF szSize, EScaleUnit intUnit, PaperKind intPaperKind) : base(in szSize, intUnit, intPaperKind)
        {
            Name = strPaperName;
        }

        /// <summary>
        /// Takes the kind from objPaperSize and hands objPaperSize itself to the ScaleUnitSizeF
        /// overload for the dimensions.
        /// </summary>
        public PrinterPaperSizeF(string strPaperName, PaperSizeF objPaperSize) : this(strPaperName, objPaperSize, objPaperSize.Kind)
        {

        }

        public PrinterPaperSizeF(string strPaperName, ScaleUnitSizeF objSize, PaperKind intPaperKind) : base(objSize, intPaperKind)
        {
            Name = strPaperName;
        }

        #endregion

        #region Properties

        public string Name { get; private set; }

        /// <summary>
        /// A null or empty Name falls back to the base name for objCulture, so an unnamed paper
        /// still gets display text.
        /// </summary>
        public override string GetName(CultureInfo objCulture)
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return Name;
            }
            return base.GetName(objCulture);
        }

        #endregion

        #region IPortrailAndLandscapeProvider

        public override PaperSizeF Landscape
        {
            // Swaps width and height in the same unit and keeps both Name and RawKind.
            get { return new PrinterPaperSizeF(Name, Size.Height, Size.Width, Unit, RawKind); }
        }

        #endregion

        #region PaperSizeF

        protected override PaperSizeF ChangeUnitCore(EScaleUnit intNewUnit, IDpiProvider objDpiProvider)
        {
            string strName = Name;
            SizeF newSize = ConvertTo(intNewUnit, objDpiProvider);
            // Keeps the name and converts the size to intNewUnit, passing objDpiProvider on to
            // ConvertTo.
            return new PrinterPaperSizeF(strName, in newSize, intNewUnit, RawKind);
        }

        public new PrinterPaperSizeF ChangeUnit(EScaleUnit intNewUnit, IDpiProvider objDpiProvider = null)
        {
            // The cast succeeds only if the base ChangeUnit returns a PrinterPaperSizeF, such as
            // the instance ChangeUnitCore creates.
            return (PrinterPaperSizeF) base.ChangeUnit(intNewUnit, objDpiProvider);
        }

        #endregion

        #region Object

        #region Equality

        public override sealed bool Equals(PaperSizeF obj)
        {
            // Sealed so that every comparison enters through the typed overload below; an object
            // that is not a PrinterPaperSizeF is never equal.
            return obj is PrinterPaperSizeF && Equals((PrinterPaperSizeF)obj);
        }

        public virtual bool Equals(PrinterPaperSizeF objOther)
        {
            // Names compare case-sensitively here, while the name lookups below ignore case, so
            // two papers found under the same name can still be unequal.
            return base.Equals(objOther) && string.Equals(Name, objOther.Name, StringComparison.Ordinal);
        }

        #endregion

        #endregion

        #region TryGetPaperSize

        public static bool TryGetPaperSize<TPrinterPaperSizeF>(IList objPaperSizes, string strPaperName, out TPrinterPaperSizeF objOutPaperSize) where TPrinterPaperSizeF : PrinterPaperSizeF
        {
            return TryGetPaperSize(objPaperSizes, strPaperName, out objOutPaperSize, out _);
        }

        public static bool TryGetPaperSize<TPrinterPaperSizeF>(IList objPaperSizes, string strPaperName, out TPrinterPaperSizeF objOutPaperSize, out int intOutIndex) where TPrinterPaperSizeF : PrinterPaperSizeF
        {
            // Scans linearly and returns the first item that is of the requested type and whose
            // Name matches, ignoring case. Items of other types are skipped, and a miss yields
            // default with index -1.
            for (int i = 0; i < objPaperSizes.Count; i++)
            {
                if(objPaperSizes[i] is TPrinterPaperSizeF objPaperSize && string.Equals(objPaperSize.Name, strPaperName, StringComparison.OrdinalIgnoreCase))
                {
                    objOutPaperSize = objPaperSize;
                    intOutIndex = i;
                    return true;
                }
            }
            objOutPaperSize = default;
            intOutIndex = -1;
            return false;
        }

        public static bool TryGetPaperSize<TPrinterPaperSizeF>(IList objPaperSizes, string strPaperName, PaperKind intRawKind, PaperKind intKind, IDpiProvider objPrinterDpiProvider, in SizeF szSize, EScaleUnit intUnit, out TPrinterPaperSizeF objOutPaperSize) where TPrinterPaperSizeF : PrinterPaperSizeF
        {
            // A null or empty name skips the name search entirely. The fallback matches on raw
            // kind, kind and size, with the printer DPI provider passed along.
            if (!string.IsNullOrEmpty(strPaperName) && TryGetPaperSize(objPaperSizes, strPaperName, out objOutPaperSize))
            {
                return true;
            }
            if (PaperSizeF.TryGetPaperSize(objPaperSizes, intRawKind, intKind, objPrinterDpiProvider, in szSize, intUnit, out objOutPaperSize))
            {
                return true;
            }

            objOutPaperSize = default;
            return false;
        }

        #endregion
    }
}
