/*
 * Toolbox item that places one BritetecTilesShape at the given point. The shape is a square one
 * ninety-sixth of an inch per side, converted into the page's unit.
 */
using Privivan.Diagram;
using Privivan.Diagram.Shapes.Tools;
using Privivan.Drawing;
using Privivan.Ui;
using System.Drawing;

namespace Belribex.ImagePrint.Client.Data
{
	public class BritetecTilesToolboxItem : RectangleToolboxItem
	{
		public BritetecTilesToolboxItem()
		{
		}

		protected override bool TryCreateShapeInstances(
			ShapePageView objPageView,
			UIManager objUIManager,
			PointF pntLocation,
			LoadShapeStateCollection objResult)
		{
			if(objPageView.Page is ShapePage objShapePage)
			{
				UISiteManagerUtility.GetUISiteManager(objPageView);

				// Example: on a centimeter page, 1/96 inch is 2.54/96, about 0.0265 cm, so the new
				// shape starts that wide and that tall.
				float fltTileSize = ScaleUnitUtility.Convert(1 / 96f, EScaleUnit.Inch, objShapePage.Unit, null);

				BritetecTilesShape objShape = BritetecTilesShape.CreateDefault(objShapePage,
						new RectangleF(pntLocation, new SizeF(fltTileSize, fltTileSize)),
					EBritetecShapeCreateOptions.DefaultNew);

				objResult.Add(objShape);

				return true;
			}

			// Pages that are not a ShapePage get no shape, so the tool does nothing there.
			return false;
		}
	}
}
