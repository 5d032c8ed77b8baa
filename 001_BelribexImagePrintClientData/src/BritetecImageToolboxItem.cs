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
		/// Toolbox loading keeps the bounds already set, while AddImages passes true to fit the
		/// size to the image.
		/// </summary>
		protected override void LoadImageShapeInstance(ShapePageView objPageView, IImageShape objShape, Image objImage)
		{
			LoadShape(objPageView, objShape, objImage, false);
		}

		public static void LoadShape(ShapePageView objPageView, IShape objShape, Image objImage, bool bAdjustSize)
		{
			// The cast throws if the shape is not a BritetecImageShape.
			BritetecImageShape objImageShape = (BritetecImageShape)objShape;

			objImageShape.SetImage(objImage, bAdjustSize);
		}
	}
}
