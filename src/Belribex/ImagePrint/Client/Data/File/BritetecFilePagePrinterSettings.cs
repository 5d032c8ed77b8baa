/*
 * Saves and restores print settings: the printer name, plus the orientation and paper size of the
 * default page. FromPrintDocument and FromPrinterSettings capture them from live settings.
 * ApplyPrinterSettings writes them back, looking the printer up by name through the context's
 * printing service. The paper size can only be restored against a printer that was actually found.
 */
using System;
using System.Xml.Serialization;
using Privivan;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "printerSettings", Namespace = Namespace)]
    [XmlType(TypeName = "printerSettings", Namespace = Namespace)]
    public class BritetecFilePagePrinterSettings : BritetecFileObject
    {
        [XmlElement(ElementName = "printerName")]
        public string PrinterName {get; set;}
        [XmlIgnore] public bool PrinterNameSpecified {get { return !string.IsNullOrEmpty(PrinterName); }}
        
        [XmlElement(ElementName = "orientation")]
        public EFilePaperOrientation Orientation {get; set;}
        [XmlIgnore] public bool OrientationSpecified {get { return (byte)Orientation != (byte)0; }}
        
        [XmlElement(ElementName = "paper")]
        public BritetecFilePaperSizeF PaperSize {get; set;}
        [XmlIgnore] public bool PaperSizeSpecified {get { return PaperSize != null && PaperSize.ShouldWrite; }}
        [XmlIgnore] public override bool ShouldWrite {get { return base.ShouldWrite || PrinterNameSpecified || OrientationSpecified || PaperSizeSpecified; }}

        public static BritetecFilePagePrinterSettings FromPrintDocument(IPrintDocument objPrintDocument)
        {
            bool bHasPrinterSettings = objPrintDocument.HasPrinterSettings;
            // Returns null, not an empty object, when the document has no printer settings.
            return bHasPrinterSettings ? FromPrinterSettings(objPrintDocument.PrinterSettings) : null;
        }
        public static BritetecFilePagePrinterSettings FromPrinterSettings(DocumentPrinterSettings objPrinterSettings)
        {
            BritetecFilePagePrinterSettings objPrinterPageSettings = new BritetecFilePagePrinterSettings();
            // Orientation and paper size come only from the default page settings; without them
            // they keep their defaults and are not written.
            if (objPrinterSettings.HasDefaultPagePrinterSettings)
            {
                DocumentPagePrinterSettings objDefaultPagePrinterSettings = objPrinterSettings.DefaultPagePrinterSettings;
                objPrinterPageSettings.Orientation = (EFilePaperOrientation)objDefaultPagePrinterSettings.Orientation;
                objPrinterPageSettings.PaperSize = BritetecFilePaperSizeF.FromPaperSize(objDefaultPagePrinterSettings.PaperSize);
            }
            
            Printer objPrinter = objPrinterSettings.Printer;
            if (objPrinter != null)
            {
                objPrinterPageSettings.PrinterName = objPrinter.PrinterName;
            }
            return objPrinterPageSettings;
        }
 
        public void ApplyPrinterSettings(IBritetecFileDataSourceContext objContext, IPrintDocument objPrintDocument)
        {
            // Skips all work when nothing would be written, which here is the same test the inner
            // overload makes.
            if (ShouldWrite)
            {
                ApplyPrinterSettings(objContext, objPrintDocument.PrinterSettings);
            }
        }
        public void ApplyPrinterSettings(IBritetecFileDataSourceContext objContext, DocumentPrinterSettings objPrinterSettings)
        {
            // When no printer name, orientation or paper size is stored, the live settings are
            // left entirely unchanged.
            if (PrinterNameSpecified || OrientationSpecified || PaperSizeSpecified)
            {
                if (PrinterNameSpecified)
                { 
                    // An unknown printer name leaves the current printer in place, and the stored
                    // paper size is then skipped as well.
                    if (ServiceProviderUtility.GetRequiredService<IPrintingService>(objContext).PrinterManager.Printers.TryGetPrinterByName(PrinterName, out Printer objPrinter))
                    {
                        objPrinterSettings.Printer = objPrinter;
                        if (PaperSizeSpecified)
                        {
                            PrinterPaperSizeF paperSizeF = PaperSize.ToPrinterPaperSizeF(objPrinter);
                            // A null result means the found printer offers no matching paper, so
                            // the existing default paper size is kept.
                            if (paperSizeF != null)
                            {
                                objPrinterSettings.DefaultPagePrinterSettings.PaperSize = paperSizeF;
                            }
                        }
                    }
                }
                // Orientation is applied whether or not the printer lookup succeeded.
                if (OrientationSpecified)
                {
                    objPrinterSettings.DefaultPagePrinterSettings.Orientation = (EPaperOrientation)Orientation;
                }
            }
        }
    }
}
