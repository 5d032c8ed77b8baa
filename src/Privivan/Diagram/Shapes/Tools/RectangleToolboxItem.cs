/*
 * Creates a single square rectangle shape as the start of a drag-to-size placement. Its side is a
 * fixed size in inches converted to the page's unit, and its black single border uses a pen of
 * that same width. The shape is initialized through the page view's site manager, and the method
 * always reports success.
 */
using System;
using System.Drawing;

using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes.Tools
{

    public class RectangleToolboxItem : ControlToolboxItem
    {
        #region Constructors

        public RectangleToolboxItem()
        {

        }
        #endregion

        #region Methods

        protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult)
        {
            CanvasPage objPage = objPageView.Page;
            IUISiteManager objSiteManager = objPageView.GetUISiteManager();

            // ControlToolboxItem passes PointF.Empty as pntLocation, so the square starts at the
            // origin with this side length.
            float fltShapeSize = ScaleUnitUtility.Convert(0.010416667F, EScaleUnit.Inch, objPage.Unit);

            RectangleShape objObject = new RectangleShape
            {
                AllowDrag = true,
                AllowGroup = true,
                Bounds = new RectangleF(pntLocation, new SizeF(fltShapeSize, fltShapeSize)),
                Border = new SingleRectangleBorder2D()
                {
                    Pen = new Pen2D(Color.Black, fltShapeSize)
                }
            };

            objSiteManager.InitializeObject(objObject);
            objResult.Add(objObject);

            return true;
        }

        #endregion

    }
}
