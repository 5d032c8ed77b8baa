using System.Drawing;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data
{
	public class BritetecImageToolboxItem : ImageToolboxItem<BritetecImageShape>
	{
		public BritetecImageToolboxItem()
		{
		}

		protected override IImageShape CreateImageShapeInstance(ShapePageView objPageView, in RectangleF rcBounds)
		{
			return CreateShapeInstance(objPageView, in rcBounds);
		}

		/// <summary>
		/// Shared factory, also used by BritetecImageShape.AddImages, so both paths make the same shape.
		/// </summary>
		public static BritetecImageShape CreateShapeInstance(ShapePageView objPageView, in RectangleF rcBounds)
		{
			return BritetecImageShape.CreateDefault(objPageView.Page, in rcBounds, EBritetecShapeCreateOptions.DefaultNew);
		}

		/// <summary>
		/// Toolbox loading fits the almost empty new shape to the image, as AddImages does; the
		/// location already set is kept, and a drag then sets the first shape's bounds.
		/// </summary>
		protected override void LoadImageShapeInstance(ShapePageView objPageView, IImageShape objShape, Image objImage)
		{
			LoadShape(objPageView, objShape, objImage, true);
		}

		public static void LoadShape(ShapePageView objPageView, IShape objShape, Image objImage, bool bAdjustSize)
		{
			// The cast throws if the shape is not a BritetecImageShape.
			BritetecImageShape objImageShape = (BritetecImageShape)objShape;

			objImageShape.SetImage(objImage, bAdjustSize);
		}
	}
}
