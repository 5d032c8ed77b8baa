/*
 * Saves and restores a canvas page's orientation, paper size and margins. Each value is written
 * only when it differs from an empty default. FromPage captures the current page settings, and
 * ApplyPageLayout puts them back, falling back to Portrait, A4 and empty margins for anything not
 * stored.
 */
using System;
using System.Xml.Serialization;
using Privivan.Diagram;
using Privivan.Drawing;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "pageLayout", Namespace = Namespace)]
    [XmlType(TypeName = "pageLayout", Namespace = Namespace)]
    public class BritetecFilePageLayoutSettings : BritetecFileObject
    {
        public const EFilePaperOrientation DefaultOrientation = EFilePaperOrientation.Portrait;
        
        [XmlElement(ElementName = "orientation")]
        public EFilePaperOrientation Orientation {get; set;}
        /// <summary>
        /// True when the stored orientation's underlying value is non-zero; any other value makes
        /// ApplyPageLayout use Portrait.
        /// </summary>
        [XmlIgnore] public bool OrientationSpecified {get { return (byte)Orientation != (byte)0; }}

        [XmlElement(ElementName = "paper")]
        public BritetecFilePaperSizeF PaperSize {get; set;}
        [XmlIgnore] public bool PaperSizeSpecified {get { return PaperSize != null && PaperSize.ShouldWrite; }}
        
        [XmlElement(ElementName = "margins")]
        public BritetecFilePaddingF Margins {get; set;}
        /// <summary>
        /// Margins are written only when the object exists, its All value is non-zero, and it
        /// reports ShouldWrite.
        /// </summary>
        [XmlIgnore] public bool MarginsSpecified {get { return Margins != null && Margins.All != 0 && Margins.ShouldWrite; }}
        [XmlIgnore] public override bool ShouldWrite {get { return base.ShouldWrite || OrientationSpecified || PaperSizeSpecified || MarginsSpecified; }}

        /// <summary>
        /// Orientation is always copied; margins and paper size are copied only when the page
        /// reports having them, so otherwise they stay null and are not written.
        /// </summary>
        public static BritetecFilePageLayoutSettings FromPage(CanvasPage objPage)
        {
            BritetecFilePageLayoutSettings objPageSettings = new BritetecFilePageLayoutSettings();
            objPageSettings.Orientation = (EFilePaperOrientation)objPage.Orientation;
            if (objPage.HasPaperMargins)
            {
                objPageSettings.Margins = BritetecFilePaddingF.FromPaddingF(objPage.PaperMargins);
            }
            if (objPage.HasPaperSize)
            {
                objPageSettings.PaperSize = BritetecFilePaperSizeF.FromPaperSize(objPage.PaperSize);
            }
            return objPageSettings;

        }
        
        /// <summary>
        /// The page layout is suspended for the whole update and resumed in finally, so the page is
        /// resumed even if converting a size or getting the required scale unit manager throws.
        /// </summary>
        public void ApplyPageLayout(IBritetecFileDataSourceContext objContext, CanvasPage objPage)
        {
            objPage.SuspendLayout();
            try
            {
                // An unspecified orientation is turned into Portrait before the cast to the page's
                // enum.
                objPage.Orientation = (EPaperOrientation)(OrientationSpecified ? Orientation : EFilePaperOrientation.Portrait);
                IScaleUnitManager objScaleUnitManager = ScaleUnitManagerUtility.GetRequiredScaleUnitManager(objContext);
                if (PaperSizeSpecified)
                {
                    objPage.PaperSize = PaperSize.ToStandardPaperSizeF(StandardPaperSizeF.StandardPrinterPaperSizes, objScaleUnitManager.SystemUnit);
                }
                else
                {
                    // Without a stored paper size, the page gets A4 converted to the context's
                    // system unit, so the page keeps a defined size.
                    objPage.PaperSize = StandardPaperSizeF.A4.ChangeUnit(objScaleUnitManager.SystemUnit);
                }
                objPage.PaperMargins = MarginsSpecified ? Margins.ToPaddingF() : PaddingF.Empty;
            }
            finally
            {
                objPage.ResumeLayout();
            }
        }
    }
}
