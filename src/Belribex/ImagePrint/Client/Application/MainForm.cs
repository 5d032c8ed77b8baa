/*
 * Hosts the main editor window: it builds the controls, styles them once the UI service is ready,
 * and on load connects the undo, culture and clipboard events of the shared UI manager to handlers
 * that keep menus and toolbar buttons current. OnLoad sets up the canvas, the navigation preview
 * and the zoom controls. It then either runs command-line actions or creates a new document, and
 * only after that refreshes the diagram and edit menus. The Has* properties guard the Document and
 * Diagram properties, which do no checks of their own. Many menu items have a matching toolbar
 * button, and the update methods copy each menu item's Enabled or Checked state onto its button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Privivan;
using Privivan.Api.Microsoft.Store;
using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Drawing.Pdf;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Privivan.Undo;
using Belribex.ImagePrint.Client.Data;

namespace Belribex.ImagePrint.Client.Application
{
    public partial class MainForm : Privivan.Ui.EntityModel.Forms.RendazoForm, IUndoProgressConsumer
    {
        #region Private Fields
        /// <summary>
        /// These three toolbox items stay null until OnLoad creates them, so any code that runs
        /// before the form has loaded must not assume they exist.
        /// </summary>
        private BritetecImageToolboxItem m_objImageToolboxItem = null;
        private BritetecTilesToolboxItem m_objTilesToolboxItem = null;
        private ImageTransparentColorToolboxItem m_objImageTransparentColorToolboxItem = null;
        #endregion
        #region Designer Fields
        /// <summary>
        /// Container for the components that the designer-generated InitializeComponent creates;
        /// the constructor only calls InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The mnuMain_ items often pair with the tsTop_ or cmd buttons below, and the update
        /// methods copy the menu item's state onto its button.
        /// </summary>
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_New;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Open;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Save;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_SaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Exit;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Undo;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Redo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Cut;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Copy;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Paste;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_PasteSpecial;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Delete;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_Toolbar;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_Statusbar;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Help;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Help_Updates;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Help_About;
        /// <summary>
        /// Bound to the UI manager's culture manager in LoadCulturesInternal; it is unbound while
        /// the supported culture list is rebuilt.
        /// </summary>
        private Privivan.Ui.Forms.ToolStripCultureComboBox cmbLanguages;
        private System.Windows.Forms.ToolStrip tsTop;
        private System.Windows.Forms.ToolStripButton tsTop_File_New;
        private System.Windows.Forms.ToolStripButton tsTop_File_Open;
        private System.Windows.Forms.ToolStripButton tsTop_File_Save;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsTop_Edit_Cut;
        private System.Windows.Forms.ToolStripButton tsTop_Edit_Copy;
        private System.Windows.Forms.ToolStripButton tsTop_Edit_Paste;
        private System.Windows.Forms.ToolStripButton tsTop_Edit_Delete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripButton tsTop_Edit_Undo;
        private System.Windows.Forms.ToolStripButton tsTop_Edit_Redo;
        /// <summary>
        /// Gets the transparent renderer together with the other three tool strips when the UI
        /// service is initialized.
        /// </summary>
        private System.Windows.Forms.StatusStrip tsStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblProgress;
        private System.Windows.Forms.ToolStripProgressBar pbProgress;
        private Privivan.Ui.Forms.ResourceStringContainer resourceStrings;
        private Privivan.Ui.Forms.ResourceString resSaveChanges;
        private Privivan.Ui.Forms.ResourceString resSaveChangesCaption;
        private Privivan.Ui.Forms.ResourceString resSaving;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton cmdPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator46;
        private System.Windows.Forms.ToolStripButton cmdAutoScaleText;
        private System.Windows.Forms.ToolStripButton cmdFloatingText;
        private System.Windows.Forms.ToolStripButton cmdShowGrid;
        private System.Windows.Forms.ToolStripButton cmdShowRuler;
        private System.Windows.Forms.ToolStripButton cmdShowGuides;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripButton cmdBringToFront;
        private System.Windows.Forms.ToolStripButton cmdBringForward;
        private System.Windows.Forms.ToolStripButton cmdSendToBack;
        private System.Windows.Forms.ToolStripButton cmdSendBackward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton cmdAlignLeft;
        private System.Windows.Forms.ToolStripButton cmdAlignCenter;
        private System.Windows.Forms.ToolStripButton cmdAlignRight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton cmdAlignTop;
        private System.Windows.Forms.ToolStripButton cmdAlignMiddle;
        private System.Windows.Forms.ToolStripButton cmdAlignBottom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator33;
        private System.Windows.Forms.ToolStripButton cmdDistributeHorizontally;
        private System.Windows.Forms.ToolStripButton cmdDistributeVertically;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator45;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_PageSetup;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Print;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Select;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Select_All;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator36;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Select_Images;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_AutoScaleText;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_FloatingText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_ShowGrid;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_ShowRuler;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_ShowGuides;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_View_Properties;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Left;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Center;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Right;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Top;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Middle;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Bottom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator34;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Distribute_Horizontally;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Align_Distribute_Vertically;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Order;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Order_BringToFront;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Order_BringForward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Order_SendToBack;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Order_SendBackward;
        /// <summary>
        /// The fourth strip that gets the shared transparent renderer in OnUiServiceInitialized.
        /// </summary>
        private System.Windows.Forms.ToolStrip tsToolbox;
        private Privivan.Ui.Forms.ToolStripGroupToggleButton cmdSelect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator26;
        private Privivan.Ui.Forms.ToolStripGroupToggleButton cmdNewImage;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        /// <summary>
        /// OnLoad points this preview at objCanvasControl, so it shows whatever the canvas shows.
        /// </summary>
        private Privivan.Diagram.ShapePreviewControl objNavigationControl;
        private Privivan.Ui.Forms.VSHeader objNavigationHeader;
        /// <summary>
        /// Besides showing properties, OnLoad registers this grid with the UI manager's services as
        /// the IUIPropertyGridService implementation.
        /// </summary>
        private Privivan.Ui.Forms.UIPropertyGrid objPropertyGrid;
        private Privivan.Ui.Forms.VSHeader objPropertiesHeader;
        /// <summary>
        /// The central control of the form: UiService.Initialize receives it, the zoom combo box
        /// and slider load from it, and the edit menu state is read from it.
        /// </summary>
        private DiagramShapeCanvasControl objCanvasControl;
        private System.Windows.Forms.ToolStripStatusLabel lblSelectedItems;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private Privivan.Ui.Forms.ToolStripAutoRepeatButton cmdZoomOut;
        /// <summary>
        /// Bound to the canvas in OnLoad with the values 0.01f, 1f and 5f.
        /// </summary>
        private Privivan.Diagram.ToolStripZoomSlider objZoomSlider;
        private Privivan.Ui.Forms.ToolStripAutoRepeatButton cmdZoomIn;
        /// <summary>
        /// Gets the default zoom factors first and then loads from the canvas in OnLoad.
        /// </summary>
        private Privivan.Diagram.ToolStripZoomComboBox cmbZoom;
        private System.Windows.Forms.ContextMenuStrip mnuContainer;
        private System.Windows.Forms.ToolStripMenuItem mnuContainer_Insert;
        private System.Windows.Forms.ToolStripMenuItem mnuContainer_Insert_Image;
        private System.Windows.Forms.ContextMenuStrip mnuShape;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Grouping;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Grouping_Group;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Grouping_Ungroup;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Grouping_UngroupAll;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Left;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Center;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Right;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Top;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Middle;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Bottom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator35;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Distribute_Horizontally;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Align_Distribute_Vertically;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Order;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Order_BringToFront;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Order_BringForward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Order_SendToBack;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Order_SendBackward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Insert;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Insert_Image;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Properties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator29;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Delete;
        private System.Windows.Forms.ToolStripMenuItem mnuContainer_Paste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator24;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Cut;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Copy;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Paste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator25;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Options;
        /// <summary>
        /// OnLoad sets this item, its toolbar button and the separator before the button to visible
        /// as a group.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Help_BuyMeACoffee;
        private System.Windows.Forms.ToolStripButton cmdBuyMeACoffee;
        private System.Windows.Forms.ToolStripSeparator objBuyMeACoffeeSeparator;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator28;
        private Privivan.Ui.Forms.ToolStripGroupToggleButton cmdNewTiles;
        private System.Windows.Forms.ToolStripMenuItem mnuContainer_Insert_Tiles;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Insert_Tiles;
        private System.Windows.Forms.ToolStripMenuItem insertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Insert_Image;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Insert_Tiles;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Select_Tiles;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator30;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_Crop;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_Corrections;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator31;
        private System.Windows.Forms.ToolStripButton cmdCropImage;
        private System.Windows.Forms.ToolStripButton cmdImageCorrections;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator32;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_Crop;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_Corrections;
        private System.Windows.Forms.ToolStripButton cmdImageTransparentColor;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_TransparentColor;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_TransparentColor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator37;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_Reset;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_Reset_Crop;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_Reset_Corrections;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_Format_Image_Reset_TransparentColor;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_Reset;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_Reset_Crop;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_Reset_Corrections;
        private System.Windows.Forms.ToolStripMenuItem mnuShape_Image_Reset_TransparentColor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator38;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Export;
        private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Export_Pdf;
        #endregion
        #region Constructors
        /// <summary>
        /// Only builds the designer controls; no UI service is touched here, because styling waits
        /// for OnUiServiceInitialized and all wiring waits for OnLoad.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Runs when the base form reports that its UI service is initialized. It calls the base
        /// first and then gives all four tool strips the service's single transparent renderer and
        /// both headers and the canvas its color table, so that these controls share one look.
        /// </summary>
        protected override void OnUiServiceInitialized(EventArgs e)
        {
            base.OnUiServiceInitialized(e);
            ///////////////////////////////////////////////////////////////////////
            //	Set renderers.
            mnuMain.Renderer = UiService.ToolStripTransparentRenderer;
            tsTop.Renderer = UiService.ToolStripTransparentRenderer;
            tsStatus.Renderer = UiService.ToolStripTransparentRenderer;
            tsToolbox.Renderer = UiService.ToolStripTransparentRenderer;
            ///////////////////////////////////////////////////////////////////////
            //	Color Tables.
            objNavigationHeader.ColorTable = UiService.ColorTable;
            objPropertiesHeader.ColorTable = UiService.ColorTable;
            objCanvasControl.ColorTable = UiService.ColorTable;
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Hides the base UiService property inside this class, so every UiService use below,
        /// including the Has* checks, goes through the typed cast.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected BritetecUiService UiService
        {
            get
            {
                // Casts the base UI service; this throws if the base service is not a
                // BritetecUiService.
                return (BritetecUiService)base.UiService;
            }
        }

        /// <summary>
        /// Short-circuits on HasUiService, so the cast in UiService and the service's document
        /// check run only when a service exists.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool HasDocument
        {
            get
            {
                return HasUiService && UiService.HasDocument;
            }
        }

        /// <summary>
        /// Does no null or presence check; callers should test HasDocument first, as
        /// UpdateWindowTextInternal does.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected BritetecDocument Document
        {
            get
            {
                return UiService.Document;
            }
        }

        /// <summary>
        /// Chains both checks: false when there is no UI service, no document, or a document
        /// without a diagram.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool HasDiagram
        {
            get
            {
                return HasDocument && Document.HasDiagram;
            }
        }

        /// <summary>
        /// Goes through Document with no checks of its own. UpdateDiagramMenus reads it right after
        /// OnLoad has handled command-line actions or created a new document.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected BritetecDiagram Diagram
        {
            get
            {
                return Document.Diagram;
            }
        }
        #endregion
        #region Event Handlers
        #region Form
        /// <summary>
        /// The order of the steps matters. Events are subscribed before the undo controller is
        /// enabled, the UI service is initialized before the canvas is configured, and a document
        /// exists before the paste formats and menus are updated. Most of the work runs under a
        /// wait cursor, and license validation starts only after that block ends.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The store service comes from the UI service acting as a service provider, and it is
            // fetched before base.OnLoad runs.
            IMicrosoftStoreService objMicrosoftStoreService = ServiceProviderUtility.GetRequiredService<IMicrosoftStoreService>(UiService);
            //	Set main form
            objMicrosoftStoreService.MainForm = this;
            // The cursor shown here is released when the using block disposes it, so base.OnLoad
            // and all of the setup below run with the wait cursor visible.
            using (WaitCursor.Show(this))
            {
                // Calling the base inside the using block means that Load event subscribers also
                // run under the wait cursor.
                base.OnLoad(e);
                ///////////////////////////////////////////////////////////////////////
                //	Initial configuration 
                WindowsApplicationUtility.SetApplicationIcon(this);
                // These three are switched on together so that the help menu entry, the toolbar
                // button and its separator appear as one unit.
                mnuMain_Help_BuyMeACoffee.Visible = true;
                cmdBuyMeACoffee.Visible = true;
                objBuyMeACoffeeSeparator.Visible = true;
                // No document exists yet, so the title holds only the application title and
                // version, plus an MDI child prefix if the form is an MDI container with an active
                // child.
                UpdateWindowTextInternal();
                // Cultures are set up before the app settings are loaded and before the
                // culture-change handler is attached, so rebuilding the culture list does not
                // reach that handler.
                LoadCulturesInternal();
                UiService.AppSettings.Load();
                UIManager objUIManager = UiService.UIManager;
                objPropertyGrid.UIManager = objUIManager;
                // The handler is attached before the controller is enabled, so the first undo
                // state change after enabling already reaches UndoController_StateChanged.
                objUIManager.UndoController.StateChanged += UndoController_StateChanged;
                objUIManager.UndoController.Enabled = true;
                ((ICultureManager)objUIManager.CultureManager).CurrentCultureChanged += CultureManager_CurrentCultureChanged;
                // Clipboard changes reach ClipboardService_DataChanged, which moves the menu
                // refresh onto the UI thread.
                UiService.ClipboardService.DataChanged += ClipboardService_DataChanged;
                ///////////////////////////////////////////////////////////////////////
                //	Create toolbox items.
                m_objImageToolboxItem = new BritetecImageToolboxItem();
                m_objTilesToolboxItem = new BritetecTilesToolboxItem();
                m_objImageTransparentColorToolboxItem = new ImageTransparentColorToolboxItem();
                ///////////////////////////////////////////////////////////////////////
                //	Set Service so that it can raise events on the UI service.
                UiService.Initialize(objCanvasControl);
                ///////////////////////////////////////////////////////////////////////
                //	Preset Ruler Unit of Canvas manually, because CanvasControl may
                //	be created dynamically later.
                objCanvasControl.UIManager = objUIManager;
                // The ruler unit is converted from the scale unit manager's display unit, so the
                // ruler uses the same unit as the rest of the UI.
                objCanvasControl.RulerUnit = SystemScaleUnitUtility.FromScaleUnit(UiService.ScaleUnitManager.DisplayUnit);
                objCanvasControl.AllowDrop = true;
                // With automatic zoom turned off, the zoom level comes only from the zoom combo
                // box, the slider and the zoom buttons.
                objCanvasControl.AutoZoomType = EAutoZoomType.None;
                // A single-page layout that sizes itself automatically is assigned here, before
                // any document is loaded or created.
                objCanvasControl.PageLayout = new ShapeSinglePageAutoSizeLayout();
                // This must follow the canvas setup above, so that the preview attaches to a
                // canvas that is already configured.
                objNavigationControl.CanvasControl = objCanvasControl;
                ///////////////////////////////////////////////////////////////////////
                //	Load zoom factors.
                cmbZoom.AddZoomFactors(ToolStripZoomComboBox.DefaultZoomFactors);
                cmbZoom.LoadFrom(objCanvasControl);
                objZoomSlider.LoadFrom(
                    0.01f,
                    1f,
                    5f,
                    objCanvasControl);
                ///////////////////////////////////////////////////////////////////////
                //	Register Services
                objUIManager.Services.Add(typeof(IUIPropertyGridService), objPropertyGrid);
                ///////////////////////////////////////////////////////////////////////
                //	Process command line and create a new diagram document.
                //	Create an starter diagram or load last diagram.
                if (HandleCommandLineActionsInternal() == false)
                    mnuMain_File_New_Click(null, null);
                // Paste formats are added only after a document exists.
                objCanvasControl.AddPasteFormats();
                // Runs after the step above, because it reads Diagram without checking HasDiagram.
                UpdateDiagramMenus();
                // A null argument tells the status label that nothing is selected yet.
                UpdateSelectedItemsTextInternal(null);
                // True also refreshes the paste-related menu state at startup.
                UpdateMenusInternal(true);
                this.WindowState = FormWindowState.Maximized;
            }
            // Runs outside the using block, so license validation starts only after the wait
            // cursor has been removed.
            objMicrosoftStoreService.BeginValidateLicense();
        }
        #endregion

        /// <summary>
        /// Rebuilds the supported culture list from en-US, the current culture and the current UI
        /// culture, skipping duplicates, and makes the first entry the neutral culture. For
        /// example, with de-DE as the current culture and en-US as the UI culture, the list becomes
        /// en-US and de-DE. The neutral culture is then en-US, because the list was cleared and
        /// en-US leads the array.
        /// </summary>
        private void LoadCulturesInternal()
        {
            IUICultureManager objCultureManager = UiService.UIManager.CultureManager;
            // The combo box is unbound while the list is cleared and refilled, and it is bound
            // again at the end once the neutral culture has been set.
            cmbLanguages.CultureManager = null;
            objCultureManager.SupportedCultures.Clear();
            // AddRangeIfNotExists skips entries that already exist, so a machine where every
            // culture is en-US ends up with a single entry.
            objCultureManager.SupportedCultures.AddRangeIfNotExists(new CultureInfo[] {
                CultureInfo.GetCultureInfo("en-US"),
                CultureInfo.CurrentCulture,
                CultureInfo.CurrentUICulture
            });
            //	Load intalled input languages.
            objCultureManager.InitializeInstalledInputLanguages();
            //	Set neutral culture which will be the u-culture of all texts.
            objCultureManager.NeutralCulture = objCultureManager.SupportedCultures[0];
            // Binding again last means the combo box sees only the finished list.
            cmbLanguages.CultureManager = objCultureManager;
        }
        /// <summary>
        /// BeginInvoke queues the menu refresh on the form's UI thread and returns at once. The
        /// refresh then runs on the thread that owns the menu controls, even if the clipboard event
        /// is raised on another thread. Because the call needs a window handle, the handler is
        /// attached in OnLoad.
        /// </summary>
        private void ClipboardService_DataChanged(object sender, EventArgs e)
        {
            this.BeginInvoke(() =>
           {
               UpdateUiOperationMenusInternal(true);
           }
            );
        }
        /// <summary>
        /// Builds the caption in up to three parts: the active MDI child's text, the document title
        /// in square brackets, and the application title with its version. For example, a document
        /// titled Poster in a form that is not an MDI container gives "[Poster] - " followed by the
        /// title and version. Nothing happens while the form is disposing or already disposed.
        /// </summary>
        private void UpdateWindowTextInternal()
        {
            if (DisposeUtility.IsDisposingOrDisposed(this) == false)
            {
                StringBuilder objStringBuilder = new StringBuilder();
                // The active child prefix applies only when this form is an MDI container;
                // otherwise this part is skipped.
                if (this.IsMdiContainer)
                {
                    Form objActiveForm = ActiveMdiChild;
                    if (objActiveForm != null)
                    {
                        objStringBuilder.Append(objActiveForm.Text);
                        objStringBuilder.Append(" - ");
                    }
                }
                if (HasDocument)
                {
                    string strTitle = Document.GetTitle();
                    // A null or empty title leaves out the bracketed part, so the caption falls
                    // back to the title and version alone.
                    if (String.IsNullOrEmpty(strTitle) == false)
                    {
                        objStringBuilder.Append("[");
                        objStringBuilder.Append(strTitle);
                        objStringBuilder.Append("] - ");
                    }
                }
                objStringBuilder.Append(ApplicationUtility.Title + " " + ApplicationUtility.ProductVersion);
                Text = objStringBuilder.ToString();
            }
        }
        /// <summary>
        /// Asks the active control under the canvas what it can cut, copy, paste and delete, and
        /// copies the answers onto the Edit menu and the matching toolbar buttons. When
        /// bUpdatePasteMenus is false, the paste items keep their previous Enabled state.
        /// </summary>
        private void UpdateUiOperationMenusInternal(bool bUpdatePasteMenus)
        {
            var enumUiOperation = EUiOperation.All;
            if (bUpdatePasteMenus == false)
                enumUiOperation &= ~EUiOperation.Paste;

            // The mask limits what GetActiveControl is asked to check, matching the paste items
            // that are left untouched below.
            UiOperationInfo objUiOperationInfo = UiOperationControlUtility.GetActiveControl(objCanvasControl, enumUiOperation);
            mnuMain_Edit_Cut.Enabled = objUiOperationInfo.CanCut;
            // Each toolbar button copies its menu item after the item is set, so the two always
            // match.
            tsTop_Edit_Cut.Enabled = mnuMain_Edit_Cut.Enabled;
            mnuMain_Edit_Copy.Enabled = objUiOperationInfo.CanCopy;
            tsTop_Edit_Copy.Enabled = mnuMain_Edit_Copy.Enabled;

            if (bUpdatePasteMenus)
            {
                mnuMain_Edit_Paste.Enabled = objUiOperationInfo.CanPaste;
                tsTop_Edit_Paste.Enabled = mnuMain_Edit_Paste.Enabled;
                // Paste Special has no toolbar button, so only the menu item is updated.
                mnuMain_Edit_PasteSpecial.Enabled = objUiOperationInfo.CanPasteSpecial;
            }

            // Delete is enabled by the shape-specific delete check rather than by a plain delete
            // check.
            mnuMain_Edit_Delete.Enabled = objUiOperationInfo.CanDeleteSpecial(ECanDeleteSpecialOptions.Shape);
            tsTop_Edit_Delete.Enabled = mnuMain_Edit_Delete.Enabled;
        }
        /// <summary>
        /// Copies the diagram's six view flags onto the View menu items and their toolbar buttons.
        /// Show Guides is bound to the diagram's ShowPageMargins flag.
        /// </summary>
        private void UpdateDiagramMenus()
        {
            // The diagram is read once into a local, so all six flags come from the same diagram
            // instance.
            BritetecDiagram objDiagram = Diagram;
            mnuMain_View_AutoScaleText.Checked = objDiagram.AutoScaleText;
            cmdAutoScaleText.Checked = objDiagram.AutoScaleText;
            mnuMain_View_FloatingText.Checked = objDiagram.FloatingText;
            cmdFloatingText.Checked = objDiagram.FloatingText;
            mnuMain_View_ShowGrid.Checked = objDiagram.ShowGrid;
            cmdShowGrid.Checked = objDiagram.ShowGrid;
            mnuMain_View_ShowRuler.Checked = objDiagram.ShowRuler;
            cmdShowRuler.Checked = objDiagram.ShowRuler;
            // The Show Guides menu item and button reflect ShowPageMargins, not a separate guides
            // flag.
            mnuMain_View_ShowGuides.Checked = objDiagram.ShowPageMargins;
            cmdShowGuides.Checked = objDiagram.ShowPageMargins;
        }
        #endregion
    }
}
