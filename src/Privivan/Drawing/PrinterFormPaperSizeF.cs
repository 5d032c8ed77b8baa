/*
 * Represents a Windows printer form: a named paper size with form flags and an imageable area,
 * convertible to the FORM_INFO_1 structure used by the Win32 print spooler API. The public
 * constructor always creates a form flagged User with PaperKind.Custom, while the internal one
 * accepts other flags. Equality adds the flags and imageable area to the name and size comparison
 * of PrinterPaperSizeF.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Privivan.Windows.Win32;

namespace Privivan.Drawing
{
    public class PrinterFormPaperSizeF : PrinterPaperSizeF, IEquatable<PrinterFormPaperSizeF>
    {
        public const PaperKind DefaultPrinterFormPaperKind = PaperKind.Custom;

        public const EPrinterFormOptions DefaultPrinterFormOptions = EPrinterFormOptions.User;

        public const EScaleUnit DefaultScaleUnit = EScaleUnit.ThousandthsOfAMillimeter;

        /// <summary>
        /// Public callers can create only forms flagged User; other flags come through the internal
        /// constructor.
        /// </summary>
        public PrinterFormPaperSizeF(string strFormName, ScaleUnitSizeF objSize, ScaleUnitRectangleF objImageableArea) : this(strFormName, EPrinterFormOptions.User, objSize, objImageableArea)
        {

        }

        internal PrinterFormPaperSizeF(string strFormName, EPrinterFormOptions intOptions, ScaleUnitSizeF objSize, ScaleUnitRectangleF objImageableArea) : base(strFormName, objSize, PaperKind.Custom)
        {
            Options = intOptions;
            ImageableArea = objImageableArea;
        }

        #region Form Options

        public EPrinterFormOptions Options { get; private set; }

        /// <summary>
        /// True only when Options equals User exactly. IsBuiltIn and IsPrinter, by contrast, test
        /// for their own bit and stay true when other flags are combined with it.
        /// </summary>
        public bool IsUser => Options == EPrinterFormOptions.User;

        public bool IsBuiltIn => (Options & EPrinterFormOptions.BuiltIn) == EPrinterFormOptions.BuiltIn;

        public bool IsPrinter => (Options & EPrinterFormOptions.Printer) == EPrinterFormOptions.Printer;

        #endregion

        #region ImageableSize

        public ScaleUnitRectangleF ImageableArea { get; private set; }

        /// <summary>
        /// Copies size, unit and imageable area as stored, with no conversion, so this form takes
        /// on the source's unit. Name and Options are left unchanged.
        /// </summary>
        public void Apply(PrinterFormPaperSizeF objSource)
        {
            Size = objSource.Size;
            Unit = objSource.Unit;
            ImageableArea = objSource.ImageableArea;
        }

        #endregion

        #region Windows API NativeMethods

        public NativeMethods.FORM_INFO_1 ToFormInfo1W()
        {
            // 取整至 100 的倍數
            SizeF szSize = ConvertTo(EScaleUnit.ThousandthsOfAMillimeter);
            RectangleF imageableArea1RectF = ImageableArea.ConvertTo(EScaleUnit.ThousandthsOfAMillimeter);
            // Size rounds up, and the imageable origin rounds down while its extent rounds up, so
            // neither shrinks. For example, a width of 210001.5 becomes 210100 and an X of 6350
            // becomes 6300.
            Size szSize1 = new Size((int)(Math.Ceiling(szSize.Width / 100f) * 100), (int)(Math.Ceiling(szSize.Height / 100f) * 100));
            Rectangle imageableArea1Rect = new Rectangle
            {
                X = (int)(Math.Floor(imageableArea1RectF.X / 100f) * 100),
                Y = (int)(Math.Floor(imageableArea1RectF.Y / 100f) * 100),
                Width = (int)(Math.Ceiling(imageableArea1RectF.Width / 100f) * 100),
                Height = (int)(Math.Ceiling(imageableArea1RectF.Height / 100f) * 100)
            };
            return new NativeMethods.FORM_INFO_1
            {
                Flags = (uint)Options,
                pName = Name,
                Size = new NativeMethods.SIZE(szSize1),
                ImageableArea = new NativeMethods.RECT(ref imageableArea1Rect)
            };
        }

        #endregion

        #region Object

        #region Equality

        /// <summary>
        /// Sealed so that any PrinterPaperSizeF compared with a form goes through the form
        /// comparison; an object that is not a PrinterFormPaperSizeF is never equal.
        /// </summary>
        public override sealed bool Equals(PrinterPaperSizeF obj)
        {
            return obj is PrinterFormPaperSizeF && Equals((PrinterFormPaperSizeF)obj);
        }

        public virtual bool Equals(PrinterFormPaperSizeF objOther)
        {
            return base.Equals(objOther) && Options == objOther.Options && ImageableArea == objOther.ImageableArea;
        }

        #endregion

        #endregion
    }
}
