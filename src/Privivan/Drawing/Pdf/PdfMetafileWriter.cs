/*
 * Draws the records of a GDI+ metafile onto a PDFsharp XGraphics, with a static helper class
 * converting GDI+ paths, points, rectangles, matrices and images into PDFsharp types. Write saves
 * the XGraphics state, builds a scratch bitmap Graphics and runs the base enumeration with it.
 * Clip and world-transform callbacks only update the stored clip region and world matrix and mark
 * them dirty. Before drawing an image, the writer restores the saved state, saves it again, and
 * reapplies the current clip and transform. After enumeration the caller's state is restored, and
 * if unsupported records were met, the scratch bitmap is stretched over the whole page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using PdfSharp.Pdf;

namespace Privivan.Drawing.Pdf
{
    using PdfSharp.Drawing;

    /// <summary>
    /// Provides utilities converting metafile drawing objects into
    /// <see cref="PdfSharp.Drawing"/> objects.
    /// </summary>
    public class PdfMetafileWriterUtility
    {
        /// <summary>
        /// Create XGraphicsPath from EmfPlusPathRegionNode
        /// </summary>
        /// <param name="objPathNode"></param>
        /// <returns></returns>
        public static XGraphicsPath ToXGraphicsPath(EmfPlusPathRegionNode objPathNode)
        {
            // The overloads chain from region node to EmfPlusPath to Path2D, so all conversion
            // happens in the Path2D overload.
            return ToXGraphicsPath(objPathNode.Path);
        }

        public static XGraphicsPath ToXGraphicsPath(EmfPlusPath objPath)
        {
            return ToXGraphicsPath(objPath.Path);
        }

        public static XGraphicsPath ToXGraphicsPath(Path2D objPath)
        {
            // Types and points are parallel arrays read with the same index. Each type byte holds
            // the point kind in its low bits, with flags such as CloseSubpath above them.
            var arrTypes = objPath.Types.ToByteArray();
            var arrPoints = objPath.Points.ToArray();
            // The PDFsharp build in use has no constructor from GDI+ points and types, so the
            // figures are added segment by segment.
            var objXPath = new XGraphicsPath();
            // Only Alternate maps to Alternate; any other fill mode becomes Winding.
            objXPath.FillMode = objPath.FillMode == FillMode.Alternate ? XFillMode.Alternate : XFillMode.Winding;

            for (int i = 0; i < arrPoints.Length; i++)
            {
                // Masking strips the flag bits, leaving the bare Start, Line or Bezier kind.
                var intType = (PathPointType)(arrTypes[i] & (byte)PathPointType.PathTypeMask);

                // A start point only opens a figure and draws nothing; the next segment uses it as
                // its first point through arrPoints[i - 1].
                if (intType == PathPointType.Start)
                    objXPath.StartFigure();
                else if (intType == PathPointType.Bezier && i + 2 < arrPoints.Length)
                {
                    // A cubic Bezier takes the previous point as its start and points i, i+1 and
                    // i+2 as two controls and the end. Example: for P0 start and P1..P3 Bezier, at
                    // i=1 it adds P0,P1,P2,P3.
                    objXPath.AddBezier(ToXPoint(arrPoints[i - 1]), ToXPoint(arrPoints[i]), ToXPoint(arrPoints[i + 1]), ToXPoint(arrPoints[i + 2]));
                    // Skipping two leaves i on the Bezier end point, so the close test below reads
                    // that point's flags and the loop's increment moves on to the next segment.
                    i += 2;
                }
                else
                    objXPath.AddLine(ToXPoint(arrPoints[i - 1]), ToXPoint(arrPoints[i]));

                // The close flag is tested on the unmasked byte of the last point of the segment
                // just added.
                if ((arrTypes[i] & (byte)PathPointType.CloseSubpath) != 0)
                    objXPath.CloseFigure();
            }

            return objXPath;
        }

        public static XPoint ToXPoint(PointF pntPoint)
        {
            return new XPoint(pntPoint.X, pntPoint.Y);
        }

        public static XRect ToXRect(in RectangleF rcRect)
        {
            return new XRect(rcRect.X, rcRect.Y, rcRect.Width, rcRect.Height);
        }

        public static XMatrix ToXMatrix(in Matrix2D mxTransform)
        {
            // The six elements are passed in the same order, M11, M12, M21, M22, then the offsets.
            return new XMatrix(mxTransform.M11, mxTransform.M12, mxTransform.M21, mxTransform.M22, mxTransform.OffsetX, mxTransform.OffsetY);
        }

        /// <summary>
        /// The PDFsharp build in use reads images from streams only, so the image goes in as PNG.
        /// </summary>
        public static XImage FromGdiPlusImage(Image objImage)
        {
            var objStream = new System.IO.MemoryStream();
            objImage.Save(objStream, ImageFormat.Png);
            // Save leaves the position at the end of the PNG data, so it is rewound for FromStream
            // to read from the first byte.
            objStream.Position = 0;
            return XImage.FromStream(objStream);
        }
    }

    /// <summary>
    /// Provides utility methods to draw a metafile on an PDF page.
    /// </summary>
    public class PdfMetafileWriter
        : MetafileEnumerator
    {
        /// <summary>
        /// Target of all drawing, set by the constructor and cleared in Dispose.
        /// </summary>
        private XGraphics m_objXGraphics;
        /// <summary>
        /// Saved at the start of Write and null outside it. Ensure restores this state and saves it
        /// again to drop the previous clip and transform.
        /// </summary>
        private XGraphicsState m_objXGraphicsState;
        /// <summary>
        /// Clip built from clip records, already multiplied by the world matrix in force when each
        /// record came in. Null means no clip at all.
        /// </summary>
        private EmfPlusRegion m_objClipRegionInDevicePageUnits;
        /// <summary>
        /// Set by every clip and transform callback and cleared by Ensure, so a run of state
        /// records costs one reapply at the next draw.
        /// </summary>
        private bool m_bNeedsClipRegionAndWorldTransformUpdate;
        /// <summary>
        /// Accumulated world transform, starting as identity and changed by the transform
        /// callbacks.
        /// </summary>
        private Matrix2D m_mxWorldTransform = Matrix2D.Identity;

        public PdfMetafileWriter(
            Metafile objMetafile,
            XGraphics objXGraphics)
            : base(objMetafile)
        {
            m_objXGraphics = objXGraphics;
        }


        #region Computed Properties ************************************************************

        /// <summary>
        /// Attempts to return a matrix which can be used to convert a device space vector into a world space vector.
        /// </summary>
        /// <param name="mxOutTransform"></param>
        /// <returns>Returns true if a matrix could be acquired</returns>
        private bool TryGetDeviceToWorldTransform(out Matrix2D mxOutTransform)
        {
            if (TryGetWorldToDeviceTransform(out mxOutTransform))
            {
                // Inverting the world-to-device matrix gives the device-to-world one.
                mxOutTransform.Invert();
                return true;
            }

            mxOutTransform = default(Matrix2D);
            return false;
        }

        /// <summary>
        /// Attempts to return a matrix which can be used to convert a world space vector into a device space vector.
        /// </summary>
        /// <param name="mxOutTransform">Out transform</param>
        /// <returns>Returns true if a matrix could be acquired</returns>
        private bool TryGetWorldToDeviceTransform(out Matrix2D mxOutTransform)
        {
            // An identity world transform reports false with a default matrix, so callers skip
            // transforming.
            if (!m_mxWorldTransform.IsIdentity)
            {
                mxOutTransform = m_mxWorldTransform;
                return true;
            }
            mxOutTransform = default(Matrix2D);
            return false;
        }

        #endregion Computed Properties *********************************************************

        #region Enumeration Callbacks **********************************************************

        protected override void OnDrawImage(EmfPlusImage objEmfImage,
            in RectangleF rcDestRect,
            in RectangleF rcSrcRect,
            EmfPlusImageAttributes objEmfImageAttributes)
        {
            // Pending clip and transform changes must reach the XGraphics before the image is
            // drawn.
            EnsureClipRegionAndWorldTransformInternal();

            // Only a clip that exists and is empty stops drawing; a null clip means unclipped.
            if (IsEmptyClipRegion)
            {
                return;
            }

            var objImage = objEmfImage.Image;
            // Access to the GDI+ image is serialised with other code that locks the same object.
            lock (objImage)
            {
                if (objImage is Bitmap objBitmap)
                {
                    DrawBitmapInternal(objBitmap, in rcDestRect, in rcSrcRect, objEmfImageAttributes);
                    return;
                }

                // A metafile image is rasterised at its own Size onto a transparent premultiplied
                // ARGB bitmap, which is drawn like a bitmap and disposed afterwards.
                if (objImage is Metafile objMetafile)
                {
                    var szDestSize = objMetafile.Size;
                    using (var objSrcImage = Privivan.Drawing.MetafileUtility.ToBitmap(
                        objMetafile,
                        szDestSize,
                        Color.Transparent,
                        PixelFormat.Format32bppPArgb,
                        SmoothingMode.AntiAlias,
                        InterpolationMode.HighQualityBicubic,
                        System.Drawing.Text.TextRenderingHint.AntiAlias))
                    {
                        DrawBitmapInternal(objSrcImage, in rcDestRect, in rcSrcRect, objEmfImageAttributes);
                        return;
                    }
                }
            }

            // Reached only for image kinds other than Bitmap and Metafile.
            throw new NotSupportedException();
        }

        /// <summary>
        /// With a clip, crops the bitmap to the part of the destination that lies inside the clip
        /// bounds and draws that crop at the intersection. In every other case it draws the whole
        /// bitmap into rcDestRect.
        /// </summary>
        private void DrawBitmapInternal(Bitmap objBitmap,
            in RectangleF rcDestRect,
            in RectangleF rcSrcRect,
            EmfPlusImageAttributes objEmfImageAttributes)
        {
            if (m_objClipRegionInDevicePageUnits != null)
            {
                // Transforming a clone keeps the stored clip in device units.
                using (var objRegion = m_objClipRegionInDevicePageUnits.Clone())
                {
                    var mxTransform = m_mxWorldTransform;
                    // The clip was stored in device units; the inverse world transform brings it
                    // back into world units, where rcDestRect lies.
                    mxTransform.Invert();

                    objRegion.Transform(mxTransform);

                    // Only the bounding rectangle is used for cropping. The exact clip shape is
                    // left to the PDF clip set by Ensure.
                    if (objRegion.TryGetBounds(out var arrBounds))
                    {
                        // When the bounds miss the destination, control falls through to the full
                        // draw at the end.
                        if (arrBounds.IntersectsWithF(rcDestRect, true))
                        {
                            var rcInt = RectangleUtility.IntersectF(arrBounds, rcDestRect);
                            var szSrcSize = objBitmap.Size;

                            // Source pixels per destination unit. Example: a 200 pixel wide bitmap
                            // in a destination 100 units wide gives 2.
                            float fltHorzZoomScale = szSrcSize.Width / rcDestRect.Width;
                            float fltVertZoomScale = szSrcSize.Height / rcDestRect.Height;

                            // The intersection is taken relative to rcDestRect's origin, where the
                            // bitmap's first pixel lies, and scaled into bitmap pixels.
                            float fltClipLeft = (rcInt.Left - rcDestRect.X) * fltHorzZoomScale;
                            // Example: destination X=10, width 100, intersection from 30 to 70,
                            // scale 2 gives left 40 and right 120 pixels.
                            float fltClipRight = (rcInt.Right - rcDestRect.X) * fltHorzZoomScale;
                            float fltClipTop = (rcInt.Top - rcDestRect.Y) * fltVertZoomScale;
                            float fltClipBottom = (rcInt.Bottom - rcDestRect.Y) * fltVertZoomScale;

                            // Ordering with min and max keeps left below right even when a
                            // negative destination width or height flips the mapped edges.
                            float fltLowestClipLeft = Math.Min(fltClipLeft, fltClipRight);
                            float fltHighestClipRight = Math.Max(fltClipLeft, fltClipRight);

                            float fltLowestClipTop = Math.Min(fltClipTop, fltClipBottom);
                            float fltHighestClipBottom = Math.Max(fltClipTop, fltClipBottom);

                            // Edges are clamped to 0 through the bitmap size and then rounded half
                            // away from zero. Example: -3.2 becomes 0, and 120.5 becomes 121 in a
                            // bitmap at least 121 wide.
                            int intLowestClipLeft = (int)Math.Round(Math.Min((float)szSrcSize.Width, Math.Max(0, fltLowestClipLeft)), 0, MidpointRounding.AwayFromZero);
                            int intHighestClipRight = (int)Math.Round(Math.Max(0, Math.Min(fltHighestClipRight, (float)szSrcSize.Width)), 0, MidpointRounding.AwayFromZero);

                            int intLowestClipTop = (int)Math.Round(Math.Min((float)szSrcSize.Height, Math.Max(0, fltLowestClipTop)), 0, MidpointRounding.AwayFromZero);
                            int intHighestClipBottom = (int)Math.Round(Math.Max(0, Math.Min(fltHighestClipBottom, (float)szSrcSize.Height)), 0, MidpointRounding.AwayFromZero);

                            // The ordering above keeps width and height at zero or more.
                            var rcSrcClipRect = new Rectangle(
                                intLowestClipLeft,
                                intLowestClipTop,
                                intHighestClipRight - intLowestClipLeft,
                                intHighestClipBottom - intLowestClipTop);

                            // A crop with no area falls through to the full draw.
                            if (rcSrcClipRect.Width > 0 && rcSrcClipRect.Height > 0)
                            {
                                // Cropping happens only when the crop is smaller than the bitmap;
                                // a crop covering the whole bitmap skips the copy and uses the
                                // full draw.
                                if (rcSrcClipRect.Width < szSrcSize.Width || rcSrcClipRect.Height < szSrcSize.Height)
                                {
                                    using (var objClippedImage = new Bitmap(rcSrcClipRect.Width, rcSrcClipRect.Height, PixelFormat.Format32bppPArgb))
                                    {
                                        using (var objGraphics = Graphics.FromImage(objClippedImage))
                                        {
                                            objGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                            var rcBitmapToClippedImageDistRect = new Rectangle(0, 0, rcSrcClipRect.Width, rcSrcClipRect.Height);
                                            // Destination and source rectangles have the same
                                            // size, so the crop pixels are copied at 1:1 into the
                                            // new bitmap's origin.
                                            objGraphics.DrawImage(objBitmap, rcBitmapToClippedImageDistRect, rcSrcClipRect, GraphicsUnit.Pixel);
                                        }
                                        var objClippedImageToPdf = PdfMetafileWriterUtility.FromGdiPlusImage(objClippedImage);
                                        // Placing the crop at the intersection in world units puts
                                        // it where that part of the full image would lie, give or
                                        // take the rounding of its pixel edges.
                                        m_objXGraphics.DrawImage(objClippedImageToPdf, PdfMetafileWriterUtility.ToXRect(rcInt));
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Fallback for no clip, no bounds, no overlap, an empty crop or a crop equal to the
            // full bitmap.
            var objImage = PdfMetafileWriterUtility.FromGdiPlusImage(objBitmap);
            m_objXGraphics.DrawImage(objImage, PdfMetafileWriterUtility.ToXRect(rcDestRect));
        }

        protected override void OnDrawImagePoints(EmfPlusImage objImage,
            PointF[] arrDestPoints,
            in RectangleF rcSrcRect,
            EmfPlusImageAttributes objImageAttributes)
        {
            // An axis-aligned rectangle is built from the destination points. Point 0 gives the
            // corner, point 1's X gives the width and point 2's Y gives the height; no other
            // coordinates are read.
            OnDrawImage(
                objImage,
                new RectangleF(
                    arrDestPoints[0].X,
                    arrDestPoints[0].Y,
                    arrDestPoints[1].X - arrDestPoints[0].X,
                    arrDestPoints[2].Y - arrDestPoints[0].Y),
                rcSrcRect,
                objImageAttributes);
        }

        /// <summary>
        /// A null clip counts as not empty, so drawing goes on unclipped.
        /// </summary>
        protected bool IsEmptyClipRegion { get { return m_objClipRegionInDevicePageUnits != null && m_objClipRegionInDevicePageUnits.IsEmpty; } }

        protected override void OnSetClipRect(CombineMode intCombineMode, in RectangleF rcClipRect)
        {
            // The rectangle is turned into a path so that the world matrix can be applied before
            // it becomes a region.
            var objClipPath = new Path2D(rcClipRect);

            Matrix2D mxTransform;
            if (TryGetWorldToDeviceTransform(out mxTransform))
            {
                // Converting into device units matches the units of the stored clip it is combined
                // with.
                objClipPath.Transform(mxTransform);
            }
                    
            using (var objClipRegion = new EmfPlusRegion(objClipPath))
            {
                // Only Replace and Intersect are handled; every other combine mode throws.
                switch (intCombineMode)
                {
                    case CombineMode.Replace:
                        // Replace and Intersect return the region that becomes the stored clip;
                        // the current clip may be null here.
                        m_objClipRegionInDevicePageUnits = EmfPlusRegion.Replace(m_objClipRegionInDevicePageUnits, objClipRegion);
                        break;

                    case CombineMode.Intersect:
                        m_objClipRegionInDevicePageUnits = EmfPlusRegion.Intersect(m_objClipRegionInDevicePageUnits, objClipRegion);
                        break;

                    default:
                        throw new NotSupportedException($"{nameof(CombineMode)} of type {intCombineMode} is not supported!");
                }
            }

            // Only marks the change; the PDF clip is rebuilt at the next image draw.
            UpdateClipRegionAndWorldTransformInternal();
        }

        protected override void OnSetClipRegion(CombineMode intCombineMode, EmfPlusRegion objClipRegion)
        {
            // Cloning keeps the caller's region untransformed.
            using (var objClipRegionInPageUnits = objClipRegion.Clone())
            {
                Matrix2D mxTransform;
                if (TryGetWorldToDeviceTransform(out mxTransform))
                {
                    objClipRegionInPageUnits.Transform(mxTransform);
                }

                switch (intCombineMode)
                {
                    case CombineMode.Replace:
                        m_objClipRegionInDevicePageUnits = EmfPlusRegion.Replace(m_objClipRegionInDevicePageUnits, objClipRegionInPageUnits);
                        break;

                    case CombineMode.Intersect:
                        m_objClipRegionInDevicePageUnits = EmfPlusRegion.Intersect(m_objClipRegionInDevicePageUnits, objClipRegionInPageUnits);
                        break;

                    default:
                        throw new NotSupportedException($"{nameof(CombineMode)} of type {intCombineMode} is not supported!");
                }

                UpdateClipRegionAndWorldTransformInternal();
            }
        }

        protected override void OnSetClipPath(CombineMode intCombineMode, EmfPlusPath objClipPath)
        {            
            // Cloning keeps the caller's path untransformed.
            using (var objClipPathInPageUnits = objClipPath.Clone())
            {
                Matrix2D mxTransform;
                if (TryGetWorldToDeviceTransform(out mxTransform))
                {
                    objClipPathInPageUnits.Transform(mxTransform);
                }

                using (var objClipRegion = new EmfPlusRegion(objClipPathInPageUnits))
                {
                    switch (intCombineMode)
                    {
                        case CombineMode.Replace:
                            m_objClipRegionInDevicePageUnits = EmfPlusRegion.Replace(m_objClipRegionInDevicePageUnits, objClipRegion);
                            break;

                        case CombineMode.Intersect:
                            m_objClipRegionInDevicePageUnits = EmfPlusRegion.Intersect(m_objClipRegionInDevicePageUnits, objClipRegion);
                            break;

                        default:
                            throw new NotSupportedException($"{nameof(CombineMode)} of type {intCombineMode} is not supported!");
                    }
                }
            }

            UpdateClipRegionAndWorldTransformInternal();
        }

        protected override void OnOffsetClip(PointF pntTranslate)
        {
            if (m_objClipRegionInDevicePageUnits != null)
            {
                // The offset is applied to the device-unit clip as given, with no world transform.
                // Without a clip nothing changes and no update is flagged.
                m_objClipRegionInDevicePageUnits.Offset(pntTranslate);
                UpdateClipRegionAndWorldTransformInternal();
            }
        }

        protected override void OnResetClip()
        {
            if (m_objClipRegionInDevicePageUnits != null)
            {
                // Disposing and nulling the clip leaves drawing unclipped.
                m_objClipRegionInDevicePageUnits.Dispose();
                m_objClipRegionInDevicePageUnits = null;
            }

            UpdateClipRegionAndWorldTransformInternal();
        }
                

        protected override void OnSetWorldTransform(in Matrix2D mxTransform)
        {
            // Replaces the whole matrix, unlike the callbacks below, which compose with the
            // current one in the given order.
            m_mxWorldTransform = mxTransform;
            UpdateClipRegionAndWorldTransformInternal();
        }

        protected override void OnScaleWorldTransform(in SizeF szScale, MatrixOrder intMatrixOrder)
        {
            m_mxWorldTransform.Scale(szScale, intMatrixOrder);
            UpdateClipRegionAndWorldTransformInternal();
        }

        protected override void OnMultiplyWorldTransform(in Matrix2D mxOther, MatrixOrder intMatrixOrder)
        {
            // Multiplying by identity changes nothing, so the update flag stays as it was.
            if (!mxOther.IsIdentity)
            {
                m_mxWorldTransform.Multiply(mxOther, intMatrixOrder);
                UpdateClipRegionAndWorldTransformInternal();
            }
        }

        protected override void OnRotateWorldTransform(float fltAngleInDegrees, MatrixOrder intMatrixOrder)
        {
            m_mxWorldTransform.Rotate(fltAngleInDegrees, intMatrixOrder);
            UpdateClipRegionAndWorldTransformInternal();
        }

        protected override void OnTranslateWorldTransform(in PointF pntTranslate, MatrixOrder intMatrixOrder)
        {
            m_mxWorldTransform.Translate(pntTranslate, intMatrixOrder);
            UpdateClipRegionAndWorldTransformInternal();
        }

        protected override void OnResetWorldTransform()
        {
            m_mxWorldTransform.Reset();
            UpdateClipRegionAndWorldTransformInternal();
        }

        #endregion Enumeration Callbacks *******************************************************

        public void Write(PdfPage objPdfPage)
        {
            var objMetafile = Metafile;
            // Without a metafile there is nothing to enumerate or draw.
            if (objMetafile == null)
            {
                return;
            }

            lock (objMetafile)
            {
                Size szSrcSizeInPixel = objMetafile.Size;
                SizeF szSrcResolution = new SizeF(objMetafile.HorizontalResolution, objMetafile.VerticalResolution);

                using (var objImage = BitmapFactory.CreateBitmap(szSrcSizeInPixel))
                {
                    var szImageResolution = new SizeF(objImage.HorizontalResolution, objImage.VerticalResolution);
                    using (var objGraphics = Graphics.FromImage(objImage))
                    {
                        objGraphics.PageUnit = GraphicsUnit.Pixel;
                        // Scales by metafile resolution over bitmap resolution. Example: 300 dpi
                        // over 96 dpi gives 3.125.
                        objGraphics.ScaleTransform(szSrcResolution.Width / szImageResolution.Width, szSrcResolution.Height / szImageResolution.Height);
                        // Must happen before enumeration, because the first Ensure restores this
                        // state.
                        m_objXGraphicsState = m_objXGraphics.Save();
                        try
                        {
                            Enumerate(objGraphics);
                        }
                        finally
                        {
                            // Restoring in finally returns the caller's XGraphics to its state
                            // before Write, even when enumeration throws.
                            if (m_objXGraphicsState != null)
                            {
                                m_objXGraphics.Restore(m_objXGraphicsState);
                                m_objXGraphicsState = null;
                            }
                        }
                    }

                    if (HasUnsupportedRecords)
                    {
                        // The bitmap is stretched from the origin to the page width and height in
                        // points, over whatever the callbacks already drew.
                        m_objXGraphics.DrawImage(PdfMetafileWriterUtility.FromGdiPlusImage(objImage), new XRect(0, 0, objPdfPage.Width.Point, objPdfPage.Height.Point));
                    }
                }
            }
        }

        #region Applying State *****************************************************************

        private void UpdateClipRegionAndWorldTransformInternal()
        {
            // Sets only the flag; the work is deferred to Ensure.
            m_bNeedsClipRegionAndWorldTransformUpdate = true;
        }

        private void EnsureClipRegionAndWorldTransformInternal()
        {
            if (m_bNeedsClipRegionAndWorldTransformUpdate)
            {
                // Restore removes the clip and transform applied last time; Save pushes a fresh
                // copy so the next restore has a target.
                m_objXGraphics.Restore(m_objXGraphicsState);
                m_objXGraphicsState = m_objXGraphics.Save();

                if (m_objClipRegionInDevicePageUnits != null)
                {
                    // The clip is already in device units, so it is set before the world transform
                    // is multiplied in.
                    ApplyClipInternal(m_objXGraphics, m_objClipRegionInDevicePageUnits.RootNode, CombineMode.Intersect);
                }

                if (!m_mxWorldTransform.IsIdentity)
                {
                    var mxTransform = PdfMetafileWriterUtility.ToXMatrix(m_mxWorldTransform);
                    m_objXGraphics.MultiplyTransform(mxTransform);
                }
                m_bNeedsClipRegionAndWorldTransformUpdate = false;
            }
        }

        /// <summary>
        /// Narrows the XGraphics clip to the region tree rooted at objRegionNode, using only
        /// IntersectClip calls.
        /// </summary>
        private static void ApplyClipInternal(
            XGraphics objXGraphics,
            EmfPlusRegionNode objRegionNode,
            CombineMode intCombineMode)
        {
            // Leaves and the children of an intersect node are intersected one by one. A union,
            // exclude, xor or complement node is turned into its GDI+ region, whose scans make one
            // clip path.
            if (objRegionNode is EmfPlusRectRegionNode objRectNode)
            {
                // A rectangle leaf narrows the clip by that rectangle.
                objXGraphics.IntersectClip(PdfMetafileWriterUtility.ToXRect(objRectNode.Rectangle));
                return;
            }
            if (objRegionNode is EmfPlusPathRegionNode objPathNode)
            {
                var objPath = PdfMetafileWriterUtility.ToXGraphicsPath(objPathNode);
                objXGraphics.IntersectClip(objPath);
                return;
            }
            if (objRegionNode is EmfPlusCombineRegionNode objCombineNode)
            {
                // A non-intersect combination cannot be built from intersections, so it is
                // flattened to a GDI+ region.
                if (objCombineNode.CombineMode != CombineMode.Intersect)
                {
                    using (var objRegion = objCombineNode.CreateRegion())
                    using (var mxIdentity = new Matrix())
                    {
                        var objPath = new XGraphicsPath();
                        // A zero-sized rectangle adds no area but keeps the path from being
                        // empty, which viewers would skip as no clip at all.
                        objPath.AddRectangle(new XRect());
                        // Each scan is a rectangle of the region, and the path holds them all as
                        // one clip.
                        foreach (var rcScan in objRegion.GetRegionScans(mxIdentity))
                            objPath.AddRectangle(PdfMetafileWriterUtility.ToXRect(rcScan));
                        objXGraphics.IntersectClip(objPath);
                    }
                    return;
                }
                // Intersecting both children in turn gives their intersection, recursing through
                // nested intersect nodes. Node types not tested here add no clip.
                ApplyClipInternal(objXGraphics, objCombineNode.LeftNode, objCombineNode.CombineMode);
                ApplyClipInternal(objXGraphics, objCombineNode.RightNode, objCombineNode.CombineMode);
                return;
            }
        }

        #endregion Applying State **************************************************************

        #region IDisposable Members

        protected override void Dispose(bool bIsDisposing)
        {
            // The clip region is released only on the first dispose. The XGraphics and its state
            // are dropped but not disposed, and the base Dispose runs every time.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objClipRegionInDevicePageUnits != null)
                    {
                        m_objClipRegionInDevicePageUnits.Dispose();
                        m_objClipRegionInDevicePageUnits = null;
                    }
                    m_objXGraphics = null;
                    m_objXGraphicsState = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion IDisposable Members
    }
}
