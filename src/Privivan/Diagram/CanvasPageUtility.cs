/*
 * Renders a canvas page into an image or a file. The format-based and maximum-size overloads both
 * end in the scale-based ExportTo, which measures the page's content in screen pixels. It then
 * asks a caller-supplied callback for an image of the scaled size, sets up the Graphics transforms
 * and draws through a temporary page view hosted by an export wrapper. ExportToFile wraps that
 * path and writes the image in the requested format. A callback lets callers choose the image
 * type, for example a bitmap or a metafile, while the drawing path stays shared.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    public static class CanvasPageUtility
    {
        /// <summary>
        /// Builds the target image for a requested size in pixels; the size may be fractional, so
        /// the callback decides how to round it.
        /// </summary>
        public delegate TImage CreateImageCallback<TImage> (SizeF szImageSize) where TImage : Image;

        public static Image ExportTo(CanvasPage objPage, SizeF szMaxSize, Font objFont, Color intBackColor, EImageFormat intFormat, EShapeExportPaintOptions intPaintOptions, EShapeParentBoundsScope intExportBounds)
        {
            // The lambda captures the requested format, so the image type is chosen by
            // ImageUtility while the generic path does the drawing.
            return ExportTo<Image> ( objPage, szMaxSize, objFont, intBackColor, intPaintOptions, intExportBounds, 
                                     szImageSize => ImageUtility.CreateImageInstance ( intFormat, szImageSize ) );
        }

        public static TImage ExportTo<TImage> (CanvasPage objPage, SizeF szMaxSize, Font objFont, Color intBackColor, EShapeExportPaintOptions intPaintOptions, EShapeParentBoundsScope intExportBounds, CreateImageCallback<TImage> objCreateImageCallback)
            where TImage : Image
        {
            RectangleF rctContentBounds = objPage.GetContentBounds ( EScaleUnit.Pixel, ScreenDpiProvider.Default );
            // The scale factor comes from comparing the content's pixel size with the largest
            // allowed size; szMaxSize is passed by reference, so the helper may adjust it.
            float fltScale = ScaleUtility.ScaleToMaximumF ( rctContentBounds.Size, ref szMaxSize );

            return ExportTo ( objPage, fltScale, objFont, intBackColor, intPaintOptions, intExportBounds, objCreateImageCallback );
        }


        public static TImage ExportTo<TImage> (CanvasPage objPage, float fltScale, Font objFont, Color intBackColor, EShapeExportPaintOptions intPaintOptions, EShapeParentBoundsScope intExportBounds, CreateImageCallback<TImage> objCreateImageCallback)
            where TImage : Image
        {
            RectangleF rctClipBoundsInScaleUnits = objPage.GetContentBoundsInScaleUnits();
            // The clip rectangle runs from the origin to the content's far edges, so content that
            // starts away from the origin is still inside it; content at (10, 20) with size 100 x
            // 50 gives a clip of (0, 0, 110, 70).
            rctClipBoundsInScaleUnits = new RectangleF ( 0.0f, 0.0f, rctClipBoundsInScaleUnits.Right, rctClipBoundsInScaleUnits.Bottom );

            RectangleF rctContentBounds = objPage.GetContentBounds ( EScaleUnit.Pixel, ScreenDpiProvider.Default );
            float fltWidth = fltScale * rctContentBounds.Width;
            float fltHeight = fltScale * rctContentBounds.Height;

            TImage objImage = objCreateImageCallback ( new SizeF ( fltWidth, fltHeight ) );
            // Rounding up makes the clip cover partial pixels; a width of 120.4 gives a clip 121
            // pixels wide.
            Rectangle rctClipBounds = new Rectangle(0, 0, (Int32) Math.Ceiling(fltWidth), (Int32) Math.Ceiling(fltHeight));

            using (Graphics objGraphics = Graphics.FromImage(objImage))
            {
                objGraphics.PageUnit = GraphicsUnit.Pixel;
                objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                objGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                // A transparent back colour leaves the image exactly as the callback created it,
                // with no clear.
                if (false == ColorUtility.IsTransparent(intBackColor))
                {
                    objGraphics.Clear(intBackColor);
                }

                using (ControlDrawingContext objContext = new ControlDrawingContext(objGraphics, ref rctClipBounds, EControlDrawingContextOptions.None))
                {
                    // Each transform is prepended, so drawing coordinates first pass through the
                    // page transform, then the shift by the content origin, then the scale; with
                    // content X of 50 and scale 2, pixel 60 lands at 20 in the image.
                    objGraphics.ScaleTransform(fltScale, MatrixOrder.Prepend);
                    objGraphics.TranslateTransform(-rctContentBounds.X, -rctContentBounds.Y);
                    Matrix2D objTransform = objPage.GetTransform(new GraphicsDpiProvider(objGraphics));
                    objGraphics.MultiplyTransform(ref objTransform, MatrixOrder.Prepend);
                    using (ExportCanvasControlWrapper objHost = new ExportCanvasControlWrapper(objPage, rctClipBounds, objFont, fltScale))
                    {
                        // Every export carries the export-to-image flag; of the export flags, only
                        // Connectors is translated into a paint option here.
                        ECanvasElementPaintOptions intOptions = ECanvasElementPaintOptions.IsExportToImage;

                        if ((intPaintOptions & EShapeExportPaintOptions.Connectors) == EShapeExportPaintOptions.Connectors)
                        {
                            intOptions |= ECanvasElementPaintOptions.ShowConnectors;
                        }

                        // The page view is created against the export host rather than a live
                        // control and is disposed once the single draw is done.
                        using (CanvasPageView objPageView = objPage.CreatePageView(objHost))
                        {
                            objPageView.Draw(objContext, rctClipBoundsInScaleUnits, ECanvasPageViewPaintOptions.Paint, intOptions);
                        }
                    }
                }
            }

            return objImage;
        }

        /// <returns>Returns the size of the exported image in logical pixels.</returns>
        public static SizeF ExportToFile(string strFilename, CanvasPage objPage, Font objFont, EImageFormat intFormat = EImageFormat.Png, EShapeExportPaintOptions intPaintOptions = EShapeExportPaintOptions.Connectors, EShapeParentBoundsScope intExportBounds = EShapeParentBoundsScope.All)
        {
            // The content bounds are normalized so a negative width or height does not yield a
            // negative maximum size; that size is then passed as the maximum, together with the
            // control's default export background colour.
            RectangleF rctContentBounds = objPage.GetContentBounds(EScaleUnit.Pixel, ScreenDpiProvider.Default);
            RectangleUtility.NormalizeRectangleF(ref rctContentBounds);

            return ExportToFile ( strFilename, objPage, rctContentBounds.Size, objFont, CanvasControl.DefaultExportBackColor, intFormat, intPaintOptions, intExportBounds );
        }

        public static SizeF ExportToFile(string strFilename, CanvasPage objPage, SizeF szMaxSize, Font objFont, Color intBackColor, EImageFormat intFormat = EImageFormat.Png, EShapeExportPaintOptions intPaintOptions = EShapeExportPaintOptions.Connectors, EShapeParentBoundsScope intExportBounds = EShapeParentBoundsScope.All)
        {
            using (Image objImage = ExportTo ( objPage, szMaxSize, objFont, intBackColor, intFormat, intPaintOptions, intExportBounds ))
            {
                // The returned size is the finished image's integer pixel size converted to SizeF,
                // taken before the image is disposed.
                Size szImageSize = objImage.Size;
                SizeF szSize = szImageSize.ToSizeF();

                switch (intFormat)
                {
                    case EImageFormat.EnhMetafile:
                        // EMF needs a metafile instance; any other image type is rejected.
                        if (objImage is Metafile objWmfImage)
                        {
                            MetafileUtility.Save ( objWmfImage, strFilename, EMetafileType.EnhMetafile );
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException ( nameof ( intFormat ) );
                        }
                        break;
                    case EImageFormat.EncapsulatedPostscript:
                        // The metafile utility writes EMF and WMF only; no PostScript writer
                        // exists, so an EPS file is refused rather than written as EMF.
                        throw new NotSupportedException ( "Saving a page as Encapsulated PostScript is not supported." );
                    case EImageFormat.Png:
                        // PNG goes through the standard GDI+ encoder, whatever concrete image type
                        // the callback produced.
                        objImage.Save(strFilename, ImageFormat.Png);
                        break;
                    default:
                        // Any format not listed above throws before a file is written.
                        throw new ArgumentOutOfRangeException(nameof(intFormat), "Unsupported export format!");
                }

                return szSize;
            }
        }
    }
}
