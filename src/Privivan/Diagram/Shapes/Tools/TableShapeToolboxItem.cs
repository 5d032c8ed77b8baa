/*
 * Creates a single square table shape for the drag-to-size placement inherited through
 * RectangleToolboxItem. Its size in inches is converted to the page unit, and it has a
 * white-to-light-gray diagonal gradient fill and sets no border. Unlike its base, it also allows
 * drops and is initialized through UISiteManagerUtility with the UI manager. It always reports
 * success.
 */
using System;
using System.Drawing;

using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes.Tools
{
    public class TableShapeToolboxItem : RectangleToolboxItem
    {
        #region Constructors

        public TableShapeToolboxItem()
        {

        }
        #endregion

        #region Methods

        protected override bool TryCreateShapeInstances(ShapePageView objPageView, Privivan.Ui.UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult)
        {
            CanvasPage objPage = objPageView.Page;

            float fltShapeSize = ScaleUnitUtility.Convert(0.010416667F, EScaleUnit.Inch, objPage.Unit);

            TableShape objObject = new TableShape
            {
                AllowDrag = true,
                AllowDrop = true,
                AllowGroup = true,
                Bounds = new RectangleF(pntLocation, new SizeF(fltShapeSize, fltShapeSize)),
                Fill = new LinearGradientBrush2D(Color.White, Color.LightGray, ELinearGradientMode2D.ForwardDiagonal)
            };

            UISiteManagerUtility.InitializeObject(objUIManager, objObject);

            objResult.Add(objObject);

            return true;
        }

        #endregion

    }
}
