/*
 * Edits a canvas page's paper size, orientation and margins in a modal form, working on a private
 * settings object, and shows the result on a preview page that lives in a separate document.
 * OnLoad copies the page's values into the settings, fills the orientation and paper lists and
 * calls their change handlers directly. Those handlers and the field handlers keep the settings,
 * the field bindings and the preview in step. Every redraw goes through UpdatePreviewInternal,
 * which a suspend object gates so that a batch of changes draws only once. OK only checks the
 * values and sets the dialog result; writing them onto a page is left to the public Apply method,
 * which does it as one transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.EntityModel.Forms;

namespace Privivan.Diagram
{
    public class CanvasPageSetupDialog:RendazoForm
    {
        /// <summary>
        /// Taken from the UI service in OnLoad and given to both combo boxes so they can format
        /// their entries.
        /// </summary>
        private Privivan.Globalization.ICultureManager m_objCultureManager;
        /// <summary>
        /// The page being edited. Apply and ApplyToPageInternal take its Unit as the target unit,
        /// even when they write to another page.
        /// </summary>
        private CanvasPage m_objPage;
        /// <summary>
        /// Created in OnLoad. It stays null until then, so any preview update that runs earlier
        /// must be suspended.
        /// </summary>
        private CanvasPageSetupPreviewPage m_objPreviewPage;
        private ToolStripRenderer m_objToolStripRenderer;
        /// <summary>
        /// Defaults to inches. It is copied into the settings and the paper size combo box, not
        /// into the unit manager.
        /// </summary>
        private EScaleUnit m_intDisplayUnit=EScaleUnit.Inch;
        /// <summary>
        /// Null until PageSettingsInternal first runs. After that it lives until Dispose and is
        /// never replaced.
        /// </summary>
        private CanvasPageSettings m_objPageSettings=null;
        /// <summary>
        /// Shared by OnLoad, cmbOrientation_SelectedIndexChanged and UpdatePreviewInternal. The
        /// first two suspend it, and the last one checks it before every redraw.
        /// </summary>
        private SuspendEvent m_objSuspendUpdatePreview;

        /// <summary>
        /// Designer-created controls. The four margin fields and the two size fields are
        /// PropertyControls, which UpdateMarginBindingsInternal binds to named properties of the
        /// settings object.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel objPrinterSettings;
        private Privivan.Ui.Forms.PaperSizeComboBox cmbPaperSize;
        private Privivan.Ui.Forms.VSHeader vsHeader3;
        private System.Windows.Forms.Label label5;
        private Privivan.Ui.Forms.VSHeader vsHeader5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private Privivan.Ui.Forms.PaperOrientationComboBox cmbOrientation;
        private Privivan.Ui.Forms.PropertyControl txtMarginTop;
        private Privivan.Ui.Forms.PropertyControl txtMarginLeft;
        private Privivan.Ui.Forms.PropertyControl txtMarginBottom;
        private Privivan.Ui.Forms.PropertyControl txtMarginRight;
        private ScrollableCanvasControl m_objCanvasControl;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Privivan.Ui.Forms.VSHeader vsHeader1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Label lblCustomHeight;
        private System.Windows.Forms.Label lblCustomWidth;
        private Privivan.Ui.Forms.PropertyControl txtPageWidth;
        private Privivan.Ui.Forms.PropertyControl txtPageHeight;

        public CanvasPageSetupDialog()
        {
            // No field is bound here; bindings are first made when OnLoad reads
            // PageSettingsInternal.
            this.InitializeComponent();
        }

        /// <summary>
        /// The page whose settings are shown and later used for units. It must be set before the
        /// dialog loads, because OnLoad and ApplyToPageInternal read it without a null check.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CanvasPage Page
        {
            get { return m_objPage; }
            set
            {
                if(value!=m_objPage)
                    m_objPage=value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Privivan.Ui.UIManager UIManager
        {
            get { return this.UiService.UIManager; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IScaleUnitManager ScaleUnitManager
        {
            get { return ScaleUnitManagerUtility.GetRequiredScaleUnitManager(this.UiService); }
        }

        /// <summary>
        /// Unit used by the settings and the paper size list. It is read when the settings are
        /// first created and in OnLoad, so a change after that does not reach the fields already
        /// bound.
        /// </summary>
        [DisplayName("Display Unit")]
        public EScaleUnit DisplayUnit
        {
            get { return m_intDisplayUnit; }
            set
            {
                if(value!=m_intDisplayUnit)
                {
                    m_intDisplayUnit=value;
                }
            }
        }

        /// <summary>
        /// Rebinds the four margin fields and the two size fields to the current settings object.
        /// In landscape the margin fields are rotated: the Left field edits MarginBottom, Top edits
        /// MarginRight, Right edits MarginTop and Bottom edits MarginLeft. The stored margins
        /// therefore keep their unrotated sides while the user sees the sides of the turned page.
        /// Each control is finalized before it is initialized again, so no field stays bound to its
        /// old property.
        /// </summary>
        private void UpdateMarginBindingsInternal()
        {
            if(m_objPageSettings!=null)
            {
                // Width and height are bound the same way in both orientations. They always edit
                // the paper's unrotated size.
                txtPageWidth.Finalize();
                txtPageHeight.Finalize();

                txtPageWidth.Initialize(m_objPageSettings,"PageWidth");
                txtPageHeight.Initialize(m_objPageSettings,"PageHeight");

                // Read after the settings' Orientation has been set, so in
                // cmbOrientation_SelectedIndexChanged this is the newly chosen value.
                EPaperOrientation intOrientation=m_objPageSettings.Orientation;

                txtMarginLeft.Finalize();
                txtMarginTop.Finalize();
                txtMarginRight.Finalize();
                txtMarginBottom.Finalize();

                // Any orientation other than Portrait takes the rotated mapping.
                if(intOrientation==EPaperOrientation.Portrait)
                {
                    txtMarginLeft.Initialize(m_objPageSettings,"MarginLeft");
                    txtMarginTop.Initialize(m_objPageSettings,"MarginTop");
                    txtMarginRight.Initialize(m_objPageSettings,"MarginRight");
                    txtMarginBottom.Initialize(m_objPageSettings,"MarginBottom");
                }
                else
                {
                    // For example, page margins Left 1, Top 2, Right 3 and Bottom 4 in landscape
                    // show as Left 4, Top 3, Right 2 and Bottom 1.
                    txtMarginLeft.Initialize(m_objPageSettings,"MarginBottom");
                    txtMarginTop.Initialize(m_objPageSettings,"MarginRight");
                    txtMarginRight.Initialize(m_objPageSettings,"MarginTop");
                    txtMarginBottom.Initialize(m_objPageSettings,"MarginLeft");
                }
            }
        }

        /// <summary>
        /// Creates the settings on first use, copies the display unit into them and binds the
        /// fields to them. Because UpdateMarginBindingsInternal returns early while
        /// m_objPageSettings is null, the field must be assigned before that call.
        /// </summary>
        [Browsable(false)]
        private CanvasPageSettings PageSettingsInternal
        {
            get
            {
                if(m_objPageSettings==null)
                {
                    // UIManager comes from the UI service, so the settings cannot be created
                    // before that service is available.
                    m_objPageSettings=new CanvasPageSettings(UIManager);
                    m_objPageSettings.DisplayUnit=this.DisplayUnit;
                    UpdateMarginBindingsInternal();
                }

                return m_objPageSettings;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripRenderer ToolStripRenderer
        {
            // A professional renderer is created on first read if none was set.
            get { 
                if(m_objToolStripRenderer==null)
                    m_objToolStripRenderer=new ToolStripProfessionalRenderer();

                return m_objToolStripRenderer;
            }
            set
            {
                m_objToolStripRenderer=value;
            }
        }

        /// <summary>
        /// Builds the page size lists, binds the fields and creates the preview. Any exception is
        /// shown in a dialog instead of being thrown out of the load.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            WindowsApplicationUtility.SetApplicationIcon(this);

            // The page, the UI manager and the culture manager are all read from here on. Page
            // must already be set, or the margin copy below fails on a null page.
            this.CenterToParent();
            UIManager objUIManager=UIManager;
            m_objCultureManager=Privivan.Globalization.CultureManagerUtility.GetRequiredCultureManager(UiService);
            CanvasPage objPage=this.Page;

            // A single top-centred page, zoomed to fit both width and height, so the whole preview
            // sheet stays visible when the panel is resized.
            CanvasSinglePageLayout objLayout=new CanvasSinglePageLayout();
            objLayout.Alignment=ContentAlignment.TopCenter;

            m_objCanvasControl.PageLayout=objLayout;
            m_objCanvasControl.AutoZoomType=EAutoZoomType.FitPageWidthAndHeight;

            IScaleUnitManager objUnitManager=this.ScaleUnitManager;


            // Apply margins from page (in global coordinate)
            CanvasPageSettings objPageSettings=this.PageSettingsInternal;
            // The page stores its margins in its own unit, while the settings and the edit fields
            // work in the system unit, so each side is converted here. These are the page's own
            // sides, before any rotated display.
            objPageSettings.MarginLeft=ScaleUnitUtility.Convert(objPage.PaperMargins.Left,objPage.Unit,objUnitManager.SystemUnit);
            objPageSettings.MarginTop=ScaleUnitUtility.Convert(objPage.PaperMargins.Top,objPage.Unit,objUnitManager.SystemUnit);
            objPageSettings.MarginRight=ScaleUnitUtility.Convert(objPage.PaperMargins.Right,objPage.Unit,objUnitManager.SystemUnit);
            objPageSettings.MarginBottom=ScaleUnitUtility.Convert(objPage.PaperMargins.Bottom,objPage.Unit,objUnitManager.SystemUnit);
            
            try
            {
                // While suspended, UpdatePreviewInternal does nothing. This keeps the many handler
                // calls below from each redrawing a preview page that may not exist yet. The
                // finally block redraws once if Resume reports that it may.
                m_objSuspendUpdatePreview.Suspend();
                try
                {
                    
                    cmbOrientation.SuspendLayout();
                    try
                    {
                        cmbOrientation.BeginUpdate();
                        try
                        {
                            cmbOrientation.CultureManager=this.m_objCultureManager;
                            cmbOrientation.Items.Clear();
                            cmbOrientation.Items.AddRange(PaperOrientation.DefaultArray);
                            EPaperOrientation intOrientation=objPage.Orientation;
                            // With an empty list the selection is not set. The handler below then
                            // reads whatever the combo box currently reports.
                            if(cmbOrientation.Items.Count > 0 )
                                cmbOrientation.SelectedOrientationValue=intOrientation;
                            // Called directly so the settings hold the page's orientation and the
                            // margin fields are bound to match it, whether or not setting the
                            // selection raised the event.
                            cmbOrientation_SelectedIndexChanged(cmbOrientation,EventArgs.Empty);
                        }
                        finally
                        {
                            cmbOrientation.EndUpdate();
                        }
                    } 
                    finally
                    {
                        cmbOrientation.ResumeLayout();
                    }

                    // Read before the list is rebuilt. If the size is not in the standard list, it
                    // is kept as a custom entry rather than lost.
                    PaperSizeF objOldPaperSize=objPage.PaperSize;

                    cmbPaperSize.SuspendLayout();
                    try
                    {
                        cmbPaperSize.BeginUpdate();
                        try
                        {
                            cmbPaperSize.DisplayUnit=DisplayUnit;
                            cmbPaperSize.CultureManager=this.m_objCultureManager;
                            cmbPaperSize.Items.Clear();
                            cmbPaperSize.Items.AddRange(StandardPaperSizeF.StandardPrinterPaperSizes);
                            // Turning sorting on and straight off sorts the standard sizes once.
                            // The custom entry added afterwards then stays at the end of the list
                            // instead of being sorted in among them.
                            cmbPaperSize.Sorted=true;
                            cmbPaperSize.Sorted=false;
                    
                            // If the page's size matches a standard entry, that entry is selected
                            // and the custom entry keeps its A4 starting values until the user
                            // picks it.
                            bool blnExist=cmbPaperSize.ContainsPaperSize(objOldPaperSize);
                    
                            if(blnExist)
                                cmbPaperSize.SelectedPaperSize=objOldPaperSize;

                            // It is custom page size
                            CustomPaperSizeF objCustomPaperSize=new CustomPaperSizeF(PaperSizeF.A4);

                            cmbPaperSize.Items.Add(objCustomPaperSize);
                            if(blnExist==false)
                            {
                                // Example: a page whose size matches no standard entry keeps its
                                // own width, height and unit through this custom entry, which is
                                // then selected.
                                objCustomPaperSize.Size=objOldPaperSize.Size;
                                objCustomPaperSize.Unit=objOldPaperSize.Unit;
                                cmbPaperSize.SelectedPaperSize=objCustomPaperSize;
                            }

                            // Called directly so the settings, the enabled state of the size
                            // fields and the preview are filled in even when setting the selection
                            // raised no event.
                            cmbPaperSize_SelectedIndexChanged(cmbPaperSize,EventArgs.Empty);
                        }
                        finally
                        {
                            cmbPaperSize.EndUpdate();
                        }
                    }
                    finally
                    {
                        cmbPaperSize.ResumeLayout();
                    }

                    // Rulers are hidden and page margins are shown, so the preview shows only the
                    // sheet and its margin lines.
                    CanvasDocument objDocument=new CanvasDocument();
                    objDocument.ShowRuler=false;
                    objDocument.ShowPageMargins=true;

                    UISiteManagerUtility.InitializeObject(objUIManager,objDocument);

                    // The preview is a separate page in a throwaway document. Edits are shown on
                    // it and the real page is left untouched until Apply is called.
                    m_objPreviewPage=new CanvasPageSetupPreviewPage();
                    m_objPreviewPage.Name="Page Setup Preview";
                    // These values come straight from the page, in the page's unit. When Resume
                    // allows it, the UpdatePreviewInternal call in the finally block replaces them
                    // with the converted settings.
                    m_objPreviewPage.PaperSize=objOldPaperSize;
                    m_objPreviewPage.Orientation=objPage.Orientation;
                    m_objPreviewPage.PaperMargins=objPage.PaperMargins;

                    UISiteManagerUtility.InitializeObject(objUIManager,m_objPreviewPage);
                    objDocument.Pages.Add(m_objPreviewPage);

                    m_objCanvasControl.SuspendLayout();
                    try
                    {
                        m_objCanvasControl.BeginUpdate();
                        try
                        {
                            // The document is set inside an update block, so the canvas lays out
                            // and draws the new document once.
                            m_objCanvasControl.Document=objDocument;
                        }
                        finally
                        {
                            m_objCanvasControl.EndUpdate();
                        }
                    }
                    finally
                    {
                        m_objCanvasControl.ResumeLayout(true);
                    }
                }
                finally
                {
                    // Resume returns whether updates may run again. Only then is the preview
                    // drawn, once.
                    if(m_objSuspendUpdatePreview.Resume())
                        UpdatePreviewInternal();
                }
            }
            catch(Exception ex)
            {
                // The catch also wraps the finally block, so an exception from the final preview
                // update lands here too. The form still opens, but the preview may be only partly
                // filled.
                WindowsApplicationUtility.ShowExceptionDialog(this,ex);
            }
        }

        private void Margin_ValueChanged(object sender, EventArgs e)
        {
            // The bound fields write to the settings object, so the preview only needs to be
            // redrawn from it.
            UpdatePreviewInternal();
        }

        private void cmbOrientation_SelectedIndexChanged(object sender,EventArgs e)
        {
            // Orientation does not swap PageWidth and PageHeight. It only changes which stored
            // margin each field edits and how the preview page is turned.
            CanvasPageSettings objPageSettings=this.PageSettingsInternal;
            // The preview is suspended while orientation and bindings change, so the rebinding
            // cannot redraw with half-updated fields. One update follows after Resume.
            m_objSuspendUpdatePreview.Suspend();

            try
            {
                objPageSettings.Orientation=cmbOrientation.SelectedOrientationValue;
                UpdateMarginBindingsInternal();
            }
            finally
            {
                // The return value is not used here. The call below still goes through the Perform
                // check, so it is a no-op while an outer suspension, such as the one in OnLoad, is
                // still in force.
                m_objSuspendUpdatePreview.Resume();
            }

            UpdatePreviewInternal();
        }


        /// <summary>
        /// Width and height can be edited only for the custom entry. The chosen size is copied into
        /// the settings in the system unit, which overwrites any custom values typed before.
        /// </summary>
        private void cmbPaperSize_SelectedIndexChanged(object sender,EventArgs e)
        {
            PaperSizeF objPaperSize=cmbPaperSize.SelectedPaperSize;
            // Only the custom entry is a CustomPaperSizeF. Each standard entry leaves the width
            // and height fields disabled.
            bool blnIsCustom=(objPaperSize is CustomPaperSizeF);
            lblCustomWidth.Enabled=blnIsCustom;
            txtPageWidth.Enabled=blnIsCustom;
            lblCustomHeight.Enabled=blnIsCustom;
            txtPageHeight.Enabled=blnIsCustom;

            CanvasPageSettings objSettings=this.PageSettingsInternal;

            IScaleUnitManager objUnitManager=this.ScaleUnitManager;

            // This stores the combo box's own item rather than a copy. The size handlers below
            // rely on this when they change the custom entry's size in place.
            objSettings.PaperSize=objPaperSize;
            // For example, a size of 210 by 297 in millimetres, with the system unit in inches, is
            // stored as about 8.27 by 11.69.
            objSettings.PageWidth=ScaleUnitUtility.Convert(objPaperSize.Width,objPaperSize.Unit,objUnitManager.SystemUnit);
            objSettings.PageHeight=ScaleUnitUtility.Convert(objPaperSize.Height,objPaperSize.Unit,objUnitManager.SystemUnit);

            UpdatePreviewInternal();
        }

        /// <summary>
        /// A width typed for a custom size is converted from the system unit back to the custom
        /// entry's own unit, and its height is kept. The combo box is repainted so its shown size
        /// follows the edit. For a standard size nothing happens.
        /// </summary>
        private void txtPageWidth_ValueChanged(object sender,EventArgs e)
        {
            CanvasPageSettings objPageSettings=PageSettingsInternal;
            // This is the same object as the selected combo box item, so resizing it changes what
            // the list shows. That is why the combo box is invalidated.
            CustomPaperSizeF objCustomPaperSize=objPageSettings.PaperSize as CustomPaperSizeF;
            if(objCustomPaperSize!=null)
            {
                IScaleUnitManager objUnitManager=this.ScaleUnitManager;
                // Example: with inches as the system unit and a custom entry in millimetres, a
                // typed width of 8 is stored as 203.2 mm.
                objCustomPaperSize.Size=new SizeF(ScaleUnitUtility.Convert(objPageSettings.PageWidth,objUnitManager.SystemUnit,objCustomPaperSize.Unit),objCustomPaperSize.Height);
            
                cmbPaperSize.Invalidate();
                UpdatePreviewInternal();
            }
        }

        /// <summary>
        /// This is the same as the width handler but for height, and it keeps the current width.
        /// </summary>
        private void txtPageHeight_ValueChanged(object sender,EventArgs e)
        {
            CanvasPageSettings objPageSettings=PageSettingsInternal;
            CustomPaperSizeF objCustomPaperSize=objPageSettings.PaperSize as CustomPaperSizeF;


            if(objCustomPaperSize!=null)
            {
                IScaleUnitManager objUnitManager=this.ScaleUnitManager;
                {
                    // The width is taken from the custom entry in its own unit, not from
                    // PageWidth, so only the height changes in this step.
                    objCustomPaperSize.Size=new SizeF(objCustomPaperSize.Width, ScaleUnitUtility.Convert(objPageSettings.PageHeight,objUnitManager.SystemUnit,objCustomPaperSize.Unit));
                
                    cmbPaperSize.Invalidate();
                    UpdatePreviewInternal();
                }
            }
        }

        /// <summary>
        /// Does nothing while updates are suspended. Otherwise it copies the current settings onto
        /// the preview page inside a canvas update, so the page is redrawn once.
        /// </summary>
        private void UpdatePreviewInternal()
        {
            // Perform is false while a Suspend is still active, as during OnLoad and while the
            // orientation is being rebound.
            if(m_objSuspendUpdatePreview.Perform())
            {
                CanvasPageSettings objPageSettings=this.PageSettingsInternal;


                // The update block around the page changes lets the canvas redraw once after all
                // three values are set, not once for each.
                m_objCanvasControl.SuspendLayout();
                try
                {
                    m_objCanvasControl.BeginUpdate();
                    try
                    {
                        // Only the preview page is changed. The real page is written only through
                        // Apply.
                        ApplyToPageInternal(m_objPreviewPage);
                    }
                    finally
                    {
                        m_objCanvasControl.EndUpdate();
                    }
                }
                finally
                {
                    m_objCanvasControl.ResumeLayout();
                }
            }

        }

        /// <summary>
        /// Converts size and margins into the unit of the page being edited, not the unit of
        /// objPage. The preview and the real page therefore receive the same numbers.
        /// </summary>
        private void ApplyToPageInternal(CanvasPage objPage)
        {
            CanvasPageSettings objSettings=this.PageSettingsInternal;

            EScaleUnit intPageUnit=this.Page.Unit;

            objPage.SuspendLayout();
            try
            {
                // ChangeUnit converts the size. Margins come from GetMargins in the same target
                // unit, so size and margins on the page agree.
                objPage.PaperSize=objSettings.PaperSize.ChangeUnit(intPageUnit);
                objPage.PaperMargins=objSettings.GetMargins(intPageUnit);
                // Orientation is set last, after the unrotated size and margins, so that size and
                // margins are already in place when the page is turned.
                objPage.Orientation=objSettings.Orientation;
            }
            finally
            {
                objPage.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Writes the settings to objPage inside one transaction, so undo reverts them as one step.
        /// Each value is set only if it differs. Values go through property descriptors, not direct
        /// assignment, so the change is recorded. If an exception leaves the block before Commit,
        /// the transaction is disposed without being committed.
        /// </summary>
        public void Apply(CanvasPage objPage)
        {
            // Reads the same settings that the preview shows, so Apply writes exactly what the
            // user last saw.
            CanvasPageSettings objSettings=this.PageSettingsInternal;
            // The unit comes from Page, not from objPage, so a page with another unit receives
            // numbers in Page's unit.
            EScaleUnit intPageUnit=this.Page.Unit;

            UIManager objManager=UIManager;

            using(UITransaction objTransaction=objManager.CreateTransaction("Change page settings"))
            {
                // Properties are looked up by name on the page's type. Each name below must exist
                // on it, or the indexer returns null and SetValue fails.
                PropertyDescriptorCollection objProperties=TypeDescriptor.GetProperties(objPage);

                objPage.SuspendLayout();
                try
                {
                    {
                        PaperSizeF objNewPaperSize=objSettings.PaperSize.ChangeUnit(intPageUnit);
                        // A value that is already equal is left alone, so an unchanged dialog
                        // records no property change in the transaction.
                        if(objPage.PaperSize!=objNewPaperSize)
                            objProperties["PaperSize"].SetValue(objPage,objNewPaperSize);
                    }

                    {
                        PaddingF objNewMargins=objSettings.GetMargins(intPageUnit);
                        if(objPage.PaperMargins!=objNewMargins)
                            objProperties["PaperMargins"].SetValue(objPage,objNewMargins);
                    }

                    if(objPage.Orientation!=objSettings.Orientation)
                        objProperties["Orientation"].SetValue(objPage,objSettings.Orientation);
                }
                finally
                {
                    objPage.ResumeLayout(true);
                }
                // The print document's default page settings follow the page. Each change is an
                // executed command inside the same transaction.
                if(objPage.HasPrintDocument)
                {
                    IPrintDocument objPrintDocument=objPage.PrintDocument;
                    // These are the print document's default page settings, changed through
                    // commands so that they join the same undo step.
                    DocumentPagePrinterSettings objSettings1=objPrintDocument.PrinterSettings.DefaultPagePrinterSettings;
                    if(objSettings1.Orientation!=objSettings.Orientation)
                        new ObjectPropertyChangedCommand<DocumentPagePrinterSettings,EPaperOrientation>(
                            objManager,
                            objSettings1,
                            delegate(DocumentPagePrinterSettings objComponent,EPaperOrientation intNewOrientation)
                            {
                                objComponent.Orientation=intNewOrientation;
                            },objSettings1.Orientation,objSettings.Orientation,"Change orientation").Execute();

                    // Unlike the page size above, this size is not converted. It is passed in its
                    // own unit, which goes into the printer lookup along with it.
                    PaperSizeF objNewPaperSize=objSettings.PaperSize;

                    // Custom sizes are not sent to the printer settings. A standard size is passed
                    // on only if the printer's own list holds a match, and only when that match
                    // differs from the current one.
                    if(objNewPaperSize!=null && objNewPaperSize as CustomPaperSizeF==null)
                    {
                        PrinterPaperSizeF objNewPrintDocumentPaperSize=null;

                        Printer objPrinter=objPrintDocument.PrinterSettings.Printer;
                    
                        if(objPrinter!=null)
                        {
                            PrinterPaperSizeFCollection objPaperSizes=objPrinter.PaperSizes;
                            SizeF objNewSize=objNewPaperSize.Size;
                            if(
                                PaperSizeF.TryGetPaperSize(
                                    objPaperSizes,
                                    objNewPaperSize.RawKind,objNewPaperSize.Kind,null,
                                    ref objNewSize,objNewPaperSize.Unit,out objNewPrintDocumentPaperSize)
                                && objSettings1.PaperSize!=objNewPrintDocumentPaperSize)
                            {
                                new ObjectPropertyChangedCommand<DocumentPagePrinterSettings,PrinterPaperSizeF>(
                                    objManager,objSettings1,
                                    delegate(DocumentPagePrinterSettings objComponent,PrinterPaperSizeF objNewPaperSize1)
                                    {
                                        objComponent.PaperSize=objNewPaperSize1;
                                    },objSettings1.PaperSize,objNewPrintDocumentPaperSize,"Change paper size").Execute();
                            }
                        }
                    }
                }

                // Reached only when every step above has succeeded. After it, the page and the
                // print document changes are kept together.
                objTransaction.Commit();
            }
        }

        private void cmdOK_Click(object sender,EventArgs e)
        {
            // A field left with a value that is not valid has told the user why; the dialog then
            // stays open, as it does when a size or margin check below fails (the method returns
            // without setting DialogResult).
            if(this.PerformValidation()==false)
                return;
            // The scale unit manager's DisplayUnit is used only to format the messages. It is
            // separate from the dialog's own DisplayUnit property.
            IScaleUnitManager objScaleUnitManager=ScaleUnitManager;
            CanvasPageSettings objPageSettings=PageSettingsInternal;

            EScaleUnit intTargetUnit=objScaleUnitManager.SystemUnit;
            EScaleUnit intDisplayUnit=objScaleUnitManager.DisplayUnit;
            // The minimum page side is half an inch, converted into the system unit that PageWidth
            // and PageHeight are stored in. For example, if the system unit is millimetres, 0.5 in
            // becomes 12.7.
            float sngMinimumUnit=ScaleUnitUtility.Convert(0.5f,EScaleUnit.Inch,intTargetUnit);

            // PageWidth and PageHeight are the unrotated paper sides, stored in the system unit,
            // the same unit as the minimum.
            if(objPageSettings.PageWidth < sngMinimumUnit || objPageSettings.PageHeight < sngMinimumUnit)
            {
                MessageBox.Show(this,
                    "The page size must be larger than or equal to "+ScaleUnitUtility.ToString(sngMinimumUnit,System.Globalization.CultureInfo.CurrentCulture,intTargetUnit,intDisplayUnit,"0.##",EMeasurementType.Normal)+".",
                    "Page size",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // Margins may not be negative, and each opposite pair must fit in the page. For
            // example, on a page 8.5 units wide, left 4 plus right 4.5 still passes because the
            // check is "greater than", but left 4 plus right 4.6 is rejected. All values compared
            // here are in the system unit.
            if(objPageSettings.MarginLeft<0 || objPageSettings.MarginTop<0 || objPageSettings.MarginRight<0 || objPageSettings.MarginBottom<0
                || objPageSettings.MarginLeft+objPageSettings.MarginRight > objPageSettings.PageWidth 
                || objPageSettings.MarginTop+objPageSettings.MarginBottom > objPageSettings.PageHeight)
            {
                MessageBox.Show(this,
                    "The margins must be larger than or equal to 0 "+ScaleUnitUtility.ToString(intDisplayUnit,System.Globalization.CultureInfo.CurrentCulture,Privivan.Resource.EStringResourceOptions.None,EMeasurementType.Normal)
                    +", and must fit within the page size.",
                    "Margins",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }


            // The OK button has no DialogResult of its own, so the form closes only when this line
            // runs. Cancel closes through its designer-set DialogResult.
            this.DialogResult=DialogResult.OK;
        }

        /// <summary>
        /// The property controls are disposed here as well as through components. The settings
        /// object is owned by this dialog and disposed with it.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed guard, together with the nulling below, means a second call does not
            // dispose anything again.
            if(!this.IsDisposed)
            {
                if(bIsDisposing)
                {
                    if(components!=null)
                    {
                        components.Dispose();
                        components=null;
                    }

                    // The bound property controls are disposed before the settings object they
                    // were bound to.
                    if(txtMarginLeft!=null)
                    {
                        txtMarginLeft.Dispose();
                        txtMarginLeft=null;
                    }

                    if(txtMarginTop!=null)
                    {
                        txtMarginTop.Dispose();
                        txtMarginTop=null;
                    }

                    if(txtMarginRight!=null)
                    {
                        txtMarginRight.Dispose();
                        txtMarginRight=null;
                    }

                    if(txtMarginBottom!=null)
                    {
                        txtMarginBottom.Dispose();
                        txtMarginBottom=null;
                    }

                    if(txtPageWidth!=null)
                    {
                        txtPageWidth.Dispose();
                        txtPageWidth=null;
                    }

                    if(txtPageHeight!=null)
                    {
                        txtPageHeight.Dispose();
                        txtPageHeight=null;
                    }

                    if(m_objPageSettings!=null)
                    {
                        m_objPageSettings.Dispose();
                        m_objPageSettings=null;
                    }

                    m_objCultureManager=null;
                    // The page and the preview page are only released here, not disposed. The
                    // dialog does not dispose the edited page, and the preview page belongs to the
                    // preview document.
                    m_objPage=null;
                    m_objPreviewPage=null;
                    m_objToolStripRenderer=null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// Lays out a four-column, ten-row table. Rows 1 to 4 hold the Top, Left, Bottom and Right
        /// margin labels and fields, row 6 holds orientation, row 7 paper size, and rows 8 and 9
        /// the custom width and height. Every margin field raises Margin_ValueChanged. The preview
        /// sits in the fixed right panel of a split container, and OK and Cancel are the form's
        /// accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.objPrinterSettings=new System.Windows.Forms.TableLayoutPanel();
            this.txtPageHeight=new Privivan.Ui.Forms.PropertyControl();
            this.lblCustomHeight=new System.Windows.Forms.Label();
            this.txtPageWidth=new Privivan.Ui.Forms.PropertyControl();
            this.lblCustomWidth=new System.Windows.Forms.Label();
            this.cmbPaperSize=new Privivan.Ui.Forms.PaperSizeComboBox();
            this.vsHeader3=new Privivan.Ui.Forms.VSHeader();
            this.label5=new System.Windows.Forms.Label();
            this.vsHeader5=new Privivan.Ui.Forms.VSHeader();
            this.label6=new System.Windows.Forms.Label();
            this.label7=new System.Windows.Forms.Label();
            this.label8=new System.Windows.Forms.Label();
            this.label16=new System.Windows.Forms.Label();
            this.label17=new System.Windows.Forms.Label();
            this.cmbOrientation=new Privivan.Ui.Forms.PaperOrientationComboBox();
            this.txtMarginTop=new Privivan.Ui.Forms.PropertyControl();
            this.txtMarginLeft=new Privivan.Ui.Forms.PropertyControl();
            this.txtMarginBottom=new Privivan.Ui.Forms.PropertyControl();
            this.txtMarginRight=new Privivan.Ui.Forms.PropertyControl();
            this.splitContainer1=new System.Windows.Forms.SplitContainer();
            this.m_objCanvasControl=new ScrollableCanvasControl();
            this.vsHeader1=new Privivan.Ui.Forms.VSHeader();
            this.panel2=new System.Windows.Forms.Panel();
            this.cmdOK=new System.Windows.Forms.Button();
            this.cmdCancel=new System.Windows.Forms.Button();
            this.objPrinterSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPageHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPageWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vsHeader3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vsHeader5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_objCanvasControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vsHeader1)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // objPrinterSettings
            // 
            this.objPrinterSettings.AutoSize=true;
            this.objPrinterSettings.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.objPrinterSettings.ColumnCount=4;
            this.objPrinterSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,10F));
            this.objPrinterSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.objPrinterSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.objPrinterSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
            this.objPrinterSettings.Controls.Add(this.txtPageHeight,3,9);
            this.objPrinterSettings.Controls.Add(this.lblCustomHeight,2,9);
            this.objPrinterSettings.Controls.Add(this.txtPageWidth,3,8);
            this.objPrinterSettings.Controls.Add(this.lblCustomWidth,2,8);
            this.objPrinterSettings.Controls.Add(this.cmbPaperSize,2,7);
            this.objPrinterSettings.Controls.Add(this.vsHeader3,0,5);
            this.objPrinterSettings.Controls.Add(this.label5,1,1);
            this.objPrinterSettings.Controls.Add(this.vsHeader5,0,0);
            this.objPrinterSettings.Controls.Add(this.label6,1,2);
            this.objPrinterSettings.Controls.Add(this.label7,1,3);
            this.objPrinterSettings.Controls.Add(this.label8,1,4);
            this.objPrinterSettings.Controls.Add(this.label16,1,6);
            this.objPrinterSettings.Controls.Add(this.label17,1,7);
            this.objPrinterSettings.Controls.Add(this.cmbOrientation,2,6);
            this.objPrinterSettings.Controls.Add(this.txtMarginTop,2,1);
            this.objPrinterSettings.Controls.Add(this.txtMarginLeft,2,2);
            this.objPrinterSettings.Controls.Add(this.txtMarginBottom,2,3);
            this.objPrinterSettings.Controls.Add(this.txtMarginRight,2,4);
            this.objPrinterSettings.Dock=System.Windows.Forms.DockStyle.Top;
            this.objPrinterSettings.Location=new System.Drawing.Point(0,0);
            this.objPrinterSettings.Name="objPrinterSettings";
            this.objPrinterSettings.RowCount=10;
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.objPrinterSettings.Size=new System.Drawing.Size(255,359);
            this.objPrinterSettings.TabIndex=4;
            // 
            // txtPageHeight
            // 
            this.txtPageHeight.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.txtPageHeight.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtPageHeight.Location=new System.Drawing.Point(127,333);
            this.txtPageHeight.Name="txtPageHeight";
            this.txtPageHeight.Size=new System.Drawing.Size(125,23);
            this.txtPageHeight.TabIndex=19;
            this.txtPageHeight.Text="propertyControl2";
            this.txtPageHeight.ValueChanged+=new System.EventHandler(this.txtPageHeight_ValueChanged);
            // 
            // lblCustomHeight
            // 
            this.lblCustomHeight.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.lblCustomHeight.AutoSize=true;
            this.lblCustomHeight.Location=new System.Drawing.Point(80,330);
            this.lblCustomHeight.Name="lblCustomHeight";
            this.lblCustomHeight.Size=new System.Drawing.Size(41,29);
            this.lblCustomHeight.TabIndex=17;
            this.lblCustomHeight.Text="&Height:";
            this.lblCustomHeight.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPageWidth
            // 
            this.txtPageWidth.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.txtPageWidth.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtPageWidth.Location=new System.Drawing.Point(127,304);
            this.txtPageWidth.Name="txtPageWidth";
            this.txtPageWidth.Size=new System.Drawing.Size(125,23);
            this.txtPageWidth.TabIndex=18;
            this.txtPageWidth.Text="propertyControl1";
            this.txtPageWidth.ValueChanged+=new System.EventHandler(this.txtPageWidth_ValueChanged);
            // 
            // lblCustomWidth
            // 
            this.lblCustomWidth.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.lblCustomWidth.AutoSize=true;
            this.lblCustomWidth.Location=new System.Drawing.Point(80,301);
            this.lblCustomWidth.Name="lblCustomWidth";
            this.lblCustomWidth.Size=new System.Drawing.Size(38,29);
            this.lblCustomWidth.TabIndex=16;
            this.lblCustomWidth.Text="&Width:";
            this.lblCustomWidth.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbPaperSize
            // 
            this.cmbPaperSize.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.objPrinterSettings.SetColumnSpan(this.cmbPaperSize,2);
            this.cmbPaperSize.FormattingEnabled=true;
            this.cmbPaperSize.Location=new System.Drawing.Point(80,256);
            this.cmbPaperSize.Name="cmbPaperSize";
            this.cmbPaperSize.Padding=new System.Windows.Forms.Padding(5);
            this.cmbPaperSize.Size=new System.Drawing.Size(172,42);
            this.cmbPaperSize.TabIndex=7;
            this.cmbPaperSize.SelectedIndexChanged+=new System.EventHandler(this.cmbPaperSize_SelectedIndexChanged);
            // 
            // vsHeader3
            // 
            this.vsHeader3.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.objPrinterSettings.SetColumnSpan(this.vsHeader3,4);
            this.vsHeader3.ForeColor=System.Drawing.SystemColors.Highlight;
            this.vsHeader3.HeaderStyle=Privivan.Ui.Forms.EVSHeaderStyle.Line;
            this.vsHeader3.Image=null;
            this.vsHeader3.Location=new System.Drawing.Point(3,172);
            this.vsHeader3.Margin=new System.Windows.Forms.Padding(3,20,3,3);
            this.vsHeader3.Name="vsHeader3";
            this.vsHeader3.Size=new System.Drawing.Size(249,30);
            this.vsHeader3.TabIndex=6;
            this.vsHeader3.Text="Layout";
            // 
            // label5
            // 
            this.label5.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize=true;
            this.label5.Location=new System.Drawing.Point(13,36);
            this.label5.Name="label5";
            this.label5.Size=new System.Drawing.Size(29,29);
            this.label5.TabIndex=0;
            this.label5.Text="&Top:";
            this.label5.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // vsHeader5
            // 
            this.vsHeader5.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.objPrinterSettings.SetColumnSpan(this.vsHeader5,4);
            this.vsHeader5.ForeColor=System.Drawing.SystemColors.Highlight;
            this.vsHeader5.HeaderStyle=Privivan.Ui.Forms.EVSHeaderStyle.Line;
            this.vsHeader5.Image=null;
            this.vsHeader5.Location=new System.Drawing.Point(3,3);
            this.vsHeader5.Name="vsHeader5";
            this.vsHeader5.Size=new System.Drawing.Size(249,30);
            this.vsHeader5.TabIndex=4;
            this.vsHeader5.Text="Margins";
            // 
            // label6
            // 
            this.label6.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.label6.AutoSize=true;
            this.label6.Location=new System.Drawing.Point(13,65);
            this.label6.Name="label6";
            this.label6.Size=new System.Drawing.Size(28,29);
            this.label6.TabIndex=3;
            this.label6.Text="&Left:";
            this.label6.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize=true;
            this.label7.Location=new System.Drawing.Point(13,94);
            this.label7.Name="label7";
            this.label7.Size=new System.Drawing.Size(43,29);
            this.label7.TabIndex=5;
            this.label7.Text="&Bottom:";
            this.label7.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.label8.AutoSize=true;
            this.label8.Location=new System.Drawing.Point(13,123);
            this.label8.Name="label8";
            this.label8.Size=new System.Drawing.Size(35,29);
            this.label8.TabIndex=6;
            this.label8.Text="&Right:";
            this.label8.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label16
            // 
            this.label16.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.label16.AutoSize=true;
            this.label16.Location=new System.Drawing.Point(13,205);
            this.label16.Name="label16";
            this.label16.Size=new System.Drawing.Size(61,48);
            this.label16.TabIndex=15;
            this.label16.Text="Orientation:";
            this.label16.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)));
            this.label17.AutoSize=true;
            this.label17.Location=new System.Drawing.Point(13,253);
            this.label17.Name="label17";
            this.label17.Size=new System.Drawing.Size(56,48);
            this.label17.TabIndex=16;
            this.label17.Text="Page size:";
            this.label17.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbOrientation
            // 
            this.cmbOrientation.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.objPrinterSettings.SetColumnSpan(this.cmbOrientation,2);
            this.cmbOrientation.Location=new System.Drawing.Point(80,208);
            this.cmbOrientation.Name="cmbOrientation";
            this.cmbOrientation.Padding=new System.Windows.Forms.Padding(5);
            this.cmbOrientation.Size=new System.Drawing.Size(172,42);
            this.cmbOrientation.TabIndex=6;
            this.cmbOrientation.SelectedIndexChanged+=new System.EventHandler(this.cmbOrientation_SelectedIndexChanged);
            // 
            // txtMarginTop
            // 
            this.txtMarginTop.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.txtMarginTop.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.objPrinterSettings.SetColumnSpan(this.txtMarginTop,2);
            this.txtMarginTop.Location=new System.Drawing.Point(80,39);
            this.txtMarginTop.Name="txtMarginTop";
            this.txtMarginTop.Size=new System.Drawing.Size(172,23);
            this.txtMarginTop.TabIndex=19;
            this.txtMarginTop.Text="propertyControl5";
            this.txtMarginTop.ValueChanged+=new System.EventHandler(this.Margin_ValueChanged);
            // 
            // txtMarginLeft
            // 
            this.txtMarginLeft.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.txtMarginLeft.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.objPrinterSettings.SetColumnSpan(this.txtMarginLeft,2);
            this.txtMarginLeft.Location=new System.Drawing.Point(80,68);
            this.txtMarginLeft.Name="txtMarginLeft";
            this.txtMarginLeft.Size=new System.Drawing.Size(172,23);
            this.txtMarginLeft.TabIndex=20;
            this.txtMarginLeft.Text="propertyControl6";
            this.txtMarginLeft.ValueChanged+=new System.EventHandler(this.Margin_ValueChanged);
            // 
            // txtMarginBottom
            // 
            this.txtMarginBottom.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.txtMarginBottom.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.objPrinterSettings.SetColumnSpan(this.txtMarginBottom,2);
            this.txtMarginBottom.Location=new System.Drawing.Point(80,97);
            this.txtMarginBottom.Name="txtMarginBottom";
            this.txtMarginBottom.Size=new System.Drawing.Size(172,23);
            this.txtMarginBottom.TabIndex=21;
            this.txtMarginBottom.Text="propertyControl7";
            this.txtMarginBottom.ValueChanged+=new System.EventHandler(this.Margin_ValueChanged);
            // 
            // txtMarginRight
            // 
            this.txtMarginRight.Anchor=((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
                |System.Windows.Forms.AnchorStyles.Left)
                |System.Windows.Forms.AnchorStyles.Right)));
            this.txtMarginRight.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.objPrinterSettings.SetColumnSpan(this.txtMarginRight,2);
            this.txtMarginRight.Location=new System.Drawing.Point(80,126);
            this.txtMarginRight.Name="txtMarginRight";
            this.txtMarginRight.Size=new System.Drawing.Size(172,23);
            this.txtMarginRight.TabIndex=22;
            this.txtMarginRight.Text="propertyControl8";
            this.txtMarginRight.ValueChanged+=new System.EventHandler(this.Margin_ValueChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock=System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel=System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location=new System.Drawing.Point(10,10);
            this.splitContainer1.Name="splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll=true;
            this.splitContainer1.Panel1.Controls.Add(this.objPrinterSettings);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_objCanvasControl);
            this.splitContainer1.Panel2.Controls.Add(this.vsHeader1);
            this.splitContainer1.Panel2.Padding=new System.Windows.Forms.Padding(0,3,0,0);
            this.splitContainer1.Size=new System.Drawing.Size(719,500);
            this.splitContainer1.SplitterDistance=255;
            this.splitContainer1.SplitterWidth=10;
            this.splitContainer1.TabIndex=6;
            // 
            // m_objCanvasControl
            // 
            this.m_objCanvasControl.BorderStyle=System.Windows.Forms.BorderStyle.None;
            this.m_objCanvasControl.Dock=System.Windows.Forms.DockStyle.Fill;
            this.m_objCanvasControl.Location=new System.Drawing.Point(0,33);
            this.m_objCanvasControl.Name="m_objCanvasControl";
            this.m_objCanvasControl.Size=new System.Drawing.Size(454,467);
            this.m_objCanvasControl.TabIndex=5;
            // 
            // vsHeader1
            // 
            this.vsHeader1.Dock=System.Windows.Forms.DockStyle.Top;
            this.vsHeader1.ForeColor=System.Drawing.SystemColors.Highlight;
            this.vsHeader1.HeaderStyle=Privivan.Ui.Forms.EVSHeaderStyle.Line;
            this.vsHeader1.Image=null;
            this.vsHeader1.Location=new System.Drawing.Point(0,3);
            this.vsHeader1.Name="vsHeader1";
            this.vsHeader1.Size=new System.Drawing.Size(454,30);
            this.vsHeader1.TabIndex=6;
            this.vsHeader1.Text="Preview";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cmdOK);
            this.panel2.Controls.Add(this.cmdCancel);
            this.panel2.Dock=System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location=new System.Drawing.Point(10,510);
            this.panel2.Name="panel2";
            this.panel2.Size=new System.Drawing.Size(719,50);
            this.panel2.TabIndex=5;
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.Location=new System.Drawing.Point(553,15);
            this.cmdOK.Name="cmdOK";
            this.cmdOK.Size=new System.Drawing.Size(75,23);
            this.cmdOK.TabIndex=0;
            this.cmdOK.Text="&OK";
            this.cmdOK.UseVisualStyleBackColor=true;
            this.cmdOK.Click+=new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor=((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.DialogResult=System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location=new System.Drawing.Point(634,15);
            this.cmdCancel.Name="cmdCancel";
            this.cmdCancel.Size=new System.Drawing.Size(75,23);
            this.cmdCancel.TabIndex=1;
            this.cmdCancel.Text="&Cancel";
            this.cmdCancel.UseVisualStyleBackColor=true;
            // 
            // CanvasPageSetupDialog
            // 
            this.AcceptButton=this.cmdOK;
            this.AutoScaleDimensions=new System.Drawing.SizeF(6F,13F);
            this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton=this.cmdCancel;
            this.ClientSize=new System.Drawing.Size(739,570);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel2);
            this.MaximizeBox=false;
            this.MinimizeBox=false;
            this.Name="CanvasPageSetupDialog";
            this.Padding=new System.Windows.Forms.Padding(10);
            this.SizeGripStyle=System.Windows.Forms.SizeGripStyle.Show;
            this.Text="Page Setup";
            this.objPrinterSettings.ResumeLayout(false);
            this.objPrinterSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPageHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPageWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vsHeader3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vsHeader5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMarginRight)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_objCanvasControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vsHeader1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The page type used only for the preview document. Its overrides pass straight through to
        /// CanvasPage.
        /// </summary>
        private class CanvasPageSetupPreviewPage:CanvasPage
        {
            /// <summary>
            /// Starts with CanvasPage defaults. OnLoad then sets its name, paper size, orientation
            /// and margins and adds it to the preview document.
            /// </summary>
            public CanvasPageSetupPreviewPage() : base()
            {
            }

            protected override void OnPaint(CanvasElementPaintEventArgs e)
            {
                base.OnPaint (e);
            }

            protected override void Dispose(bool bIsDisposing)
            {
                base.Dispose (bIsDisposing);
            }

        }

    }
}
