/*
 * Builds the pages of the image diagram. CreatePage makes an A4 landscape page with a grid and
 * drop enabled, initializes it through the UI manager, and sets its grid, name and margins in the
 * page's own unit. It then adds an items layer that receives the images, and a watermark layer
 * only in a trial store session. The options flags decide whether the page supports the path
 * finder. BritetecDocument.New calls it with default options when a fresh diagram is started.
 */
namespace Belribex.ImagePrint.Client.Data
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Privivan;
    using Privivan.Api.Microsoft.Store;
    using Privivan.Collections;
    using Privivan.Diagram;
    using Privivan.Diagram.Shapes;
    using Privivan.Drawing;
    using Privivan.Ui;

    [UIObjectName(typeof(BritetecDiagram), "DisplayName", Default = true)]
    [UIObjectName(typeof(BritetecDiagram), "DisplayNamePlural", Plural = true)]
    public class BritetecDiagram : ShapeDocument
    {
        #region Constants

        public const int LAYER_SHAPE_INDEX = 0;

        #endregion

        #region Constructors & Destructors

        public BritetecDiagram()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both type arguments need parameterless constructors because the page and its items layer
        /// are created with new. The method returns the page without adding it to the diagram; the
        /// caller adds it to Pages.
        /// </summary>
        public TShapePage CreatePage<TShapePage, TItemsShapePageLayer>(UIManager objUIManager, EBritetecCreateShapePageOptions intOptions = EBritetecCreateShapePageOptions.None)
            where TShapePage : ShapePage, new()
            where TItemsShapePageLayer : ItemsShapePageLayer, new()
        {
            // The scale unit manager supplies the system unit, so A4 is expressed in that unit
            // before the page is initialized.
            IScaleUnitManager objScaleUnitManager = objUIManager.GetRequiredScaleUnitManager();
            TShapePage objPage = new TShapePage
            {
                PaperSize = StandardPaperSizeF.A4.ChangeUnit(objScaleUnitManager.SystemUnit),
                Orientation = EPaperOrientation.Landscape,
                UseGrid = true,
                AllowDrop = true,
            };

            objUIManager.InitializeObject(objPage);
            // Grid size and margins are set after InitializeObject and are converted into
            // objPage.Unit. For example, the 0.2 by 0.2 centimetre grid is passed through
            // ScaleUnitUtility.Convert from Centimeter to whatever unit the page reports.
            objPage.GridSize = ScaleUnitUtility.Convert(new SizeF(0.2f, 0.2f), EScaleUnit.Centimeter, objPage.Unit);
            objPage.Name = "Images";
            objPage.PaperMargins = PageMarginsF.Narrow.ConvertTo(objPage.Unit);

            // The items layer is the first layer this method adds and is the one that accepts
            // dropped shapes.
            TItemsShapePageLayer objImagePageLayer = new TItemsShapePageLayer
            {
                AllowDrop = true,
            };
            objUIManager.InitializeObject(objImagePageLayer);
            objPage.Layers.Add(objImagePageLayer);

            // NOTE: Add watermark if this is a trial session...
            if ((objUIManager.TryGetService<IMicrosoftStoreService>(out IMicrosoftStoreService objStoreService)) &&
                 (objStoreService.IsSupported) &&
                 (objStoreService.IsActiveLicense) &&
                 (objStoreService.IsTrialLicense)
               )
            {
                // All four store conditions must hold, checked left to right, so a missing or
                // unsupported service never reaches the license checks. The watermark layer is
                // added after the items layer and refuses drops.
                WatermarkShapePageLayer objWatermarkPageLayer = new WatermarkShapePageLayer
                {
                    AllowDrop = false,
                };
                objUIManager.InitializeObject(objWatermarkPageLayer);
                objPage.Layers.Add(objWatermarkPageLayer);
            }

            // Exact flag test: with the default None option the result is false, and it is true
            // only when the SupportsPathFinder bit is present in intOptions.
            objPage.SupportsPathFinder = ((intOptions & EBritetecCreateShapePageOptions.SupportsPathFinder) == EBritetecCreateShapePageOptions.SupportsPathFinder);

            return objPage;
        }

        #endregion
    }
}
