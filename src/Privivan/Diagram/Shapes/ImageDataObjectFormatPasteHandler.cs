/*
 * Pastes an image from a data object as one new image shape on the canvas. TryGetData extracts an
 * Image for the format, and PasteData passes it with index 0 to the public static AddImageShape.
 * AddImageShape sizes the shape from the image pixels or an object descriptor and caps it at five
 * inches per side. It then places the shape centered in the visible area or under the mouse, and
 * adds it through ShapeUtility.AddShape. The three callbacks given at construction choose the
 * layer, create the shape instance and load the image into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    public sealed class ImageDataObjectFormatPasteHandler : CanvasDataObjectFormatPasteHandler
    {
        /// <summary>
        /// The five-inch cap is converted into the page's unit on each paste.
        /// </summary>
        private static readonly ScaleUnitSizeF DefaultMaximumImageSize = new ScaleUnitSizeF(5.0F, 5.0F, EScaleUnit.Inch);
        private readonly GetLayerCallback m_objLayerCallback;
        private readonly AddCreateImageShapeCallback m_objCreateCallback;
        private readonly AddLoadImageShapeCallback m_objLoadCallback;

        public ImageDataObjectFormatPasteHandler(IList<DataObjectFormat> objFormats, GetLayerCallback objLayerCallback, AddCreateImageShapeCallback objCreateCallback, AddLoadImageShapeCallback objLoadCallback) : base(objFormats)
        {
            m_objLayerCallback = objLayerCallback;
            m_objCreateCallback = objCreateCallback;
            m_objLoadCallback = objLoadCallback;
        }

        public ImageDataObjectFormatPasteHandler(DataObjectFormat objFormat, GetLayerCallback objLayerCallback, AddCreateImageShapeCallback objCreateCallback, AddLoadImageShapeCallback objLoadCallback) : this(new[] { objFormat }, objLayerCallback, objCreateCallback, objLoadCallback)
        {
        }

        /// <summary>
        /// Uses the shared DataObjectFormat.ImageFormats list as the accepted formats.
        /// </summary>
        public ImageDataObjectFormatPasteHandler(GetLayerCallback objLayerCallback, AddCreateImageShapeCallback objCreateCallback, AddLoadImageShapeCallback objLoadCallback) : this(DataObjectFormat.ImageFormats, objLayerCallback, objCreateCallback, objLoadCallback)
        {
        }

        protected override ShapePageLayer GetPageLayer(ShapePageView objPageView)
        {
            return m_objLayerCallback(objPageView);
        }

        protected override bool TryGetData(System.Windows.Forms.Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, out object objOutData)
        {
            if (CustomDataObjectUtility.TryGetData(objDataObject, objFormat, out Image objImage))
            {
                objOutData = objImage;
                return true;
            }
            objOutData = null;
            return false;
        }

        protected override bool PasteData(CanvasDataObjectFormatPasteArgs e)
        {
            // Index 0 means no grid cascade offset is applied to a single pasted image.
            return e.Data is Image objImage && AddImageShape(e, objImage, 0, m_objCreateCallback, m_objLoadCallback);
        }

        public static bool AddImageShape(CanvasDataObjectFormatPasteArgs e, Image objImage, int intIndex, AddCreateImageShapeCallback objCreateCallback, AddLoadImageShapeCallback objLoadCallback)
        {
            bool blnResult;
            // Locking on the image instance keeps concurrent calls that share the same Image
            // object from running this sizing and adding at the same time.
            lock (objImage)
            {
                ShapePageView objPageView = e.PageView;
                ShapePage objPage = objPageView.Page;
                System.Drawing.Graphics objGraphics = e.Graphics;
                DataObjectFormatPasteSettings objSettings = e.Settings;
                IDropTargetElement objDropTarget = e.DropTarget;
                // When the settings carry a ZOrder field, the shape is inserted at that index
                // instead of being brought to the front.
                bool blnInsert = (objSettings.Fields & EDataObjectFormatPasteSettingsFields.ZOrder) == EDataObjectFormatPasteSettingsFields.ZOrder;
                // The pixel size is converted to page units using the DPI of the paste Graphics.
                SizeF szImageSize = ScaleUnitUtility.Convert(objImage.Size.ToSizeF(), EScaleUnit.Pixel, objPage.Unit, new GraphicsDpiProvider(objGraphics));
                // A size in the data object's object descriptor takes precedence over the size
                // measured from the pixels.
                if (CustomDataObjectUtility.TryGetObjectDescriptor(e.DataObject, out ObjectDescriptor objDescriptor) && objDescriptor.Size != null) szImageSize = objDescriptor.Size.ConvertTo(objPage.Unit);
                ScaleUnitSizeF szMaximumImageSize = DefaultMaximumImageSize.ChangeUnit(objPage.Unit);
                SizeF szMaximumSize = szMaximumImageSize.Size;
                // Both sizes are passed by reference, and the image size is scaled against the
                // converted five-inch maximum.
                ScaleUtility.ScaleToMaximumF(ref szImageSize, ref szMaximumSize);
                // Without visible bounds, the fallback rectangle has exactly the image's size at
                // the origin, so centering yields location (0,0).
                if (!objPageView.TryGetElementVisibleRelativeBounds(objGraphics, objDropTarget, out RectangleF rcVisibleBounds)) rcVisibleBounds = new RectangleF(0, 0, szImageSize.Width, szImageSize.Height);
                PointF fltLocation = LayoutUtility.GetAlignmentLocation(ref szImageSize, ref rcVisibleBounds, ContentAlignment.MiddleCenter);
                // A mouse location overrides the centered position. The point is converted from
                // page coordinates into the drop target's coordinates, and the image is centered
                // on it. For example, a mouse at (10,8) with a 4 by 2 image gives (8,7).
                if ((objSettings.Fields & EDataObjectFormatPasteSettingsFields.MouseLocation) == EDataObjectFormatPasteSettingsFields.MouseLocation)
                {
                    PointF fltMouseLocation = objSettings.MouseLocation;
                    PointF fltMouseLocation2 = objPage.PageToElement(objDropTarget, ETransformOptions.Default, fltMouseLocation);
                    fltLocation = new PointF(fltMouseLocation2.X - (szImageSize.Width / 2.0F), fltMouseLocation2.Y - (szImageSize.Height / 2.0F));
                }
                // Keeps the location from going negative, so the shape does not start left of or
                // above the target origin.
                fltLocation = PointUtility.MaxF(fltLocation, PointF.Empty);
                SizeF szGridSize = objPage.UseGrid ? objPage.GridSize : SizeF.Empty;
                // Cascades several pasted images by the index times the grid size. With a 0.25
                // grid and index 2, the offset is 0.5 on each axis; with the grid off, the offset
                // is zero.
                fltLocation.OffsetF(szGridSize.Width * intIndex, szGridSize.Height * intIndex);
                EAddShapeOptions eAddShapeOptions = EAddShapeOptions.SelectionAppend | EAddShapeOptions.BringToFront | EAddShapeOptions.EnsureVisibleInDropTarget;
                // Inserting at a given z-order drops bring-to-front and ensure-visible, so those
                // options cannot override the requested position.
                if (blnInsert) eAddShapeOptions &= ~(EAddShapeOptions.BringToFront | EAddShapeOptions.EnsureVisibleInDropTarget);
                // The load callback casts the new shape to IImageShape, which the create
                // callback's return type ensures. "Paste Image" is the name passed to
                // ShapeUtility.AddShape.
                IShape objShape = ShapeUtility.AddShape(objPageView, fltLocation, new ScaleUnitSizeF(szImageSize, objPage.Unit), objDropTarget, "Paste Image", eAddShapeOptions, (ShapePageView objPageView2, in RectangleF rcBounds2) => objCreateCallback(objPageView2, rcBounds2), (objPageView2, objShape2) => objLoadCallback(objPageView2, (IImageShape)objShape2, objImage));
                // The index is assigned only after the shape has been added.
                if (blnInsert) objShape.Index = objSettings.ZOrder;
                blnResult = true;
            }
            return blnResult;
        }

        public delegate IImageShape AddCreateImageShapeCallback(ShapePageView objPageView, in RectangleF rcBounds);
        public delegate void AddLoadImageShapeCallback(ShapePageView objPageView, IImageShape objShape, Image objImage);
        public delegate ShapePageLayer GetLayerCallback(ShapePageView objPageView);
    }
}
