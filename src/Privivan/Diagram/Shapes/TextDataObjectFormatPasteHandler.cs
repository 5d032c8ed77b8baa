/*
 * Pastes text as one new label shape. TryGetData extracts a string for the format, and PasteData
 * sizes the label from the default-size callback, centers it in the drop target's visible area and
 * adds it through ShapeUtility.AddShape. The create and load callbacks build the label and put the
 * text into it. There is no mouse placement or z-order insertion here.
 */
using System.Collections.Generic;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    public sealed class TextDataObjectFormatPasteHandler : CanvasDataObjectFormatPasteHandler
    {
        /// <summary>
        /// Each of the four callbacks is set by the constructor and called on every paste.
        /// </summary>
        private GetDefaultSizeCallback m_objDefaultSizeCallback;
        private GetLayerCallback m_objLayerCallback;
        private AddCreateLabelShapeCallback m_objCreateCallback;
        private AddLoadLabelShapeCallback m_objLoadCallback;

        public TextDataObjectFormatPasteHandler(IList<DataObjectFormat> objFormats, GetDefaultSizeCallback objDefaultSizeCallback, GetLayerCallback objLayerCallback, AddCreateLabelShapeCallback objCreateCallback, AddLoadLabelShapeCallback objLoadCallback) : base(objFormats)
        {
            m_objDefaultSizeCallback = objDefaultSizeCallback;
            m_objLayerCallback = objLayerCallback;
            m_objCreateCallback = objCreateCallback;
            m_objLoadCallback = objLoadCallback;
        }

        public TextDataObjectFormatPasteHandler(DataObjectFormat objFormat, GetDefaultSizeCallback objDefaultSizeCallback, GetLayerCallback objLayerCallback, AddCreateLabelShapeCallback objCreateCallback, AddLoadLabelShapeCallback objLoadCallback) : this(new[] { objFormat }, objDefaultSizeCallback, objLayerCallback, objCreateCallback, objLoadCallback)
        {
        }

        /// <summary>
        /// Uses the shared DataObjectFormat.TextFormats list as the accepted formats.
        /// </summary>
        public TextDataObjectFormatPasteHandler(GetDefaultSizeCallback objDefaultSizeCallback, GetLayerCallback objLayerCallback, AddCreateLabelShapeCallback objCreateCallback, AddLoadLabelShapeCallback objLoadCallback) : this(DataObjectFormat.TextFormats, objDefaultSizeCallback, objLayerCallback, objCreateCallback, objLoadCallback)
        {
        }

        protected override ShapePageLayer GetPageLayer(ShapePageView objPageView)
        {
            return m_objLayerCallback(objPageView);
        }

        protected override bool TryGetData(System.Windows.Forms.Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, out object objOutData)
        {
            if (CustomDataObjectUtility.TryGetData(objDataObject, objFormat, out string strText))
            {
                objOutData = strText;
                return true;
            }
            objOutData = null;
            return false;
        }

        protected override bool PasteData(CanvasDataObjectFormatPasteArgs e)
        {
            object objData = e.Data;
            if (objData is string strText)
            {
                // Empty or whitespace-only text is replaced by a placeholder, so the label never
                // shows blank text.
                if (string.IsNullOrWhiteSpace(strText)) strText = "(No text available)";
                ShapePageView objPageView = e.PageView;
                ShapePage objPage = objPageView.Page;
                // The default size is fetched for each paste and converted to the page's unit
                // before any placement math.
                ScaleUnitSizeF szDefaultSize = m_objDefaultSizeCallback(objPageView).ChangeUnit(objPage.Unit);
                // Without visible bounds, the fallback rectangle equals the default size at the
                // origin, so the label lands at (0,0).
                if (!objPageView.TryGetElementVisibleRelativeBounds(e.Graphics, e.DropTarget, out RectangleF rcVisibleBounds)) rcVisibleBounds = new RectangleF(0, 0, szDefaultSize.Width, szDefaultSize.Height);
                SizeF szSize = szDefaultSize.Size;
                PointF fltLocation = LayoutUtility.GetAlignmentLocation(ref szSize, ref rcVisibleBounds, ContentAlignment.MiddleCenter);
                // Keeps the location from going negative within the drop target.
                fltLocation = PointUtility.MaxF(fltLocation, PointF.Empty);
                // The label is always selected, brought to front and kept visible in the drop
                // target. The load callback casts the new shape to ILabelShape and passes the
                // possibly replaced text.
                ShapeUtility.AddShape(objPageView, fltLocation, szDefaultSize, e.DropTarget, "Paste Text", EAddShapeOptions.SelectionAppend | EAddShapeOptions.BringToFront | EAddShapeOptions.EnsureVisibleInDropTarget, (ShapePageView objPageView2, in RectangleF rcBounds2) => m_objCreateCallback(objPageView2, rcBounds2), (objPageView2, objShape2) => m_objLoadCallback(objPageView2, (ILabelShape)objShape2, strText));
                return true;
            }
            // Non-string data returns false rather than throwing, unlike the shape paste handler.
            return false;
        }

        public delegate ILabelShape AddCreateLabelShapeCallback(ShapePageView objPageView, in RectangleF rcBounds);
        public delegate void AddLoadLabelShapeCallback(ShapePageView objPageView, ILabelShape objShape, string strText);
        public delegate ScaleUnitSizeF GetDefaultSizeCallback(ShapePageView objPageView);
        public delegate ShapePageLayer GetLayerCallback(ShapePageView objPageView);
    }
}
