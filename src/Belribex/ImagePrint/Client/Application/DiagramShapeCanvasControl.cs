/*
 * A shape canvas control that uses this application's serializer for shape clipboard data and
 * registers the paste formats it accepts: serialized shapes, images and image streams. Every
 * pasted item goes onto the first layer of the target page. For both image formats, a shape is
 * first created for the given bounds and the image is then loaded into it.
 */
using Belribex.ImagePrint.Client.Data;
using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Application {
	public class DiagramShapeCanvasControl : UIShapeCanvasControl {
		public DiagramShapeCanvasControl() : base() { }

		/// <summary>
		/// Returning true tells the base control that a serializer is available. AddPasteFormats
		/// uses the same default instance, so shapes are written and read in one format.
		/// </summary>
		protected override bool TryGetClipboardFormatSerializer(out ShapeClipboardDataObjectFormatSerializer objOutSerializer) {
			objOutSerializer = BritetecShapeClipboardDataObjectFormatSerializer.Default;
			return true;
		}

		public override CustomDataObject GetClipboardDataObject(ShapePageView objPageView, IShape[] arrSelected) {
			return base.GetClipboardDataObject(objPageView, arrSelected);
		}

		public override CustomDataObject GetDragDataObject(ShapePageView objPageView, IShape[] arrSelected, System.Drawing.PointF pntMouseDownPageLocation) {
			return base.GetDragDataObject(objPageView, arrSelected, pntMouseDownPageLocation);
		}

		/// <summary>
		/// Each handler picks Layers[0], so pasting requires the page to have at least one layer.
		/// </summary>
		public override void AddPasteFormats() {
			this.PasteFormats.AddRange(new DataObjectFormatPasteHandler[] {
				new ShapeDataObjectFormatPasteHandler(new DataObjectFormat(GetShapeClipboardFormat(), BritetecShapeClipboardDataObjectFormatSerializer.Default),
					objPageView2 => objPageView2.Page.Layers[0]
				),
				new ImageDataObjectFormatPasteHandler(
					objPageView2 => objPageView2.Page.Layers[0],
					(ShapePageView objPageView2, in System.Drawing.RectangleF rcBounds2) => BritetecImageToolboxItem.CreateShapeInstance(objPageView2, in rcBounds2),
					(objPageView2, objShape2, objImage2) => BritetecImageToolboxItem.LoadShape(objPageView2, objShape2, objImage2, true)
				),
				new ImageStreamDataObjectFormatPasteHandler(
					objPageView2 => objPageView2.Page.Layers[0],
					(ShapePageView objPageView2, in System.Drawing.RectangleF rcBounds2) => BritetecImageToolboxItem.CreateShapeInstance(objPageView2, in rcBounds2),
					(objPageView2, objShape2, objImage2) => BritetecImageToolboxItem.LoadShape(objPageView2, objShape2, objImage2, true)
				)
			});
		}



		protected override void Dispose(bool bIsDisposing) {
			if (!this.IsDisposed) {
			}
			base.Dispose(bIsDisposing);
		}
	}
}
