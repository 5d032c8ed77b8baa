namespace Belribex.ImagePrint.Client.Application
{
	using System;
	using System.Windows.Forms;

	using Privivan.Ui.Forms;
	using Privivan.Ui.EntityModel.Forms;
	using Belribex.ImagePrint.Client.Data;
	using Privivan.Diagram;
	using Privivan.Diagram.Shapes;
	using Privivan.Drawing;
	using Privivan.Undo;
	using System.ComponentModel;
	using System.Drawing.Printing;
	using Privivan.Api.Microsoft.Store;

	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public partial class MainForm : RendazoForm, IUndoProgressConsumer
	{
		#region /* Windows Form Designer generated code */

		/// <summary>
		/// Menu, toolbar and context-menu items share the same click handlers, so changing one
		/// handler changes every entry point; each SuspendLayout or BeginInit here needs its
		/// matching resume at the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.mnuMain_File = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_New = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_Open = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_File_Save = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_SaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator45 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_File_PageSetup = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_Print = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator38 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_File_Export = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_Export_Pdf = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_File_Options = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_File_Exit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Undo = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Redo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Edit_Cut = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Copy = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Paste = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_PasteSpecial = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Edit_Delete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Edit_Select = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Select_All = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator36 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Edit_Select_Images = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Select_Tiles = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View_Toolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View_Statusbar = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_View_AutoScaleText = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View_FloatingText = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_View_ShowGrid = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View_ShowRuler = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View_ShowGuides = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_View_Properties = new System.Windows.Forms.ToolStripMenuItem();
			this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Insert_Image = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Insert_Tiles = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align_Left = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align_Center = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align_Right = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Format_Align_Top = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align_Middle = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align_Bottom = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator34 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Format_Align_Distribute_Horizontally = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Align_Distribute_Vertically = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Order = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Order_BringToFront = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Order_BringForward = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Format_Order_SendToBack = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Order_SendBackward = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Format_Image = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Image_Crop = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Image_Corrections = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Image_TransparentColor = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator37 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Format_Image_Reset = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Image_Reset_Crop = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Image_Reset_Corrections = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Format_Image_Reset_TransparentColor = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Help = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Help_Updates = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Help_BuyMeACoffee = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator28 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Help_About = new System.Windows.Forms.ToolStripMenuItem();
			this.cmbLanguages = new Privivan.Ui.Forms.ToolStripCultureComboBox();
			this.tsTop = new System.Windows.Forms.ToolStrip();
			this.tsTop_File_New = new System.Windows.Forms.ToolStripButton();
			this.tsTop_File_Open = new System.Windows.Forms.ToolStripButton();
			this.tsTop_File_Save = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsTop_Edit_Cut = new System.Windows.Forms.ToolStripButton();
			this.tsTop_Edit_Copy = new System.Windows.Forms.ToolStripButton();
			this.tsTop_Edit_Paste = new System.Windows.Forms.ToolStripButton();
			this.tsTop_Edit_Delete = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.tsTop_Edit_Undo = new System.Windows.Forms.ToolStripButton();
			this.tsTop_Edit_Redo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator46 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdAutoScaleText = new System.Windows.Forms.ToolStripButton();
			this.cmdFloatingText = new System.Windows.Forms.ToolStripButton();
			this.cmdShowGrid = new System.Windows.Forms.ToolStripButton();
			this.cmdShowRuler = new System.Windows.Forms.ToolStripButton();
			this.cmdShowGuides = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdCropImage = new System.Windows.Forms.ToolStripButton();
			this.cmdImageCorrections = new System.Windows.Forms.ToolStripButton();
			this.cmdImageTransparentColor = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdBringToFront = new System.Windows.Forms.ToolStripButton();
			this.cmdBringForward = new System.Windows.Forms.ToolStripButton();
			this.cmdSendToBack = new System.Windows.Forms.ToolStripButton();
			this.cmdSendBackward = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdAlignLeft = new System.Windows.Forms.ToolStripButton();
			this.cmdAlignCenter = new System.Windows.Forms.ToolStripButton();
			this.cmdAlignRight = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdAlignTop = new System.Windows.Forms.ToolStripButton();
			this.cmdAlignMiddle = new System.Windows.Forms.ToolStripButton();
			this.cmdAlignBottom = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdDistributeHorizontally = new System.Windows.Forms.ToolStripButton();
			this.cmdDistributeVertically = new System.Windows.Forms.ToolStripButton();
			this.tsStatus = new System.Windows.Forms.StatusStrip();
			this.cmdBuyMeACoffee = new System.Windows.Forms.ToolStripButton();
			this.objBuyMeACoffeeSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.lblProgress = new System.Windows.Forms.ToolStripStatusLabel();
			this.pbProgress = new System.Windows.Forms.ToolStripProgressBar();
			this.lblSelectedItems = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.cmdZoomOut = new Privivan.Ui.Forms.ToolStripAutoRepeatButton();
			this.objZoomSlider = new Privivan.Diagram.ToolStripZoomSlider();
			this.cmdZoomIn = new Privivan.Ui.Forms.ToolStripAutoRepeatButton();
			this.cmbZoom = new Privivan.Diagram.ToolStripZoomComboBox();
			this.resourceStrings = new Privivan.Ui.Forms.ResourceStringContainer(this.components);
			this.resSaveChanges = new Privivan.Ui.Forms.ResourceString();
			this.resSaveChangesCaption = new Privivan.Ui.Forms.ResourceString();
			this.resSaving = new Privivan.Ui.Forms.ResourceString();
			this.tsToolbox = new System.Windows.Forms.ToolStrip();
			this.cmdSelect = new Privivan.Ui.Forms.ToolStripGroupToggleButton();
			this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdNewImage = new Privivan.Ui.Forms.ToolStripGroupToggleButton();
			this.cmdNewTiles = new Privivan.Ui.Forms.ToolStripGroupToggleButton();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.objCanvasControl = new Belribex.ImagePrint.Client.Application.DiagramShapeCanvasControl();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.objNavigationControl = new Privivan.Diagram.ShapePreviewControl();
			this.objNavigationHeader = new Privivan.Ui.Forms.VSHeader();
			this.objPropertyGrid = new Privivan.Ui.Forms.UIPropertyGrid();
			this.objPropertiesHeader = new Privivan.Ui.Forms.VSHeader();
			this.mnuContainer = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuContainer_Paste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuContainer_Insert = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuContainer_Insert_Image = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuContainer_Insert_Tiles = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuShape_Cut = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Copy = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Paste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Image_Crop = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Image_Corrections = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Image_TransparentColor = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Image_Reset = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Image_Reset_Crop = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Image_Reset_Corrections = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Image_Reset_TransparentColor = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Grouping = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Grouping_Group = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Grouping_Ungroup = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Grouping_UngroupAll = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align_Left = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align_Center = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align_Right = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Align_Top = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align_Middle = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align_Bottom = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator35 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Align_Distribute_Horizontally = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Align_Distribute_Vertically = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Order = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Order_BringToFront = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Order_BringForward = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Order_SendToBack = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Order_SendBackward = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Insert = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Insert_Image = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShape_Insert_Tiles = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Properties = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShape_Delete = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain.SuspendLayout();
			this.tsTop.SuspendLayout();
			this.tsStatus.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.objZoomSlider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resourceStrings)).BeginInit();
			this.tsToolbox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.objCanvasControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.objNavigationControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.objNavigationHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.objPropertiesHeader)).BeginInit();
			this.mnuContainer.SuspendLayout();
			this.mnuShape.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File,
            this.mnuMain_Edit,
            this.mnuMain_View,
            this.insertToolStripMenuItem,
            this.mnuMain_Format,
            this.mnuMain_Help,
            this.cmbLanguages});
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.ShowItemToolTips = true;
			this.mnuMain.Size = new System.Drawing.Size(800, 24);
			this.mnuMain.TabIndex = 1;
			this.mnuMain.Text = "menuStrip1";
			// 
			// mnuMain_File
			// 
			this.mnuMain_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File_New,
            this.mnuMain_File_Open,
            this.toolStripSeparator9,
            this.mnuMain_File_Save,
            this.mnuMain_File_SaveAs,
            this.toolStripSeparator45,
            this.mnuMain_File_PageSetup,
            this.mnuMain_File_Print,
            this.toolStripSeparator38,
            this.mnuMain_File_Export,
            this.toolStripSeparator2,
            this.mnuMain_File_Options,
            this.toolStripSeparator1,
            this.mnuMain_File_Exit});
			this.mnuMain_File.Name = "mnuMain_File";
			this.mnuMain_File.Size = new System.Drawing.Size(37, 20);
			this.mnuMain_File.Text = "&File";
			// 
			// mnuMain_File_New
			// 
			this.mnuMain_File_New.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.blue_document_text_image;
			this.mnuMain_File_New.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_New.Name = "mnuMain_File_New";
			this.mnuMain_File_New.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.mnuMain_File_New.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_New.Text = "&New";
			this.mnuMain_File_New.Click += new System.EventHandler(this.mnuMain_File_New_Click);
			// 
			// mnuMain_File_Open
			// 
			this.mnuMain_File_Open.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.folder_open_image;
			this.mnuMain_File_Open.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Open.Name = "mnuMain_File_Open";
			this.mnuMain_File_Open.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.mnuMain_File_Open.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_Open.Text = "&Open...";
			this.mnuMain_File_Open.Click += new System.EventHandler(this.mnuMain_File_Open_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(192, 6);
			// 
			// mnuMain_File_Save
			// 
			this.mnuMain_File_Save.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.disk;
			this.mnuMain_File_Save.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Save.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_File_Save.MergeIndex = 0;
			this.mnuMain_File_Save.Name = "mnuMain_File_Save";
			this.mnuMain_File_Save.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.mnuMain_File_Save.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_Save.Text = "&Save";
			this.mnuMain_File_Save.Click += new System.EventHandler(this.mnuMain_File_Save_Click);
			// 
			// mnuMain_File_SaveAs
			// 
			this.mnuMain_File_SaveAs.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.disk_multiple;
			this.mnuMain_File_SaveAs.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_SaveAs.Name = "mnuMain_File_SaveAs";
			this.mnuMain_File_SaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
						| System.Windows.Forms.Keys.S)));
			this.mnuMain_File_SaveAs.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_SaveAs.Text = "Save &As...";
			this.mnuMain_File_SaveAs.Click += new System.EventHandler(this.mnuMain_File_SaveAs_Click);
			// 
			// toolStripSeparator45
			// 
			this.toolStripSeparator45.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.toolStripSeparator45.MergeIndex = 7;
			this.toolStripSeparator45.Name = "toolStripSeparator45";
			this.toolStripSeparator45.Size = new System.Drawing.Size(192, 6);
			// 
			// mnuMain_File_PageSetup
			// 
			this.mnuMain_File_PageSetup.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.document_list;
			this.mnuMain_File_PageSetup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_PageSetup.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_File_PageSetup.MergeIndex = 8;
			this.mnuMain_File_PageSetup.Name = "mnuMain_File_PageSetup";
			this.mnuMain_File_PageSetup.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_PageSetup.Text = "Page Set&up...";
			this.mnuMain_File_PageSetup.Click += new System.EventHandler(this.mnuMain_File_PageSetup_Click);
			// 
			// mnuMain_File_Print
			// 
			this.mnuMain_File_Print.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.printer;
			this.mnuMain_File_Print.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Print.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_File_Print.MergeIndex = 9;
			this.mnuMain_File_Print.Name = "mnuMain_File_Print";
			this.mnuMain_File_Print.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
			this.mnuMain_File_Print.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_Print.Text = "&Print...";
			this.mnuMain_File_Print.Click += new System.EventHandler(this.mnuMain_File_Print_Click);
			// 
			// toolStripSeparator38
			// 
			this.toolStripSeparator38.Name = "toolStripSeparator38";
			this.toolStripSeparator38.Size = new System.Drawing.Size(192, 6);
			// 
			// mnuMain_File_Export
			// 
			this.mnuMain_File_Export.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File_Export_Pdf});
			this.mnuMain_File_Export.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image_export;
			this.mnuMain_File_Export.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Export.Name = "mnuMain_File_Export";
			this.mnuMain_File_Export.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_Export.Text = "E&xport";
			// 
			// mnuMain_File_Export_Pdf
			// 
			this.mnuMain_File_Export_Pdf.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.document_pdf;
			this.mnuMain_File_Export_Pdf.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Export_Pdf.Name = "mnuMain_File_Export_Pdf";
			this.mnuMain_File_Export_Pdf.Size = new System.Drawing.Size(191, 22);
			this.mnuMain_File_Export_Pdf.Text = "Create &PDF Document";
			this.mnuMain_File_Export_Pdf.Click += new System.EventHandler(this.mnuMain_File_Export_Pdf_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(192, 6);
			// 
			// mnuMain_File_Options
			// 
			this.mnuMain_File_Options.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cog;
			this.mnuMain_File_Options.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Options.Name = "mnuMain_File_Options";
			this.mnuMain_File_Options.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_Options.Text = "&Options...";
			this.mnuMain_File_Options.Click += new System.EventHandler(this.mnuMain_File_Options_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(192, 6);
			// 
			// mnuMain_File_Exit
			// 
			this.mnuMain_File_Exit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_File_Exit.Name = "mnuMain_File_Exit";
			this.mnuMain_File_Exit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
			this.mnuMain_File_Exit.Size = new System.Drawing.Size(195, 22);
			this.mnuMain_File_Exit.Text = "&Exit";
			this.mnuMain_File_Exit.Click += new System.EventHandler(this.mnuMain_File_Exit_Click);
			// 
			// mnuMain_Edit
			// 
			this.mnuMain_Edit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Edit_Undo,
            this.mnuMain_Edit_Redo,
            this.toolStripSeparator6,
            this.mnuMain_Edit_Cut,
            this.mnuMain_Edit_Copy,
            this.mnuMain_Edit_Paste,
            this.mnuMain_Edit_PasteSpecial,
            this.toolStripSeparator7,
            this.mnuMain_Edit_Delete,
            this.toolStripSeparator14,
            this.mnuMain_Edit_Select});
			this.mnuMain_Edit.Name = "mnuMain_Edit";
			this.mnuMain_Edit.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.mnuMain_Edit.Size = new System.Drawing.Size(39, 20);
			this.mnuMain_Edit.Text = "&Edit";
			this.mnuMain_Edit.DropDownOpening += new System.EventHandler(this.mnuMain_Edit_DropDownOpening);
			// 
			// mnuMain_Edit_Undo
			// 
			this.mnuMain_Edit_Undo.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.arrow_undo;
			this.mnuMain_Edit_Undo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Undo.Name = "mnuMain_Edit_Undo";
			this.mnuMain_Edit_Undo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
			this.mnuMain_Edit_Undo.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Undo.Text = "&Undo";
			this.mnuMain_Edit_Undo.Click += new System.EventHandler(this.mnuMain_Edit_Undo_Click);
			// 
			// mnuMain_Edit_Redo
			// 
			this.mnuMain_Edit_Redo.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.arrow_redo;
			this.mnuMain_Edit_Redo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Redo.Name = "mnuMain_Edit_Redo";
			this.mnuMain_Edit_Redo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.mnuMain_Edit_Redo.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Redo.Text = "&Redo";
			this.mnuMain_Edit_Redo.Click += new System.EventHandler(this.mnuMain_Edit_Redo_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(148, 6);
			// 
			// mnuMain_Edit_Cut
			// 
			this.mnuMain_Edit_Cut.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cut;
			this.mnuMain_Edit_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Cut.Name = "mnuMain_Edit_Cut";
			this.mnuMain_Edit_Cut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
			this.mnuMain_Edit_Cut.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Cut.Text = "Cut";
			this.mnuMain_Edit_Cut.Click += new System.EventHandler(this.mnuMain_Edit_Cut_Click);
			// 
			// mnuMain_Edit_Copy
			// 
			this.mnuMain_Edit_Copy.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_copy;
			this.mnuMain_Edit_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Copy.Name = "mnuMain_Edit_Copy";
			this.mnuMain_Edit_Copy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
			this.mnuMain_Edit_Copy.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Copy.Text = "&Copy";
			this.mnuMain_Edit_Copy.Click += new System.EventHandler(this.mnuMain_Edit_Copy_Click);
			// 
			// mnuMain_Edit_Paste
			// 
			this.mnuMain_Edit_Paste.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_paste;
			this.mnuMain_Edit_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Paste.Name = "mnuMain_Edit_Paste";
			this.mnuMain_Edit_Paste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
			this.mnuMain_Edit_Paste.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Paste.Text = "&Paste";
			this.mnuMain_Edit_Paste.Click += new System.EventHandler(this.mnuMain_Edit_Paste_Click);
			// 
			// mnuMain_Edit_PasteSpecial
			// 
			this.mnuMain_Edit_PasteSpecial.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_PasteSpecial.Name = "mnuMain_Edit_PasteSpecial";
			this.mnuMain_Edit_PasteSpecial.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_PasteSpecial.Text = "Paste &Special...";
			this.mnuMain_Edit_PasteSpecial.Click += new System.EventHandler(this.mnuMain_Edit_PasteSpecial_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(148, 6);
			// 
			// mnuMain_Edit_Delete
			// 
			this.mnuMain_Edit_Delete.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cross;
			this.mnuMain_Edit_Delete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Delete.Name = "mnuMain_Edit_Delete";
			this.mnuMain_Edit_Delete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.mnuMain_Edit_Delete.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Delete.Text = "Delete";
			this.mnuMain_Edit_Delete.Click += new System.EventHandler(this.mnuMain_Edit_Delete_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			this.toolStripSeparator14.Size = new System.Drawing.Size(148, 6);
			// 
			// mnuMain_Edit_Select
			// 
			this.mnuMain_Edit_Select.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Edit_Select_All,
            this.toolStripSeparator36,
            this.mnuMain_Edit_Select_Images,
            this.mnuMain_Edit_Select_Tiles});
			this.mnuMain_Edit_Select.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Select.Name = "mnuMain_Edit_Select";
			this.mnuMain_Edit_Select.Size = new System.Drawing.Size(151, 22);
			this.mnuMain_Edit_Select.Text = "&Select";
			// 
			// mnuMain_Edit_Select_All
			// 
			this.mnuMain_Edit_Select_All.Name = "mnuMain_Edit_Select_All";
			this.mnuMain_Edit_Select_All.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
			this.mnuMain_Edit_Select_All.Size = new System.Drawing.Size(130, 22);
			this.mnuMain_Edit_Select_All.Text = "&All";
			this.mnuMain_Edit_Select_All.Click += new System.EventHandler(this.mnuMain_Edit_Select_All_Click);
			// 
			// toolStripSeparator36
			// 
			this.toolStripSeparator36.Name = "toolStripSeparator36";
			this.toolStripSeparator36.Size = new System.Drawing.Size(127, 6);
			// 
			// mnuMain_Edit_Select_Images
			// 
			this.mnuMain_Edit_Select_Images.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image;
			this.mnuMain_Edit_Select_Images.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Select_Images.Name = "mnuMain_Edit_Select_Images";
			this.mnuMain_Edit_Select_Images.Size = new System.Drawing.Size(130, 22);
			this.mnuMain_Edit_Select_Images.Text = "&Images";
			this.mnuMain_Edit_Select_Images.Click += new System.EventHandler(this.mnuMain_Edit_Select_Images_Click);
			// 
			// mnuMain_Edit_Select_Tiles
			// 
			this.mnuMain_Edit_Select_Tiles.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ThumbnailViewHS;
			this.mnuMain_Edit_Select_Tiles.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Edit_Select_Tiles.Name = "mnuMain_Edit_Select_Tiles";
			this.mnuMain_Edit_Select_Tiles.Size = new System.Drawing.Size(130, 22);
			this.mnuMain_Edit_Select_Tiles.Text = "&Tiles";
			this.mnuMain_Edit_Select_Tiles.Click += new System.EventHandler(this.mnuMain_Edit_Select_Tiles_Click);
			// 
			// mnuMain_View
			// 
			this.mnuMain_View.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_View_Toolbar,
            this.mnuMain_View_Statusbar,
            this.toolStripSeparator17,
            this.mnuMain_View_AutoScaleText,
            this.mnuMain_View_FloatingText,
            this.toolStripSeparator15,
            this.mnuMain_View_ShowGrid,
            this.mnuMain_View_ShowRuler,
            this.mnuMain_View_ShowGuides,
            this.toolStripSeparator16,
            this.mnuMain_View_Properties});
			this.mnuMain_View.Name = "mnuMain_View";
			this.mnuMain_View.Size = new System.Drawing.Size(44, 20);
			this.mnuMain_View.Text = "&View";
			// 
			// mnuMain_View_Toolbar
			// 
			this.mnuMain_View_Toolbar.Checked = true;
			this.mnuMain_View_Toolbar.CheckOnClick = true;
			this.mnuMain_View_Toolbar.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuMain_View_Toolbar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_Toolbar.Name = "mnuMain_View_Toolbar";
			this.mnuMain_View_Toolbar.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_Toolbar.Text = "Toolbar";
			this.mnuMain_View_Toolbar.Click += new System.EventHandler(this.mnuMain_View_Toolbar_Click);
			// 
			// mnuMain_View_Statusbar
			// 
			this.mnuMain_View_Statusbar.Checked = true;
			this.mnuMain_View_Statusbar.CheckOnClick = true;
			this.mnuMain_View_Statusbar.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuMain_View_Statusbar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_Statusbar.Name = "mnuMain_View_Statusbar";
			this.mnuMain_View_Statusbar.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_Statusbar.Text = "Statusbar";
			this.mnuMain_View_Statusbar.Click += new System.EventHandler(this.mnuMain_View_Statusbar_Click);
			// 
			// toolStripSeparator17
			// 
			this.toolStripSeparator17.Name = "toolStripSeparator17";
			this.toolStripSeparator17.Size = new System.Drawing.Size(151, 6);
			// 
			// mnuMain_View_AutoScaleText
			// 
			this.mnuMain_View_AutoScaleText.CheckOnClick = true;
			this.mnuMain_View_AutoScaleText.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.CenterAcrossHS;
			this.mnuMain_View_AutoScaleText.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_AutoScaleText.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_View_AutoScaleText.MergeIndex = 0;
			this.mnuMain_View_AutoScaleText.Name = "mnuMain_View_AutoScaleText";
			this.mnuMain_View_AutoScaleText.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_AutoScaleText.Text = "&Auto Scale Text";
			this.mnuMain_View_AutoScaleText.Visible = false;
			this.mnuMain_View_AutoScaleText.Click += new System.EventHandler(this.mnuMain_View_AutoScaleText_Click);
			// 
			// mnuMain_View_FloatingText
			// 
			this.mnuMain_View_FloatingText.CheckOnClick = true;
			this.mnuMain_View_FloatingText.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.CanvasScaleHS;
			this.mnuMain_View_FloatingText.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_FloatingText.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_View_FloatingText.MergeIndex = 1;
			this.mnuMain_View_FloatingText.Name = "mnuMain_View_FloatingText";
			this.mnuMain_View_FloatingText.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_FloatingText.Text = "&Floating Text";
			this.mnuMain_View_FloatingText.Visible = false;
			this.mnuMain_View_FloatingText.Click += new System.EventHandler(this.mnuMain_View_FloatingText_Click);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.toolStripSeparator15.MergeIndex = 2;
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			this.toolStripSeparator15.Size = new System.Drawing.Size(151, 6);
			this.toolStripSeparator15.Visible = false;
			// 
			// mnuMain_View_ShowGrid
			// 
			this.mnuMain_View_ShowGrid.Checked = true;
			this.mnuMain_View_ShowGrid.CheckOnClick = true;
			this.mnuMain_View_ShowGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuMain_View_ShowGrid.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ShowGridlines2HS;
			this.mnuMain_View_ShowGrid.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_ShowGrid.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_View_ShowGrid.MergeIndex = 3;
			this.mnuMain_View_ShowGrid.Name = "mnuMain_View_ShowGrid";
			this.mnuMain_View_ShowGrid.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_ShowGrid.Text = "Show &Grid";
			this.mnuMain_View_ShowGrid.Click += new System.EventHandler(this.mnuMain_View_ShowGrid_Click);
			// 
			// mnuMain_View_ShowRuler
			// 
			this.mnuMain_View_ShowRuler.Checked = true;
			this.mnuMain_View_ShowRuler.CheckOnClick = true;
			this.mnuMain_View_ShowRuler.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuMain_View_ShowRuler.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.RulerHS;
			this.mnuMain_View_ShowRuler.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_ShowRuler.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_View_ShowRuler.MergeIndex = 4;
			this.mnuMain_View_ShowRuler.Name = "mnuMain_View_ShowRuler";
			this.mnuMain_View_ShowRuler.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_ShowRuler.Text = "Show &Ruler";
			this.mnuMain_View_ShowRuler.Click += new System.EventHandler(this.mnuMain_View_ShowRuler_Click);
			// 
			// mnuMain_View_ShowGuides
			// 
			this.mnuMain_View_ShowGuides.Checked = true;
			this.mnuMain_View_ShowGuides.CheckOnClick = true;
			this.mnuMain_View_ShowGuides.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuMain_View_ShowGuides.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.guide;
			this.mnuMain_View_ShowGuides.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_ShowGuides.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_View_ShowGuides.MergeIndex = 5;
			this.mnuMain_View_ShowGuides.Name = "mnuMain_View_ShowGuides";
			this.mnuMain_View_ShowGuides.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_ShowGuides.Text = "Show &Guides";
			this.mnuMain_View_ShowGuides.Click += new System.EventHandler(this.mnuMain_View_ShowGuides_Click);
			// 
			// toolStripSeparator16
			// 
			this.toolStripSeparator16.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.toolStripSeparator16.MergeIndex = 6;
			this.toolStripSeparator16.Name = "toolStripSeparator16";
			this.toolStripSeparator16.Size = new System.Drawing.Size(151, 6);
			this.toolStripSeparator16.Visible = false;
			// 
			// mnuMain_View_Properties
			// 
			this.mnuMain_View_Properties.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.PropertiesHS;
			this.mnuMain_View_Properties.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_View_Properties.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_View_Properties.MergeIndex = 7;
			this.mnuMain_View_Properties.Name = "mnuMain_View_Properties";
			this.mnuMain_View_Properties.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_View_Properties.Text = "&Properties...";
			this.mnuMain_View_Properties.Visible = false;
			this.mnuMain_View_Properties.Click += new System.EventHandler(this.mnuMain_View_Properties_Click);
			// 
			// insertToolStripMenuItem
			// 
			this.insertToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Insert_Image,
            this.mnuMain_Insert_Tiles});
			this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
			this.insertToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
			this.insertToolStripMenuItem.Text = "&Insert";
			// 
			// mnuMain_Insert_Image
			// 
			this.mnuMain_Insert_Image.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image;
			this.mnuMain_Insert_Image.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Insert_Image.Name = "mnuMain_Insert_Image";
			this.mnuMain_Insert_Image.Size = new System.Drawing.Size(107, 22);
			this.mnuMain_Insert_Image.Text = "&Image";
			this.mnuMain_Insert_Image.Click += new System.EventHandler(this.mnuMain_Insert_Image_Click);
			// 
			// mnuMain_Insert_Tiles
			// 
			this.mnuMain_Insert_Tiles.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ThumbnailViewHS;
			this.mnuMain_Insert_Tiles.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Insert_Tiles.Name = "mnuMain_Insert_Tiles";
			this.mnuMain_Insert_Tiles.Size = new System.Drawing.Size(107, 22);
			this.mnuMain_Insert_Tiles.Text = "&Tiles";
			this.mnuMain_Insert_Tiles.Click += new System.EventHandler(this.mnuMain_Insert_Tiles_Click);
			// 
			// mnuMain_Format
			// 
			this.mnuMain_Format.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Format_Align,
            this.mnuMain_Format_Order,
            this.toolStripSeparator32,
            this.mnuMain_Format_Image});
			this.mnuMain_Format.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format.MergeIndex = 5;
			this.mnuMain_Format.Name = "mnuMain_Format";
			this.mnuMain_Format.Size = new System.Drawing.Size(57, 20);
			this.mnuMain_Format.Text = "&Format";
			// 
			// mnuMain_Format_Align
			// 
			this.mnuMain_Format_Align.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Format_Align_Left,
            this.mnuMain_Format_Align_Center,
            this.mnuMain_Format_Align_Right,
            this.toolStripSeparator18,
            this.mnuMain_Format_Align_Top,
            this.mnuMain_Format_Align_Middle,
            this.mnuMain_Format_Align_Bottom,
            this.toolStripSeparator34,
            this.mnuMain_Format_Align_Distribute_Horizontally,
            this.mnuMain_Format_Align_Distribute_Vertically});
			this.mnuMain_Format_Align.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align.MergeIndex = 0;
			this.mnuMain_Format_Align.Name = "mnuMain_Format_Align";
			this.mnuMain_Format_Align.Size = new System.Drawing.Size(107, 22);
			this.mnuMain_Format_Align.Text = "&Align";
			// 
			// mnuMain_Format_Align_Left
			// 
			this.mnuMain_Format_Align_Left.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsLeftHS;
			this.mnuMain_Format_Align_Left.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Left.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align_Left.MergeIndex = 0;
			this.mnuMain_Format_Align_Left.Name = "mnuMain_Format_Align_Left";
			this.mnuMain_Format_Align_Left.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Left.Text = "&Left";
			this.mnuMain_Format_Align_Left.Click += new System.EventHandler(this.mnuMain_Format_Align_Left_Click);
			// 
			// mnuMain_Format_Align_Center
			// 
			this.mnuMain_Format_Align_Center.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsCenteredHorizontalHS;
			this.mnuMain_Format_Align_Center.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Center.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align_Center.MergeIndex = 1;
			this.mnuMain_Format_Align_Center.Name = "mnuMain_Format_Align_Center";
			this.mnuMain_Format_Align_Center.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Center.Text = "&Center";
			this.mnuMain_Format_Align_Center.Click += new System.EventHandler(this.mnuMain_Format_Align_Center_Click);
			// 
			// mnuMain_Format_Align_Right
			// 
			this.mnuMain_Format_Align_Right.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsRightHS;
			this.mnuMain_Format_Align_Right.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Right.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align_Right.MergeIndex = 2;
			this.mnuMain_Format_Align_Right.Name = "mnuMain_Format_Align_Right";
			this.mnuMain_Format_Align_Right.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Right.Text = "&Right";
			this.mnuMain_Format_Align_Right.Click += new System.EventHandler(this.mnuMain_Format_Align_Right_Click);
			// 
			// toolStripSeparator18
			// 
			this.toolStripSeparator18.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.toolStripSeparator18.MergeIndex = 3;
			this.toolStripSeparator18.Name = "toolStripSeparator18";
			this.toolStripSeparator18.Size = new System.Drawing.Size(189, 6);
			// 
			// mnuMain_Format_Align_Top
			// 
			this.mnuMain_Format_Align_Top.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsTopHS;
			this.mnuMain_Format_Align_Top.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Top.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align_Top.MergeIndex = 4;
			this.mnuMain_Format_Align_Top.Name = "mnuMain_Format_Align_Top";
			this.mnuMain_Format_Align_Top.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Top.Text = "&Top";
			this.mnuMain_Format_Align_Top.Click += new System.EventHandler(this.mnuMain_Format_Align_Top_Click);
			// 
			// mnuMain_Format_Align_Middle
			// 
			this.mnuMain_Format_Align_Middle.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsCenteredVerticalHS;
			this.mnuMain_Format_Align_Middle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Middle.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align_Middle.MergeIndex = 5;
			this.mnuMain_Format_Align_Middle.Name = "mnuMain_Format_Align_Middle";
			this.mnuMain_Format_Align_Middle.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Middle.Text = "&Middle";
			this.mnuMain_Format_Align_Middle.Click += new System.EventHandler(this.mnuMain_Format_Align_Middle_Click);
			// 
			// mnuMain_Format_Align_Bottom
			// 
			this.mnuMain_Format_Align_Bottom.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsBottomHS;
			this.mnuMain_Format_Align_Bottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Bottom.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Align_Bottom.MergeIndex = 6;
			this.mnuMain_Format_Align_Bottom.Name = "mnuMain_Format_Align_Bottom";
			this.mnuMain_Format_Align_Bottom.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Bottom.Text = "&Bottom";
			this.mnuMain_Format_Align_Bottom.Click += new System.EventHandler(this.mnuMain_Format_Align_Bottom_Click);
			// 
			// toolStripSeparator34
			// 
			this.toolStripSeparator34.Name = "toolStripSeparator34";
			this.toolStripSeparator34.Size = new System.Drawing.Size(189, 6);
			// 
			// mnuMain_Format_Align_Distribute_Horizontally
			// 
			this.mnuMain_Format_Align_Distribute_Horizontally.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.Distribute_Horizontally;
			this.mnuMain_Format_Align_Distribute_Horizontally.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Distribute_Horizontally.Name = "mnuMain_Format_Align_Distribute_Horizontally";
			this.mnuMain_Format_Align_Distribute_Horizontally.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Distribute_Horizontally.Text = "Distribute &Horizontally";
			this.mnuMain_Format_Align_Distribute_Horizontally.Click += new System.EventHandler(this.mnuMain_Format_Align_Distribute_Horizontally_Click);
			// 
			// mnuMain_Format_Align_Distribute_Vertically
			// 
			this.mnuMain_Format_Align_Distribute_Vertically.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.Distribute_Vertically;
			this.mnuMain_Format_Align_Distribute_Vertically.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Align_Distribute_Vertically.Name = "mnuMain_Format_Align_Distribute_Vertically";
			this.mnuMain_Format_Align_Distribute_Vertically.Size = new System.Drawing.Size(192, 22);
			this.mnuMain_Format_Align_Distribute_Vertically.Text = "Distribute &Vertically";
			this.mnuMain_Format_Align_Distribute_Vertically.Click += new System.EventHandler(this.mnuMain_Format_Align_Distribute_Vertically_Click);
			// 
			// mnuMain_Format_Order
			// 
			this.mnuMain_Format_Order.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Format_Order_BringToFront,
            this.mnuMain_Format_Order_BringForward,
            this.toolStripSeparator19,
            this.mnuMain_Format_Order_SendToBack,
            this.mnuMain_Format_Order_SendBackward});
			this.mnuMain_Format_Order.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Order.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Order.MergeIndex = 1;
			this.mnuMain_Format_Order.Name = "mnuMain_Format_Order";
			this.mnuMain_Format_Order.Size = new System.Drawing.Size(107, 22);
			this.mnuMain_Format_Order.Text = "&Order";
			// 
			// mnuMain_Format_Order_BringToFront
			// 
			this.mnuMain_Format_Order_BringToFront.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.BringToFrontHS;
			this.mnuMain_Format_Order_BringToFront.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Order_BringToFront.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Order_BringToFront.MergeIndex = 0;
			this.mnuMain_Format_Order_BringToFront.Name = "mnuMain_Format_Order_BringToFront";
			this.mnuMain_Format_Order_BringToFront.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_Format_Order_BringToFront.Text = "Bring to &Front";
			this.mnuMain_Format_Order_BringToFront.Click += new System.EventHandler(this.mnuMain_Format_Order_BringToFront_Click);
			// 
			// mnuMain_Format_Order_BringForward
			// 
			this.mnuMain_Format_Order_BringForward.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.BringForwardHS;
			this.mnuMain_Format_Order_BringForward.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Order_BringForward.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Order_BringForward.MergeIndex = 1;
			this.mnuMain_Format_Order_BringForward.Name = "mnuMain_Format_Order_BringForward";
			this.mnuMain_Format_Order_BringForward.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_Format_Order_BringForward.Text = "Bring Forward";
			this.mnuMain_Format_Order_BringForward.Click += new System.EventHandler(this.mnuMain_Format_Order_BringForward_Click);
			// 
			// toolStripSeparator19
			// 
			this.toolStripSeparator19.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.toolStripSeparator19.MergeIndex = 2;
			this.toolStripSeparator19.Name = "toolStripSeparator19";
			this.toolStripSeparator19.Size = new System.Drawing.Size(151, 6);
			// 
			// mnuMain_Format_Order_SendToBack
			// 
			this.mnuMain_Format_Order_SendToBack.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.SendToBackHS;
			this.mnuMain_Format_Order_SendToBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Order_SendToBack.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Order_SendToBack.MergeIndex = 3;
			this.mnuMain_Format_Order_SendToBack.Name = "mnuMain_Format_Order_SendToBack";
			this.mnuMain_Format_Order_SendToBack.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_Format_Order_SendToBack.Text = "Send to &Back";
			this.mnuMain_Format_Order_SendToBack.Click += new System.EventHandler(this.mnuMain_Format_Order_SendToBack_Click);
			// 
			// mnuMain_Format_Order_SendBackward
			// 
			this.mnuMain_Format_Order_SendBackward.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.SendBackwardHS;
			this.mnuMain_Format_Order_SendBackward.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Order_SendBackward.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuMain_Format_Order_SendBackward.MergeIndex = 4;
			this.mnuMain_Format_Order_SendBackward.Name = "mnuMain_Format_Order_SendBackward";
			this.mnuMain_Format_Order_SendBackward.Size = new System.Drawing.Size(154, 22);
			this.mnuMain_Format_Order_SendBackward.Text = "Send Backward";
			this.mnuMain_Format_Order_SendBackward.Click += new System.EventHandler(this.mnuMain_Format_Order_SendBackward_Click);
			// 
			// toolStripSeparator32
			// 
			this.toolStripSeparator32.Name = "toolStripSeparator32";
			this.toolStripSeparator32.Size = new System.Drawing.Size(104, 6);
			// 
			// mnuMain_Format_Image
			// 
			this.mnuMain_Format_Image.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Format_Image_Crop,
            this.mnuMain_Format_Image_Corrections,
            this.mnuMain_Format_Image_TransparentColor,
            this.toolStripSeparator37,
            this.mnuMain_Format_Image_Reset});
			this.mnuMain_Format_Image.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image.Name = "mnuMain_Format_Image";
			this.mnuMain_Format_Image.Size = new System.Drawing.Size(107, 22);
			this.mnuMain_Format_Image.Text = "&Image";
			// 
			// mnuMain_Format_Image_Crop
			// 
			this.mnuMain_Format_Image_Crop.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image_crop;
			this.mnuMain_Format_Image_Crop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_Crop.Name = "mnuMain_Format_Image_Crop";
			this.mnuMain_Format_Image_Crop.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_Crop.Text = "&Crop";
			this.mnuMain_Format_Image_Crop.Click += new System.EventHandler(this.mnuMain_Format_Image_Crop_Click);
			// 
			// mnuMain_Format_Image_Corrections
			// 
			this.mnuMain_Format_Image_Corrections.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.palette_paint_brush;
			this.mnuMain_Format_Image_Corrections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_Corrections.Name = "mnuMain_Format_Image_Corrections";
			this.mnuMain_Format_Image_Corrections.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_Corrections.Text = "&Corrections";
			this.mnuMain_Format_Image_Corrections.Click += new System.EventHandler(this.mnuMain_Format_Image_Corrections_Click);
			// 
			// mnuMain_Format_Image_TransparentColor
			// 
			this.mnuMain_Format_Image_TransparentColor.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.pipette_color;
			this.mnuMain_Format_Image_TransparentColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_TransparentColor.Name = "mnuMain_Format_Image_TransparentColor";
			this.mnuMain_Format_Image_TransparentColor.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_TransparentColor.Text = "&Transparent Color";
			this.mnuMain_Format_Image_TransparentColor.Click += new System.EventHandler(this.mnuMain_Format_Image_TransparentColor_Click);
			// 
			// toolStripSeparator37
			// 
			this.toolStripSeparator37.Name = "toolStripSeparator37";
			this.toolStripSeparator37.Size = new System.Drawing.Size(164, 6);
			// 
			// mnuMain_Format_Image_Reset
			// 
			this.mnuMain_Format_Image_Reset.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Format_Image_Reset_Crop,
            this.mnuMain_Format_Image_Reset_Corrections,
            this.mnuMain_Format_Image_Reset_TransparentColor});
			this.mnuMain_Format_Image_Reset.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_Reset.Name = "mnuMain_Format_Image_Reset";
			this.mnuMain_Format_Image_Reset.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_Reset.Text = "&Reset";
			// 
			// mnuMain_Format_Image_Reset_Crop
			// 
			this.mnuMain_Format_Image_Reset_Crop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_Reset_Crop.Name = "mnuMain_Format_Image_Reset_Crop";
			this.mnuMain_Format_Image_Reset_Crop.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_Reset_Crop.Text = "&Crop";
			this.mnuMain_Format_Image_Reset_Crop.Click += new System.EventHandler(this.mnuMain_Format_Image_Reset_Crop_Click);
			// 
			// mnuMain_Format_Image_Reset_Corrections
			// 
			this.mnuMain_Format_Image_Reset_Corrections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_Reset_Corrections.Name = "mnuMain_Format_Image_Reset_Corrections";
			this.mnuMain_Format_Image_Reset_Corrections.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_Reset_Corrections.Text = "&Corrections";
			this.mnuMain_Format_Image_Reset_Corrections.Click += new System.EventHandler(this.mnuMain_Format_Image_Reset_Corrections_Click);
			// 
			// mnuMain_Format_Image_Reset_TransparentColor
			// 
			this.mnuMain_Format_Image_Reset_TransparentColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Format_Image_Reset_TransparentColor.Name = "mnuMain_Format_Image_Reset_TransparentColor";
			this.mnuMain_Format_Image_Reset_TransparentColor.Size = new System.Drawing.Size(167, 22);
			this.mnuMain_Format_Image_Reset_TransparentColor.Text = "&Transparent Color";
			this.mnuMain_Format_Image_Reset_TransparentColor.Click += new System.EventHandler(this.mnuMain_Format_Image_Reset_TransparentColor_Click);
			// 
			// mnuMain_Help
			// 
			this.mnuMain_Help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Help_Updates,
            this.toolStripSeparator5,
            this.mnuMain_Help_BuyMeACoffee,
            this.toolStripSeparator28,
            this.mnuMain_Help_About});
			this.mnuMain_Help.Name = "mnuMain_Help";
			this.mnuMain_Help.Size = new System.Drawing.Size(44, 20);
			this.mnuMain_Help.Text = "&Help";
			// 
			// mnuMain_Help_Updates
			// 
			this.mnuMain_Help_Updates.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.PublishPlanHS;
			this.mnuMain_Help_Updates.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Help_Updates.Name = "mnuMain_Help_Updates";
			this.mnuMain_Help_Updates.Size = new System.Drawing.Size(171, 22);
			this.mnuMain_Help_Updates.Text = "Check for Updates";
			this.mnuMain_Help_Updates.Visible = false;
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(168, 6);
			this.toolStripSeparator5.Visible = false;
			// 
			// mnuMain_Help_BuyMeACoffee
			// 
			this.mnuMain_Help_BuyMeACoffee.Image = global::Belribex.ImagePrint.Client.Application.Properties.Resources.Buy_me_a_coffee_16x16;
			this.mnuMain_Help_BuyMeACoffee.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Help_BuyMeACoffee.Name = "mnuMain_Help_BuyMeACoffee";
			this.mnuMain_Help_BuyMeACoffee.Size = new System.Drawing.Size(171, 22);
			this.mnuMain_Help_BuyMeACoffee.Text = "Buy me a &Coffee";
			this.mnuMain_Help_BuyMeACoffee.Visible = false;
			this.mnuMain_Help_BuyMeACoffee.Click += new System.EventHandler(this.mnuMain_Help_BuyMeACoffee_Click);
			// 
			// toolStripSeparator28
			// 
			this.toolStripSeparator28.Name = "toolStripSeparator28";
			this.toolStripSeparator28.Size = new System.Drawing.Size(168, 6);
			this.toolStripSeparator28.Visible = false;
			// 
			// mnuMain_Help_About
			// 
			this.mnuMain_Help_About.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.information;
			this.mnuMain_Help_About.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuMain_Help_About.Name = "mnuMain_Help_About";
			this.mnuMain_Help_About.Size = new System.Drawing.Size(171, 22);
			this.mnuMain_Help_About.Text = "&About...";
			this.mnuMain_Help_About.Click += new System.EventHandler(this.mnuMain_Help_About_Click);
			// 
			// cmbLanguages
			// 
			this.cmbLanguages.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmbLanguages.DropDownWidth = 240;
			this.cmbLanguages.Name = "cmbLanguages";
			this.cmbLanguages.Size = new System.Drawing.Size(240, 23);
			this.cmbLanguages.ToolTipText = "Select language";
			this.cmbLanguages.Visible = false;
			// 
			// tsTop
			// 
			this.tsTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsTop_File_New,
            this.tsTop_File_Open,
            this.tsTop_File_Save,
            this.toolStripSeparator4,
            this.tsTop_Edit_Cut,
            this.tsTop_Edit_Copy,
            this.tsTop_Edit_Paste,
            this.tsTop_Edit_Delete,
            this.toolStripSeparator10,
            this.tsTop_Edit_Undo,
            this.tsTop_Edit_Redo,
            this.toolStripSeparator3,
            this.cmdPrint,
            this.toolStripSeparator46,
            this.cmdAutoScaleText,
            this.cmdFloatingText,
            this.cmdShowGrid,
            this.cmdShowRuler,
            this.cmdShowGuides,
            this.toolStripSeparator31,
            this.cmdCropImage,
            this.cmdImageCorrections,
            this.cmdImageTransparentColor,
            this.toolStripSeparator11,
            this.cmdBringToFront,
            this.cmdBringForward,
            this.cmdSendToBack,
            this.cmdSendBackward,
            this.toolStripSeparator12,
            this.cmdAlignLeft,
            this.cmdAlignCenter,
            this.cmdAlignRight,
            this.toolStripSeparator13,
            this.cmdAlignTop,
            this.cmdAlignMiddle,
            this.cmdAlignBottom,
            this.toolStripSeparator33,
            this.cmdDistributeHorizontally,
            this.cmdDistributeVertically});
			this.tsTop.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.tsTop.Location = new System.Drawing.Point(0, 24);
			this.tsTop.Name = "tsTop";
			this.tsTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.tsTop.Size = new System.Drawing.Size(800, 25);
			this.tsTop.TabIndex = 2;
			// 
			// tsTop_File_New
			// 
			this.tsTop_File_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_File_New.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.document_text_image;
			this.tsTop_File_New.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_File_New.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_File_New.Name = "tsTop_File_New";
			this.tsTop_File_New.Size = new System.Drawing.Size(23, 22);
			this.tsTop_File_New.Text = "New";
			this.tsTop_File_New.ToolTipText = "New (Ctrl+N)";
			this.tsTop_File_New.Click += new System.EventHandler(this.mnuMain_File_New_Click);
			// 
			// tsTop_File_Open
			// 
			this.tsTop_File_Open.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_File_Open.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.folder_open_image;
			this.tsTop_File_Open.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_File_Open.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_File_Open.Name = "tsTop_File_Open";
			this.tsTop_File_Open.Size = new System.Drawing.Size(23, 22);
			this.tsTop_File_Open.Text = "Open";
			this.tsTop_File_Open.ToolTipText = "Open (Ctrl+O)";
			this.tsTop_File_Open.Click += new System.EventHandler(this.mnuMain_File_Open_Click);
			// 
			// tsTop_File_Save
			// 
			this.tsTop_File_Save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_File_Save.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.disk;
			this.tsTop_File_Save.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_File_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_File_Save.Name = "tsTop_File_Save";
			this.tsTop_File_Save.Size = new System.Drawing.Size(23, 22);
			this.tsTop_File_Save.Text = "Save";
			this.tsTop_File_Save.ToolTipText = "Save (Ctrl+S)";
			this.tsTop_File_Save.Click += new System.EventHandler(this.mnuMain_File_Save_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// tsTop_Edit_Cut
			// 
			this.tsTop_Edit_Cut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_Edit_Cut.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cut;
			this.tsTop_Edit_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_Edit_Cut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_Edit_Cut.Name = "tsTop_Edit_Cut";
			this.tsTop_Edit_Cut.Size = new System.Drawing.Size(23, 22);
			this.tsTop_Edit_Cut.Text = "C&ut";
			this.tsTop_Edit_Cut.ToolTipText = "Cut (Ctrl+X)";
			this.tsTop_Edit_Cut.Click += new System.EventHandler(this.mnuMain_Edit_Cut_Click);
			// 
			// tsTop_Edit_Copy
			// 
			this.tsTop_Edit_Copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_Edit_Copy.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_copy;
			this.tsTop_Edit_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_Edit_Copy.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_Edit_Copy.Name = "tsTop_Edit_Copy";
			this.tsTop_Edit_Copy.Size = new System.Drawing.Size(23, 22);
			this.tsTop_Edit_Copy.Text = "&Copy";
			this.tsTop_Edit_Copy.ToolTipText = "Copy (Ctrl+C)";
			this.tsTop_Edit_Copy.Click += new System.EventHandler(this.mnuMain_Edit_Copy_Click);
			// 
			// tsTop_Edit_Paste
			// 
			this.tsTop_Edit_Paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_Edit_Paste.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_paste;
			this.tsTop_Edit_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_Edit_Paste.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_Edit_Paste.Name = "tsTop_Edit_Paste";
			this.tsTop_Edit_Paste.Size = new System.Drawing.Size(23, 22);
			this.tsTop_Edit_Paste.Text = "&Paste";
			this.tsTop_Edit_Paste.ToolTipText = "Paste (Ctrl+V)";
			this.tsTop_Edit_Paste.Click += new System.EventHandler(this.mnuMain_Edit_Paste_Click);
			// 
			// tsTop_Edit_Delete
			// 
			this.tsTop_Edit_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_Edit_Delete.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cross;
			this.tsTop_Edit_Delete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_Edit_Delete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_Edit_Delete.Name = "tsTop_Edit_Delete";
			this.tsTop_Edit_Delete.Size = new System.Drawing.Size(23, 22);
			this.tsTop_Edit_Delete.Text = "Delete";
			this.tsTop_Edit_Delete.ToolTipText = "Delete (Del)";
			this.tsTop_Edit_Delete.Click += new System.EventHandler(this.mnuMain_Edit_Delete_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
			// 
			// tsTop_Edit_Undo
			// 
			this.tsTop_Edit_Undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_Edit_Undo.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.arrow_undo;
			this.tsTop_Edit_Undo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_Edit_Undo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_Edit_Undo.Name = "tsTop_Edit_Undo";
			this.tsTop_Edit_Undo.Size = new System.Drawing.Size(23, 22);
			this.tsTop_Edit_Undo.Text = "Undo";
			this.tsTop_Edit_Undo.ToolTipText = "Undo (Ctrl+Z)";
			this.tsTop_Edit_Undo.Click += new System.EventHandler(this.mnuMain_Edit_Undo_Click);
			// 
			// tsTop_Edit_Redo
			// 
			this.tsTop_Edit_Redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTop_Edit_Redo.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.arrow_redo;
			this.tsTop_Edit_Redo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsTop_Edit_Redo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsTop_Edit_Redo.Name = "tsTop_Edit_Redo";
			this.tsTop_Edit_Redo.Size = new System.Drawing.Size(23, 22);
			this.tsTop_Edit_Redo.Text = "Redo";
			this.tsTop_Edit_Redo.ToolTipText = "Redo (Ctrl+Y)";
			this.tsTop_Edit_Redo.Click += new System.EventHandler(this.mnuMain_Edit_Redo_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdPrint
			// 
			this.cmdPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdPrint.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.printer;
			this.cmdPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdPrint.Name = "cmdPrint";
			this.cmdPrint.Size = new System.Drawing.Size(23, 22);
			this.cmdPrint.Text = "toolStripButton1";
			this.cmdPrint.ToolTipText = "Print (Ctrl+P)";
			this.cmdPrint.Click += new System.EventHandler(this.mnuMain_File_Print_Click);
			// 
			// toolStripSeparator46
			// 
			this.toolStripSeparator46.Name = "toolStripSeparator46";
			this.toolStripSeparator46.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdAutoScaleText
			// 
			this.cmdAutoScaleText.Checked = true;
			this.cmdAutoScaleText.CheckOnClick = true;
			this.cmdAutoScaleText.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmdAutoScaleText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAutoScaleText.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.CenterAcrossHS;
			this.cmdAutoScaleText.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAutoScaleText.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAutoScaleText.Name = "cmdAutoScaleText";
			this.cmdAutoScaleText.Size = new System.Drawing.Size(23, 22);
			this.cmdAutoScaleText.Text = "Auto Scale Text";
			this.cmdAutoScaleText.Visible = false;
			this.cmdAutoScaleText.Click += new System.EventHandler(this.mnuMain_View_AutoScaleText_Click);
			// 
			// cmdFloatingText
			// 
			this.cmdFloatingText.Checked = true;
			this.cmdFloatingText.CheckOnClick = true;
			this.cmdFloatingText.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmdFloatingText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdFloatingText.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.CanvasScaleHS;
			this.cmdFloatingText.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdFloatingText.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdFloatingText.Name = "cmdFloatingText";
			this.cmdFloatingText.Size = new System.Drawing.Size(23, 22);
			this.cmdFloatingText.Text = "Floating Text";
			this.cmdFloatingText.Visible = false;
			this.cmdFloatingText.Click += new System.EventHandler(this.mnuMain_View_FloatingText_Click);
			// 
			// cmdShowGrid
			// 
			this.cmdShowGrid.Checked = true;
			this.cmdShowGrid.CheckOnClick = true;
			this.cmdShowGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmdShowGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdShowGrid.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ShowGridlines2HS;
			this.cmdShowGrid.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdShowGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdShowGrid.Name = "cmdShowGrid";
			this.cmdShowGrid.Size = new System.Drawing.Size(23, 22);
			this.cmdShowGrid.Text = "Show Grid";
			this.cmdShowGrid.Click += new System.EventHandler(this.mnuMain_View_ShowGrid_Click);
			// 
			// cmdShowRuler
			// 
			this.cmdShowRuler.Checked = true;
			this.cmdShowRuler.CheckOnClick = true;
			this.cmdShowRuler.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmdShowRuler.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdShowRuler.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.RulerHS;
			this.cmdShowRuler.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdShowRuler.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdShowRuler.Name = "cmdShowRuler";
			this.cmdShowRuler.Size = new System.Drawing.Size(23, 22);
			this.cmdShowRuler.Text = "Show Ruler";
			this.cmdShowRuler.ToolTipText = "Show Ruler";
			this.cmdShowRuler.Click += new System.EventHandler(this.mnuMain_View_ShowRuler_Click);
			// 
			// cmdShowGuides
			// 
			this.cmdShowGuides.Checked = true;
			this.cmdShowGuides.CheckOnClick = true;
			this.cmdShowGuides.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmdShowGuides.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdShowGuides.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.guide;
			this.cmdShowGuides.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdShowGuides.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdShowGuides.Name = "cmdShowGuides";
			this.cmdShowGuides.Size = new System.Drawing.Size(23, 22);
			this.cmdShowGuides.Text = "Show Guides";
			this.cmdShowGuides.Click += new System.EventHandler(this.mnuMain_View_ShowGuides_Click);
			// 
			// toolStripSeparator31
			// 
			this.toolStripSeparator31.Name = "toolStripSeparator31";
			this.toolStripSeparator31.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdCropImage
			// 
			this.cmdCropImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdCropImage.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image_crop;
			this.cmdCropImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdCropImage.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdCropImage.Name = "cmdCropImage";
			this.cmdCropImage.Size = new System.Drawing.Size(23, 22);
			this.cmdCropImage.Text = "Crop Image";
			this.cmdCropImage.Click += new System.EventHandler(this.mnuMain_Format_Image_Crop_Click);
			// 
			// cmdImageCorrections
			// 
			this.cmdImageCorrections.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdImageCorrections.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.palette_paint_brush;
			this.cmdImageCorrections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdImageCorrections.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdImageCorrections.Name = "cmdImageCorrections";
			this.cmdImageCorrections.Size = new System.Drawing.Size(23, 22);
			this.cmdImageCorrections.Text = "Image Corrections";
			this.cmdImageCorrections.Click += new System.EventHandler(this.mnuMain_Format_Image_Corrections_Click);
			// 
			// cmdImageTransparentColor
			// 
			this.cmdImageTransparentColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdImageTransparentColor.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.pipette_color;
			this.cmdImageTransparentColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdImageTransparentColor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdImageTransparentColor.Name = "cmdImageTransparentColor";
			this.cmdImageTransparentColor.Size = new System.Drawing.Size(23, 22);
			this.cmdImageTransparentColor.Text = "Transparent Color";
			this.cmdImageTransparentColor.Click += new System.EventHandler(this.mnuMain_Format_Image_TransparentColor_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdBringToFront
			// 
			this.cmdBringToFront.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdBringToFront.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.BringToFrontHS;
			this.cmdBringToFront.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdBringToFront.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdBringToFront.Name = "cmdBringToFront";
			this.cmdBringToFront.Size = new System.Drawing.Size(23, 22);
			this.cmdBringToFront.Text = "Bring to Front";
			this.cmdBringToFront.Click += new System.EventHandler(this.mnuMain_Format_Order_BringToFront_Click);
			// 
			// cmdBringForward
			// 
			this.cmdBringForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdBringForward.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.BringForwardHS;
			this.cmdBringForward.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdBringForward.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdBringForward.Name = "cmdBringForward";
			this.cmdBringForward.Size = new System.Drawing.Size(23, 22);
			this.cmdBringForward.Text = "Bring Forward";
			this.cmdBringForward.Click += new System.EventHandler(this.mnuMain_Format_Order_BringForward_Click);
			// 
			// cmdSendToBack
			// 
			this.cmdSendToBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdSendToBack.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.SendToBackHS;
			this.cmdSendToBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdSendToBack.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdSendToBack.Name = "cmdSendToBack";
			this.cmdSendToBack.Size = new System.Drawing.Size(23, 22);
			this.cmdSendToBack.Text = "Send to Back";
			this.cmdSendToBack.Click += new System.EventHandler(this.mnuMain_Format_Order_SendToBack_Click);
			// 
			// cmdSendBackward
			// 
			this.cmdSendBackward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdSendBackward.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.SendBackwardHS;
			this.cmdSendBackward.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdSendBackward.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdSendBackward.Name = "cmdSendBackward";
			this.cmdSendBackward.Size = new System.Drawing.Size(23, 22);
			this.cmdSendBackward.Text = "Send Backward";
			this.cmdSendBackward.Click += new System.EventHandler(this.mnuMain_Format_Order_SendBackward_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdAlignLeft
			// 
			this.cmdAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAlignLeft.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsLeftHS;
			this.cmdAlignLeft.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAlignLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAlignLeft.Name = "cmdAlignLeft";
			this.cmdAlignLeft.Size = new System.Drawing.Size(23, 22);
			this.cmdAlignLeft.Text = "Align Left";
			this.cmdAlignLeft.Click += new System.EventHandler(this.mnuMain_Format_Align_Left_Click);
			// 
			// cmdAlignCenter
			// 
			this.cmdAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAlignCenter.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsCenteredHorizontalHS;
			this.cmdAlignCenter.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAlignCenter.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAlignCenter.Name = "cmdAlignCenter";
			this.cmdAlignCenter.Size = new System.Drawing.Size(23, 22);
			this.cmdAlignCenter.Text = "Align Center";
			this.cmdAlignCenter.Click += new System.EventHandler(this.mnuMain_Format_Align_Center_Click);
			// 
			// cmdAlignRight
			// 
			this.cmdAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAlignRight.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsRightHS;
			this.cmdAlignRight.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAlignRight.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAlignRight.Name = "cmdAlignRight";
			this.cmdAlignRight.Size = new System.Drawing.Size(23, 22);
			this.cmdAlignRight.Text = "Align Right";
			this.cmdAlignRight.Click += new System.EventHandler(this.mnuMain_Format_Align_Right_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdAlignTop
			// 
			this.cmdAlignTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAlignTop.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsTopHS;
			this.cmdAlignTop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAlignTop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAlignTop.Name = "cmdAlignTop";
			this.cmdAlignTop.Size = new System.Drawing.Size(23, 22);
			this.cmdAlignTop.Text = "Align Top";
			this.cmdAlignTop.Click += new System.EventHandler(this.mnuMain_Format_Align_Top_Click);
			// 
			// cmdAlignMiddle
			// 
			this.cmdAlignMiddle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAlignMiddle.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsCenteredVerticalHS;
			this.cmdAlignMiddle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAlignMiddle.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAlignMiddle.Name = "cmdAlignMiddle";
			this.cmdAlignMiddle.Size = new System.Drawing.Size(23, 22);
			this.cmdAlignMiddle.Text = "Align Middle";
			this.cmdAlignMiddle.Click += new System.EventHandler(this.mnuMain_Format_Align_Middle_Click);
			// 
			// cmdAlignBottom
			// 
			this.cmdAlignBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdAlignBottom.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsBottomHS;
			this.cmdAlignBottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdAlignBottom.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdAlignBottom.Name = "cmdAlignBottom";
			this.cmdAlignBottom.Size = new System.Drawing.Size(23, 22);
			this.cmdAlignBottom.Text = "Align Bottom";
			this.cmdAlignBottom.Click += new System.EventHandler(this.mnuMain_Format_Align_Bottom_Click);
			// 
			// toolStripSeparator33
			// 
			this.toolStripSeparator33.Name = "toolStripSeparator33";
			this.toolStripSeparator33.Size = new System.Drawing.Size(6, 25);
			// 
			// cmdDistributeHorizontally
			// 
			this.cmdDistributeHorizontally.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdDistributeHorizontally.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.Distribute_Horizontally;
			this.cmdDistributeHorizontally.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdDistributeHorizontally.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdDistributeHorizontally.Name = "cmdDistributeHorizontally";
			this.cmdDistributeHorizontally.Size = new System.Drawing.Size(23, 22);
			this.cmdDistributeHorizontally.Text = "Distribute Horizontally";
			this.cmdDistributeHorizontally.Click += new System.EventHandler(this.mnuMain_Format_Align_Distribute_Horizontally_Click);
			// 
			// cmdDistributeVertically
			// 
			this.cmdDistributeVertically.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdDistributeVertically.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.Distribute_Vertically;
			this.cmdDistributeVertically.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdDistributeVertically.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdDistributeVertically.Name = "cmdDistributeVertically";
			this.cmdDistributeVertically.Size = new System.Drawing.Size(23, 22);
			this.cmdDistributeVertically.Text = "Distribute Vertically";
			this.cmdDistributeVertically.Click += new System.EventHandler(this.mnuMain_Format_Align_Distribute_Vertically_Click);
			// 
			// tsStatus
			// 
			this.tsStatus.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.tsStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdBuyMeACoffee,
            this.objBuyMeACoffeeSeparator,
            this.lblProgress,
            this.pbProgress,
            this.lblSelectedItems,
            this.toolStripStatusLabel1,
            this.cmdZoomOut,
            this.objZoomSlider,
            this.cmdZoomIn,
            this.cmbZoom});
			this.tsStatus.Location = new System.Drawing.Point(0, 544);
			this.tsStatus.Name = "tsStatus";
			this.tsStatus.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
			this.tsStatus.ShowItemToolTips = true;
			this.tsStatus.Size = new System.Drawing.Size(800, 26);
			this.tsStatus.TabIndex = 17;
			this.tsStatus.Text = "statusStrip1";
			// 
			// cmdBuyMeACoffee
			// 
			this.cmdBuyMeACoffee.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmdBuyMeACoffee.Image = global::Belribex.ImagePrint.Client.Application.Properties.Resources.Buy_me_a_coffee_16x16;
			this.cmdBuyMeACoffee.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdBuyMeACoffee.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdBuyMeACoffee.Name = "cmdBuyMeACoffee";
			this.cmdBuyMeACoffee.Size = new System.Drawing.Size(114, 24);
			this.cmdBuyMeACoffee.Text = "Buy me a Coffee";
			this.cmdBuyMeACoffee.ToolTipText = "Buy me a Coffee";
			this.cmdBuyMeACoffee.Visible = false;
			this.cmdBuyMeACoffee.Click += new System.EventHandler(this.mnuMain_Help_BuyMeACoffee_Click);
			// 
			// objBuyMeACoffeeSeparator
			// 
			this.objBuyMeACoffeeSeparator.Name = "objBuyMeACoffeeSeparator";
			this.objBuyMeACoffeeSeparator.Size = new System.Drawing.Size(6, 26);
			this.objBuyMeACoffeeSeparator.Visible = false;
			// 
			// lblProgress
			// 
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(59, 21);
			this.lblProgress.Text = "Loading...";
			this.lblProgress.Visible = false;
			// 
			// pbProgress
			// 
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(120, 20);
			this.pbProgress.Visible = false;
			// 
			// lblSelectedItems
			// 
			this.lblSelectedItems.Name = "lblSelectedItems";
			this.lblSelectedItems.Size = new System.Drawing.Size(130, 21);
			this.lblSelectedItems.Text = "{0} of {1} items selected";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(411, 21);
			this.toolStripStatusLabel1.Spring = true;
			// 
			// cmdZoomOut
			// 
			this.cmdZoomOut.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmdZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("cmdZoomOut.Image")));
			this.cmdZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdZoomOut.Name = "cmdZoomOut";
			this.cmdZoomOut.Size = new System.Drawing.Size(24, 24);
			this.cmdZoomOut.RepeatClick += new Privivan.Ui.Forms.ToolStripAutoRepeatButtonRepeatClickEventHandler(this.cmdZoomOut_RepeatClick);
			// 
			// objZoomSlider
			// 
			this.objZoomSlider.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.objZoomSlider.BackColor = System.Drawing.Color.Transparent;
			this.objZoomSlider.Name = "objZoomSlider";
			this.objZoomSlider.Padding = new System.Windows.Forms.Padding(2);
			this.objZoomSlider.Size = new System.Drawing.Size(104, 24);
			this.objZoomSlider.Scroll += new Privivan.Ui.Forms.ZoomSliderControlScrollEventHandler(this.objZoomSlider_Scroll);
			// 
			// cmdZoomIn
			// 
			this.cmdZoomIn.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmdZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("cmdZoomIn.Image")));
			this.cmdZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdZoomIn.Name = "cmdZoomIn";
			this.cmdZoomIn.Size = new System.Drawing.Size(24, 24);
			this.cmdZoomIn.RepeatClick += new Privivan.Ui.Forms.ToolStripAutoRepeatButtonRepeatClickEventHandler(this.cmdZoomIn_RepeatClick);
			// 
			// cmbZoom
			// 
			this.cmbZoom.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmbZoom.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.cmbZoom.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbZoom.Name = "cmbZoom";
			this.cmbZoom.SelectAllOnFocus = true;
			this.cmbZoom.Size = new System.Drawing.Size(90, 26);
			this.cmbZoom.ZoomChanged += new System.EventHandler(this.cmbZoom_ZoomChanged);
			// 
			// resourceStrings
			// 
			this.resourceStrings.Items.Add(this.resSaveChanges);
			this.resourceStrings.Items.Add(this.resSaveChangesCaption);
			this.resourceStrings.Items.Add(this.resSaving);
			// 
			// resSaveChanges
			// 
			this.resSaveChanges.Value = "Your latest changes have not yet been saved. \r\n\r\nDo you want to save your changes" +
    " before closing?";
			// 
			// resSaveChangesCaption
			// 
			this.resSaveChangesCaption.Value = "Save Changes";
			// 
			// resSaving
			// 
			this.resSaving.Value = "Saving...";
			// 
			// tsToolbox
			// 
			this.tsToolbox.AllowMerge = false;
			this.tsToolbox.Dock = System.Windows.Forms.DockStyle.Left;
			this.tsToolbox.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsToolbox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdSelect,
            this.toolStripSeparator26,
            this.cmdNewImage,
            this.cmdNewTiles});
			this.tsToolbox.Location = new System.Drawing.Point(0, 49);
			this.tsToolbox.Name = "tsToolbox";
			this.tsToolbox.Padding = new System.Windows.Forms.Padding(0, 10, 1, 0);
			this.tsToolbox.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.tsToolbox.Size = new System.Drawing.Size(61, 495);
			this.tsToolbox.TabIndex = 18;
			this.tsToolbox.Text = "toolStrip2";
			// 
			// cmdSelect
			// 
			this.cmdSelect.Checked = true;
			this.cmdSelect.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmdSelect.GroupName = "Toolbox";
			this.cmdSelect.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.cursor;
			this.cmdSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdSelect.Name = "cmdSelect";
			this.cmdSelect.Size = new System.Drawing.Size(58, 20);
			this.cmdSelect.Text = "Select";
			this.cmdSelect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelect.ToolTipText = "Select shapes";
			this.cmdSelect.Click += new System.EventHandler(this.cmdSelect_Click);
			// 
			// toolStripSeparator26
			// 
			this.toolStripSeparator26.Name = "toolStripSeparator26";
			this.toolStripSeparator26.Size = new System.Drawing.Size(58, 6);
			// 
			// cmdNewImage
			// 
			this.cmdNewImage.GroupName = "Toolbox";
			this.cmdNewImage.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image;
			this.cmdNewImage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdNewImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdNewImage.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdNewImage.Name = "cmdNewImage";
			this.cmdNewImage.Size = new System.Drawing.Size(58, 20);
			this.cmdNewImage.Text = "Image";
			this.cmdNewImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdNewImage.ToolTipText = "Insert a new Image";
			this.cmdNewImage.Click += new System.EventHandler(this.cmdNewImage_Click);
			// 
			// cmdNewTiles
			// 
			this.cmdNewTiles.GroupName = "Toolbox";
			this.cmdNewTiles.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ThumbnailViewHS;
			this.cmdNewTiles.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdNewTiles.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.cmdNewTiles.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdNewTiles.Name = "cmdNewTiles";
			this.cmdNewTiles.Size = new System.Drawing.Size(58, 20);
			this.cmdNewTiles.Text = "Tiles";
			this.cmdNewTiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdNewTiles.ToolTipText = "Insert new tiled images";
			this.cmdNewTiles.Click += new System.EventHandler(this.cmdNewTiles_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Location = new System.Drawing.Point(61, 49);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.objCanvasControl);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(739, 495);
			this.splitContainer1.SplitterDistance = 531;
			this.splitContainer1.TabIndex = 19;
			// 
			// objCanvasControl
			// 
			this.objCanvasControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.objCanvasControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objCanvasControl.Location = new System.Drawing.Point(0, 0);
			this.objCanvasControl.Name = "objCanvasControl";
			this.objCanvasControl.Size = new System.Drawing.Size(531, 495);
			this.objCanvasControl.TabIndex = 0;
			this.objCanvasControl.SelectedShapesChanged += new Privivan.Diagram.SelectedShapesChangedEventHandler(this.objCanvasControl_SelectedShapesChanged);
			this.objCanvasControl.SelectedToolChanged += new System.EventHandler(this.objCanvasControl_SelectedToolChanged);
			this.objCanvasControl.ShapeMouseDown += new Privivan.Diagram.Shapes.ShapePageMouseDownEventHandler(this.objCanvasControl_ShapeMouseDown);
			this.objCanvasControl.InPlaceEditorChanging += new Privivan.Diagram.ShapeInPlaceEditorChangingEventHandler(this.objCanvasControl_InPlaceEditorChanging);
			this.objCanvasControl.ZoomChanged += new System.EventHandler(this.objCanvasControl_ZoomChanged);
			this.objCanvasControl.CanvasMouseDown += new Privivan.Diagram.CanvasElementMouseEventHandler(this.objCanvasControl_CanvasMouseDown);
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.objNavigationControl);
			this.splitContainer2.Panel1.Controls.Add(this.objNavigationHeader);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.objPropertyGrid);
			this.splitContainer2.Panel2.Controls.Add(this.objPropertiesHeader);
			this.splitContainer2.Size = new System.Drawing.Size(204, 495);
			this.splitContainer2.SplitterDistance = 171;
			this.splitContainer2.TabIndex = 0;
			// 
			// objNavigationControl
			// 
			this.objNavigationControl.CanvasControl = null;
			this.objNavigationControl.Cursor = System.Windows.Forms.Cursors.Default;
			this.objNavigationControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objNavigationControl.Location = new System.Drawing.Point(0, 23);
			this.objNavigationControl.Name = "objNavigationControl";
			this.objNavigationControl.Padding = new System.Windows.Forms.Padding(5);
			this.objNavigationControl.Size = new System.Drawing.Size(204, 148);
			this.objNavigationControl.TabIndex = 1;
			this.objNavigationControl.Text = "objNavigationControl";
			// 
			// objNavigationHeader
			// 
			this.objNavigationHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.objNavigationHeader.HeaderStyle = Privivan.Ui.Forms.EVSHeaderStyle.VS2008_LightBlue;
			this.objNavigationHeader.Image = null;
			this.objNavigationHeader.Location = new System.Drawing.Point(0, 0);
			this.objNavigationHeader.Name = "objNavigationHeader";
			this.objNavigationHeader.Size = new System.Drawing.Size(204, 23);
			this.objNavigationHeader.TabIndex = 0;
			this.objNavigationHeader.Text = "Navigation";
			// 
			// objPropertyGrid
			// 
			this.objPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objPropertyGrid.Location = new System.Drawing.Point(0, 23);
			this.objPropertyGrid.Name = "objPropertyGrid";
			this.objPropertyGrid.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.objPropertyGrid.Size = new System.Drawing.Size(204, 297);
			this.objPropertyGrid.TabIndex = 0;
			// 
			// objPropertiesHeader
			// 
			this.objPropertiesHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.objPropertiesHeader.HeaderStyle = Privivan.Ui.Forms.EVSHeaderStyle.VS2008_LightBlue;
			this.objPropertiesHeader.Image = null;
			this.objPropertiesHeader.Location = new System.Drawing.Point(0, 0);
			this.objPropertiesHeader.Name = "objPropertiesHeader";
			this.objPropertiesHeader.Size = new System.Drawing.Size(204, 23);
			this.objPropertiesHeader.TabIndex = 1;
			this.objPropertiesHeader.Text = "Properties";
			// 
			// mnuContainer
			// 
			this.mnuContainer.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.mnuContainer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuContainer_Paste,
            this.toolStripSeparator24,
            this.mnuContainer_Insert});
			this.mnuContainer.Name = "mnuContainer";
			this.mnuContainer.Size = new System.Drawing.Size(144, 54);
			// 
			// mnuContainer_Paste
			// 
			this.mnuContainer_Paste.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_paste;
			this.mnuContainer_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuContainer_Paste.Name = "mnuContainer_Paste";
			this.mnuContainer_Paste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
			this.mnuContainer_Paste.Size = new System.Drawing.Size(143, 22);
			this.mnuContainer_Paste.Text = "&Paste";
			this.mnuContainer_Paste.Click += new System.EventHandler(this.mnuMain_Edit_Paste_Click);
			// 
			// toolStripSeparator24
			// 
			this.toolStripSeparator24.Name = "toolStripSeparator24";
			this.toolStripSeparator24.Size = new System.Drawing.Size(140, 6);
			// 
			// mnuContainer_Insert
			// 
			this.mnuContainer_Insert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuContainer_Insert_Image,
            this.mnuContainer_Insert_Tiles});
			this.mnuContainer_Insert.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuContainer_Insert.Name = "mnuContainer_Insert";
			this.mnuContainer_Insert.Size = new System.Drawing.Size(143, 22);
			this.mnuContainer_Insert.Text = "&Insert";
			// 
			// mnuContainer_Insert_Image
			// 
			this.mnuContainer_Insert_Image.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image;
			this.mnuContainer_Insert_Image.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuContainer_Insert_Image.Name = "mnuContainer_Insert_Image";
			this.mnuContainer_Insert_Image.Size = new System.Drawing.Size(107, 22);
			this.mnuContainer_Insert_Image.Text = "&Image";
			this.mnuContainer_Insert_Image.Click += new System.EventHandler(this.mnuShape_Insert_Image_Click);
			// 
			// mnuContainer_Insert_Tiles
			// 
			this.mnuContainer_Insert_Tiles.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ThumbnailViewHS;
			this.mnuContainer_Insert_Tiles.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuContainer_Insert_Tiles.Name = "mnuContainer_Insert_Tiles";
			this.mnuContainer_Insert_Tiles.Size = new System.Drawing.Size(107, 22);
			this.mnuContainer_Insert_Tiles.Text = "&Tiles";
			this.mnuContainer_Insert_Tiles.Click += new System.EventHandler(this.mnuShape_Insert_Tiles_Click);
			// 
			// mnuShape
			// 
			this.mnuShape.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.mnuShape.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShape_Cut,
            this.mnuShape_Copy,
            this.mnuShape_Paste,
            this.toolStripSeparator30,
            this.mnuShape_Image_Crop,
            this.mnuShape_Image_Corrections,
            this.mnuShape_Image_TransparentColor,
            this.mnuShape_Image_Reset,
            this.toolStripSeparator25,
            this.mnuShape_Grouping,
            this.mnuShape_Align,
            this.mnuShape_Order,
            this.toolStripSeparator22,
            this.mnuShape_Insert,
            this.toolStripSeparator23,
            this.mnuShape_Properties,
            this.toolStripSeparator29,
            this.mnuShape_Delete});
			this.mnuShape.Name = "mnuShape";
			this.mnuShape.Size = new System.Drawing.Size(168, 320);
			// 
			// mnuShape_Cut
			// 
			this.mnuShape_Cut.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cut;
			this.mnuShape_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Cut.Name = "mnuShape_Cut";
			this.mnuShape_Cut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
			this.mnuShape_Cut.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Cut.Text = "&Cut";
			this.mnuShape_Cut.Click += new System.EventHandler(this.mnuMain_Edit_Cut_Click);
			// 
			// mnuShape_Copy
			// 
			this.mnuShape_Copy.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_copy;
			this.mnuShape_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Copy.Name = "mnuShape_Copy";
			this.mnuShape_Copy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
			this.mnuShape_Copy.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Copy.Text = "&Copy";
			this.mnuShape_Copy.Click += new System.EventHandler(this.mnuMain_Edit_Copy_Click);
			// 
			// mnuShape_Paste
			// 
			this.mnuShape_Paste.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.page_white_paste;
			this.mnuShape_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Paste.Name = "mnuShape_Paste";
			this.mnuShape_Paste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
			this.mnuShape_Paste.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Paste.Text = "&Paste";
			this.mnuShape_Paste.Click += new System.EventHandler(this.mnuMain_Edit_Paste_Click);
			// 
			// toolStripSeparator30
			// 
			this.toolStripSeparator30.Name = "toolStripSeparator30";
			this.toolStripSeparator30.Size = new System.Drawing.Size(164, 6);
			// 
			// mnuShape_Image_Crop
			// 
			this.mnuShape_Image_Crop.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image_crop;
			this.mnuShape_Image_Crop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_Crop.Name = "mnuShape_Image_Crop";
			this.mnuShape_Image_Crop.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_Crop.Text = "C&rop";
			this.mnuShape_Image_Crop.Click += new System.EventHandler(this.mnuMain_Format_Image_Crop_Click);
			// 
			// mnuShape_Image_Corrections
			// 
			this.mnuShape_Image_Corrections.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.palette_paint_brush;
			this.mnuShape_Image_Corrections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_Corrections.Name = "mnuShape_Image_Corrections";
			this.mnuShape_Image_Corrections.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_Corrections.Text = "&Corrections";
			this.mnuShape_Image_Corrections.Click += new System.EventHandler(this.mnuShape_Image_Corrections_Click);
			// 
			// mnuShape_Image_TransparentColor
			// 
			this.mnuShape_Image_TransparentColor.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.pipette_color;
			this.mnuShape_Image_TransparentColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_TransparentColor.Name = "mnuShape_Image_TransparentColor";
			this.mnuShape_Image_TransparentColor.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_TransparentColor.Text = "&Transparent Color";
			this.mnuShape_Image_TransparentColor.Click += new System.EventHandler(this.mnuMain_Format_Image_TransparentColor_Click);
			// 
			// mnuShape_Image_Reset
			// 
			this.mnuShape_Image_Reset.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShape_Image_Reset_Crop,
            this.mnuShape_Image_Reset_Corrections,
            this.mnuShape_Image_Reset_TransparentColor});
			this.mnuShape_Image_Reset.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_Reset.Name = "mnuShape_Image_Reset";
			this.mnuShape_Image_Reset.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_Reset.Text = "&Reset";
			// 
			// mnuShape_Image_Reset_Crop
			// 
			this.mnuShape_Image_Reset_Crop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_Reset_Crop.Name = "mnuShape_Image_Reset_Crop";
			this.mnuShape_Image_Reset_Crop.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_Reset_Crop.Text = "&Crop";
			this.mnuShape_Image_Reset_Crop.Click += new System.EventHandler(this.mnuMain_Format_Image_Reset_Crop_Click);
			// 
			// mnuShape_Image_Reset_Corrections
			// 
			this.mnuShape_Image_Reset_Corrections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_Reset_Corrections.Name = "mnuShape_Image_Reset_Corrections";
			this.mnuShape_Image_Reset_Corrections.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_Reset_Corrections.Text = "&Corrections";
			this.mnuShape_Image_Reset_Corrections.Click += new System.EventHandler(this.mnuMain_Format_Image_Reset_Corrections_Click);
			// 
			// mnuShape_Image_Reset_TransparentColor
			// 
			this.mnuShape_Image_Reset_TransparentColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Image_Reset_TransparentColor.Name = "mnuShape_Image_Reset_TransparentColor";
			this.mnuShape_Image_Reset_TransparentColor.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Image_Reset_TransparentColor.Text = "&Transparent Color";
			this.mnuShape_Image_Reset_TransparentColor.Click += new System.EventHandler(this.mnuMain_Format_Image_Reset_TransparentColor_Click);
			// 
			// toolStripSeparator25
			// 
			this.toolStripSeparator25.Name = "toolStripSeparator25";
			this.toolStripSeparator25.Size = new System.Drawing.Size(164, 6);
			// 
			// mnuShape_Grouping
			// 
			this.mnuShape_Grouping.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShape_Grouping_Group,
            this.toolStripSeparator8,
            this.mnuShape_Grouping_Ungroup,
            this.mnuShape_Grouping_UngroupAll});
			this.mnuShape_Grouping.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Grouping.Name = "mnuShape_Grouping";
			this.mnuShape_Grouping.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Grouping.Text = "&Grouping";
			// 
			// mnuShape_Grouping_Group
			// 
			this.mnuShape_Grouping_Group.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.layers_group;
			this.mnuShape_Grouping_Group.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Grouping_Group.Name = "mnuShape_Grouping_Group";
			this.mnuShape_Grouping_Group.Size = new System.Drawing.Size(138, 22);
			this.mnuShape_Grouping_Group.Text = "&Group";
			this.mnuShape_Grouping_Group.Click += new System.EventHandler(this.mnuShape_Grouping_Group_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(135, 6);
			// 
			// mnuShape_Grouping_Ungroup
			// 
			this.mnuShape_Grouping_Ungroup.Image = ((System.Drawing.Image)(resources.GetObject("mnuShape_Grouping_Ungroup.Image")));
			this.mnuShape_Grouping_Ungroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Grouping_Ungroup.Name = "mnuShape_Grouping_Ungroup";
			this.mnuShape_Grouping_Ungroup.Size = new System.Drawing.Size(138, 22);
			this.mnuShape_Grouping_Ungroup.Text = "&Ungroup";
			this.mnuShape_Grouping_Ungroup.Click += new System.EventHandler(this.mnuShape_Grouping_Ungroup_Click);
			// 
			// mnuShape_Grouping_UngroupAll
			// 
			this.mnuShape_Grouping_UngroupAll.Image = ((System.Drawing.Image)(resources.GetObject("mnuShape_Grouping_UngroupAll.Image")));
			this.mnuShape_Grouping_UngroupAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Grouping_UngroupAll.Name = "mnuShape_Grouping_UngroupAll";
			this.mnuShape_Grouping_UngroupAll.Size = new System.Drawing.Size(138, 22);
			this.mnuShape_Grouping_UngroupAll.Text = "Ungroup &All";
			this.mnuShape_Grouping_UngroupAll.Click += new System.EventHandler(this.mnuShape_Grouping_UngroupAll_Click);
			// 
			// mnuShape_Align
			// 
			this.mnuShape_Align.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShape_Align_Left,
            this.mnuShape_Align_Center,
            this.mnuShape_Align_Right,
            this.toolStripSeparator20,
            this.mnuShape_Align_Top,
            this.mnuShape_Align_Middle,
            this.mnuShape_Align_Bottom,
            this.toolStripSeparator35,
            this.mnuShape_Align_Distribute_Horizontally,
            this.mnuShape_Align_Distribute_Vertically});
			this.mnuShape_Align.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align.MergeIndex = 0;
			this.mnuShape_Align.Name = "mnuShape_Align";
			this.mnuShape_Align.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Align.Text = "&Align";
			// 
			// mnuShape_Align_Left
			// 
			this.mnuShape_Align_Left.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsLeftHS;
			this.mnuShape_Align_Left.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Left.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align_Left.MergeIndex = 0;
			this.mnuShape_Align_Left.Name = "mnuShape_Align_Left";
			this.mnuShape_Align_Left.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Left.Text = "&Left";
			this.mnuShape_Align_Left.Click += new System.EventHandler(this.mnuMain_Format_Align_Left_Click);
			// 
			// mnuShape_Align_Center
			// 
			this.mnuShape_Align_Center.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsCenteredHorizontalHS;
			this.mnuShape_Align_Center.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Center.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align_Center.MergeIndex = 1;
			this.mnuShape_Align_Center.Name = "mnuShape_Align_Center";
			this.mnuShape_Align_Center.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Center.Text = "&Center";
			this.mnuShape_Align_Center.Click += new System.EventHandler(this.mnuMain_Format_Align_Center_Click);
			// 
			// mnuShape_Align_Right
			// 
			this.mnuShape_Align_Right.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsRightHS;
			this.mnuShape_Align_Right.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Right.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align_Right.MergeIndex = 2;
			this.mnuShape_Align_Right.Name = "mnuShape_Align_Right";
			this.mnuShape_Align_Right.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Right.Text = "&Right";
			this.mnuShape_Align_Right.Click += new System.EventHandler(this.mnuMain_Format_Align_Right_Click);
			// 
			// toolStripSeparator20
			// 
			this.toolStripSeparator20.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.toolStripSeparator20.MergeIndex = 3;
			this.toolStripSeparator20.Name = "toolStripSeparator20";
			this.toolStripSeparator20.Size = new System.Drawing.Size(189, 6);
			// 
			// mnuShape_Align_Top
			// 
			this.mnuShape_Align_Top.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsTopHS;
			this.mnuShape_Align_Top.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Top.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align_Top.MergeIndex = 4;
			this.mnuShape_Align_Top.Name = "mnuShape_Align_Top";
			this.mnuShape_Align_Top.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Top.Text = "&Top";
			this.mnuShape_Align_Top.Click += new System.EventHandler(this.mnuMain_Format_Align_Top_Click);
			// 
			// mnuShape_Align_Middle
			// 
			this.mnuShape_Align_Middle.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsCenteredVerticalHS;
			this.mnuShape_Align_Middle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Middle.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align_Middle.MergeIndex = 5;
			this.mnuShape_Align_Middle.Name = "mnuShape_Align_Middle";
			this.mnuShape_Align_Middle.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Middle.Text = "&Middle";
			this.mnuShape_Align_Middle.Click += new System.EventHandler(this.mnuMain_Format_Align_Middle_Click);
			// 
			// mnuShape_Align_Bottom
			// 
			this.mnuShape_Align_Bottom.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.AlignObjectsBottomHS;
			this.mnuShape_Align_Bottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Bottom.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Align_Bottom.MergeIndex = 6;
			this.mnuShape_Align_Bottom.Name = "mnuShape_Align_Bottom";
			this.mnuShape_Align_Bottom.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Bottom.Text = "&Bottom";
			this.mnuShape_Align_Bottom.Click += new System.EventHandler(this.mnuMain_Format_Align_Bottom_Click);
			// 
			// toolStripSeparator35
			// 
			this.toolStripSeparator35.Name = "toolStripSeparator35";
			this.toolStripSeparator35.Size = new System.Drawing.Size(189, 6);
			// 
			// mnuShape_Align_Distribute_Horizontally
			// 
			this.mnuShape_Align_Distribute_Horizontally.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.Distribute_Horizontally;
			this.mnuShape_Align_Distribute_Horizontally.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Distribute_Horizontally.Name = "mnuShape_Align_Distribute_Horizontally";
			this.mnuShape_Align_Distribute_Horizontally.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Distribute_Horizontally.Text = "Distribute &Horizontally";
			this.mnuShape_Align_Distribute_Horizontally.Click += new System.EventHandler(this.mnuMain_Format_Align_Distribute_Horizontally_Click);
			// 
			// mnuShape_Align_Distribute_Vertically
			// 
			this.mnuShape_Align_Distribute_Vertically.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.Distribute_Vertically;
			this.mnuShape_Align_Distribute_Vertically.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Align_Distribute_Vertically.Name = "mnuShape_Align_Distribute_Vertically";
			this.mnuShape_Align_Distribute_Vertically.Size = new System.Drawing.Size(192, 22);
			this.mnuShape_Align_Distribute_Vertically.Text = "Distribute &Vertically";
			this.mnuShape_Align_Distribute_Vertically.Click += new System.EventHandler(this.mnuMain_Format_Align_Distribute_Vertically_Click);
			// 
			// mnuShape_Order
			// 
			this.mnuShape_Order.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShape_Order_BringToFront,
            this.mnuShape_Order_BringForward,
            this.toolStripSeparator21,
            this.mnuShape_Order_SendToBack,
            this.mnuShape_Order_SendBackward});
			this.mnuShape_Order.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Order.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Order.MergeIndex = 0;
			this.mnuShape_Order.Name = "mnuShape_Order";
			this.mnuShape_Order.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Order.Text = "&Order";
			// 
			// mnuShape_Order_BringToFront
			// 
			this.mnuShape_Order_BringToFront.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.BringToFrontHS;
			this.mnuShape_Order_BringToFront.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Order_BringToFront.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Order_BringToFront.MergeIndex = 0;
			this.mnuShape_Order_BringToFront.Name = "mnuShape_Order_BringToFront";
			this.mnuShape_Order_BringToFront.Size = new System.Drawing.Size(154, 22);
			this.mnuShape_Order_BringToFront.Text = "Bring to &Front";
			this.mnuShape_Order_BringToFront.Click += new System.EventHandler(this.mnuMain_Format_Order_BringToFront_Click);
			// 
			// mnuShape_Order_BringForward
			// 
			this.mnuShape_Order_BringForward.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.BringForwardHS;
			this.mnuShape_Order_BringForward.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Order_BringForward.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Order_BringForward.MergeIndex = 1;
			this.mnuShape_Order_BringForward.Name = "mnuShape_Order_BringForward";
			this.mnuShape_Order_BringForward.Size = new System.Drawing.Size(154, 22);
			this.mnuShape_Order_BringForward.Text = "Bring Forward";
			this.mnuShape_Order_BringForward.Click += new System.EventHandler(this.mnuMain_Format_Order_BringForward_Click);
			// 
			// toolStripSeparator21
			// 
			this.toolStripSeparator21.Name = "toolStripSeparator21";
			this.toolStripSeparator21.Size = new System.Drawing.Size(151, 6);
			// 
			// mnuShape_Order_SendToBack
			// 
			this.mnuShape_Order_SendToBack.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.SendToBackHS;
			this.mnuShape_Order_SendToBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Order_SendToBack.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Order_SendToBack.MergeIndex = 3;
			this.mnuShape_Order_SendToBack.Name = "mnuShape_Order_SendToBack";
			this.mnuShape_Order_SendToBack.Size = new System.Drawing.Size(154, 22);
			this.mnuShape_Order_SendToBack.Text = "Send to &Back";
			this.mnuShape_Order_SendToBack.Click += new System.EventHandler(this.mnuMain_Format_Order_SendToBack_Click);
			// 
			// mnuShape_Order_SendBackward
			// 
			this.mnuShape_Order_SendBackward.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.SendBackwardHS;
			this.mnuShape_Order_SendBackward.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Order_SendBackward.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuShape_Order_SendBackward.MergeIndex = 4;
			this.mnuShape_Order_SendBackward.Name = "mnuShape_Order_SendBackward";
			this.mnuShape_Order_SendBackward.Size = new System.Drawing.Size(154, 22);
			this.mnuShape_Order_SendBackward.Text = "Send Backward";
			this.mnuShape_Order_SendBackward.Click += new System.EventHandler(this.mnuMain_Format_Order_SendBackward_Click);
			// 
			// toolStripSeparator22
			// 
			this.toolStripSeparator22.Name = "toolStripSeparator22";
			this.toolStripSeparator22.Size = new System.Drawing.Size(164, 6);
			// 
			// mnuShape_Insert
			// 
			this.mnuShape_Insert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShape_Insert_Image,
            this.mnuShape_Insert_Tiles});
			this.mnuShape_Insert.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Insert.Name = "mnuShape_Insert";
			this.mnuShape_Insert.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Insert.Text = "&Insert";
			// 
			// mnuShape_Insert_Image
			// 
			this.mnuShape_Insert_Image.Image = global::Belribex.ImagePrint.Client.Application.FugueShadowlessToolbarImages.image;
			this.mnuShape_Insert_Image.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Insert_Image.Name = "mnuShape_Insert_Image";
			this.mnuShape_Insert_Image.Size = new System.Drawing.Size(107, 22);
			this.mnuShape_Insert_Image.Text = "&Image";
			this.mnuShape_Insert_Image.Click += new System.EventHandler(this.mnuShape_Insert_Image_Click);
			// 
			// mnuShape_Insert_Tiles
			// 
			this.mnuShape_Insert_Tiles.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.ThumbnailViewHS;
			this.mnuShape_Insert_Tiles.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Insert_Tiles.Name = "mnuShape_Insert_Tiles";
			this.mnuShape_Insert_Tiles.Size = new System.Drawing.Size(107, 22);
			this.mnuShape_Insert_Tiles.Text = "&Tiles";
			this.mnuShape_Insert_Tiles.Click += new System.EventHandler(this.mnuShape_Insert_Tiles_Click);
			// 
			// toolStripSeparator23
			// 
			this.toolStripSeparator23.Name = "toolStripSeparator23";
			this.toolStripSeparator23.Size = new System.Drawing.Size(164, 6);
			this.toolStripSeparator23.Visible = false;
			// 
			// mnuShape_Properties
			// 
			this.mnuShape_Properties.Image = global::Belribex.ImagePrint.Client.Application.ToolbarImages.PropertiesHS;
			this.mnuShape_Properties.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Properties.Name = "mnuShape_Properties";
			this.mnuShape_Properties.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Properties.Text = "&Properties...";
			this.mnuShape_Properties.Visible = false;
			this.mnuShape_Properties.Click += new System.EventHandler(this.mnuMain_View_Properties_Click);
			// 
			// toolStripSeparator29
			// 
			this.toolStripSeparator29.Name = "toolStripSeparator29";
			this.toolStripSeparator29.Size = new System.Drawing.Size(164, 6);
			// 
			// mnuShape_Delete
			// 
			this.mnuShape_Delete.Image = global::Belribex.ImagePrint.Client.Application.FamFamFamToolbarImages.cross;
			this.mnuShape_Delete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.mnuShape_Delete.Name = "mnuShape_Delete";
			this.mnuShape_Delete.Size = new System.Drawing.Size(167, 22);
			this.mnuShape_Delete.Text = "&Delete";
			this.mnuShape_Delete.Click += new System.EventHandler(this.mnuMain_Edit_Delete_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 570);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.tsToolbox);
			this.Controls.Add(this.tsStatus);
			this.Controls.Add(this.tsTop);
			this.Controls.Add(this.mnuMain);
			this.MainMenuStrip = this.mnuMain;
			this.Name = "MainForm";
			this.Text = "###";
			this.Click += new System.EventHandler(this.cmdSelect_Click);
			this.mnuMain.ResumeLayout(false);
			this.mnuMain.PerformLayout();
			this.tsTop.ResumeLayout(false);
			this.tsTop.PerformLayout();
			this.tsStatus.ResumeLayout(false);
			this.tsStatus.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.objZoomSlider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resourceStrings)).EndInit();
			this.tsToolbox.ResumeLayout(false);
			this.tsToolbox.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.objCanvasControl)).EndInit();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.objNavigationControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.objNavigationHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.objPropertiesHeader)).EndInit();
			this.mnuContainer.ResumeLayout(false);
			this.mnuShape.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
