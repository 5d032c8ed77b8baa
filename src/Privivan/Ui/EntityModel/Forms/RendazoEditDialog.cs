/*
 * Hosts a record-editing window around a properties editor control whose type is given to
 * InitializeDialog and which is only created, through the UI service, in OnBindData. The base
 * dialog drives the lifecycle: OnBeforeLoadData shows a loading title, and OnBindData creates and
 * docks the editor, fills the item type name into the menu and toolbar texts, and subscribes to
 * the editor's progress, enabled and title events. As the binding source moves,
 * OnInitializeCurrentItem hands the current item to the editor or brings the empty panel forward.
 * The OnUpdate...Menus overrides recompute enabled states from the binding source position and
 * count and from the undo context. Menu and toolbar clicks disable their own items and forward to
 * base-class commands. Because PropertyEditor throws while no editor exists, the menu, validation
 * and navigation overrides depend on OnBindData having run first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.EntityModel;
using Privivan.Undo;
using static Privivan.Ui.UIObject;

namespace Privivan.Ui.EntityModel.Forms
{
	/// <summary>
	/// Overrides the loading, binding, navigation, validation and menu-update hooks of
	/// RendazoDialog; toolbar buttons and menu items are wired to the same click handlers, so each
	/// command has one code path.
	/// </summary>
	public class RendazoEditDialog : RendazoDialog
	{
		#region DATA MEMBERS
		/// <summary>
		/// Created in OnBindData from m_objEditorType, then unsubscribed and set to null in
		/// Dispose; while it is null, PropertyEditor throws.
		/// </summary>
		private RendazoPropertiesEditor m_objEditor;// PROPERTY EDITOR FORM MUST BE SET BEFORE CALLING ShowEdit! ***
		/// <summary>
		/// Stored by InitializeDialog and passed to UiService.CreateInstance; the created object
		/// must cast to RendazoPropertiesEditor, or the cast in OnBindData throws
		/// InvalidCastException.
		/// </summary>
		private Type m_objEditorType; 
        
		/// <summary>
		/// Designer container that owns the resource string container; disposed and cleared in
		/// Dispose.
		/// </summary>
		private IContainer components;
		private System.Windows.Forms.StatusStrip tsStatus;
		private System.Windows.Forms.ToolStrip tbMain;
		private System.Windows.Forms.ToolStripButton tbMain_File_Save;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton tbMain_Edit_Undo;
		private System.Windows.Forms.ToolStripButton tbMain_Edit_Redo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton tbMain_Insert_New;
		private System.Windows.Forms.ToolStripButton tbMain_Edit_Delete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripButton tbMain_View_MultiEdit;
		private System.Windows.Forms.MenuStrip mnuMain;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_File;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Save;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_File_Close;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Undo;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Redo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Edit_Delete;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_View;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_View_MultiEdit;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Insert;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Insert_New;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Navigate;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Navigate_Previous;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Navigate_Next;
		private System.Windows.Forms.Panel pnlContents;
		private System.Windows.Forms.Panel pnlNone;
		private Privivan.Ui.Forms.HelpBox m_objNoneHelpBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton tbMain_Navigate_Previous;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		/// <summary>
		/// Shows the one-based record position; pressing Return in it navigates to the typed
		/// number.
		/// </summary>
		private System.Windows.Forms.ToolStripTextBox txtCurrentRecord;
		private System.Windows.Forms.ToolStripStatusLabel lblOf;
		private System.Windows.Forms.ToolStripStatusLabel lblTotalRecords;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton tbMain_Navigate_Next;
		private System.Windows.Forms.ToolStripButton tbMain_Navigate_Last;
		private System.Windows.Forms.ToolStripButton tbMain_Navigate_First;
		private System.Windows.Forms.ToolStripButton tbMain_Navigate_New;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
		/// <summary>
		/// Filled from GetModeDescription on every navigation menu update, not through data
		/// binding.
		/// </summary>
		private System.Windows.Forms.ToolStripStatusLabel lblMode;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Navigate_First;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Navigate_Last;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.Windows.Forms.ToolStripMenuItem mnuMain_Navigate_New;
		/// <summary>
		/// Receives the culture manager in OnBindData and has it cleared at the start of Dispose.
		/// </summary>
		private Privivan.Ui.Forms.ToolStripCultureComboBox cmbLanguages;
		private Privivan.Ui.Forms.ResourceString resDataLoading;
		/// <summary>
		/// Holds the editor control; it and pnlNone share pnlContents and are switched by z-order
		/// with BringToFront.
		/// </summary>
		private System.Windows.Forms.Panel pnlEditor;
		private Privivan.Ui.Forms.HelpBox m_objMultiEditHelpBox;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Format string that receives the multi-edit count as argument 0 and the item type name as
		/// argument 1.
		/// </summary>
		private Privivan.Ui.Forms.ResourceString resMultiEditDescription;
		private Privivan.Ui.Forms.ResourceString resMessageWaitDataLoading;
		private Privivan.Ui.Forms.ResourceString resMessageWaitDataLoadingTitle;
		private Privivan.Ui.Forms.ResourceStringContainer resourceStrings;
		#endregion
		/// <summary>
		/// Builds only the designer controls; the editor itself does not exist until OnBindData.
		/// </summary>
		public RendazoEditDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region InitializeDialog

		/// <summary>
		/// Initializes the property editor form. 
		/// </summary>
		/// <param name="objEditorType"></param>
		/// <param name="objUndoContext"></param>
		/// <param name="objBindingSource"></param>
		/// <param name="intOptions"></param>
		public virtual void InitializeDialog(
			Type objEditorType,
			UndoControllerContext objUndoContext,
			ChildBindingSource objBindingSource,
			EEditDialogOptions intOptions)
		{
			// Set up the form or user control with the binding context. 
			// Call this method before calling Show() or calling Run(). 
			base.InitializeDialog(
				objUndoContext,
				objBindingSource,
				intOptions);
            
			// The type of the editor (usually a Form)
			m_objEditorType = objEditorType;
		}
		#endregion

		#region UiService events
		/// <summary>
		/// This method is automatically called when the value of the UIService property
		/// property transitions from null to non-null, such as when the Parent 
		/// property is set.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUiServiceInitialized(EventArgs e)
		{
			base.OnUiServiceInitialized(e);
			//
			// The parent is now set (this control has been added to the form, without actually 
			// being visible yet).
			//
			mnuMain.Renderer = this.UiService.ToolStripRenderer;
			// All three strips use the same renderer from the UI service, so they draw alike.
			tbMain.Renderer = this.UiService.ToolStripRenderer;
			tsStatus.Renderer = this.UiService.ToolStripRenderer;
		}
		#endregion

		/// <summary>
		/// Adds nothing to the base load.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		/// <summary>
		/// The type of the editor control to load.
		/// </summary>
		private Type EditorType
		{
			// Returns the type stored by InitializeDialog, or null before that call or after
			// Dispose.
			get
			{
				return m_objEditorType;
			}
		}
		protected override void OnBeforeLoadData(EventArgs e)
		{
			// The title shows the loading text until OnUpdateWindowTitle replaces it with the
			// editor's title.
			base.OnBeforeLoadData(e);
			// LOADING ***
			Text = resDataLoading;
		}

		/// <summary>
		/// Only defers to the base; the editor's own loading is started separately in OnBindData.
		/// </summary>
		protected override void OnLoadData(AsyncLoadContextEventArgs e)
		{
			base.OnLoadData(e);
		}

		/// <summary>
		/// Order matters here: the editor must exist before its type name is read and before
		/// ActiveChild and UpdateAllMenus run, because the menu updates read PropertyEditor.
		/// </summary>
		protected override void OnBindData(EventArgs e)
		{
			// Set culture manager so that the language selector works.
			cmbLanguages.CultureManager = this.UiService.UIManager.CultureManager;

			// Hide the "none" panel while transitioning
			pnlNone.Visible = false;
			// pnlNone is hidden while the editor is built, so the half-built layout isn't shown
			// through it.
			pnlNone.Dock = DockStyle.Fill;

            // Create property editor control
            m_objEditor = (RendazoPropertiesEditor)this.UiService.CreateInstance(EditorType);
			// The editor loads asynchronously; its IsLoading stays true while that runs, and both
			// the selection callback and the multi-edit click depend on that flag.
			m_objEditor.LoadDataAsync(); // start loading the editor's data

            // The editor stays hidden and undocked while its events are attached and it is added,
            // and is revealed near the end of binding.
            m_objEditor.Visible = false;
            m_objEditor.Dock = DockStyle.None;

			// Attach events that are needed by the editor
			m_objEditor.ProgressChanged += new RendazoControlProgressChangedEventHandler(Editor_ProgressChanged);
			// Enabled changes feed the menu states, and title requests feed OnUpdateWindowTitle;
			// Dispose detaches all three handlers.
			m_objEditor.EnabledChanged += new EventHandler(Editor_EnabledChanged);
			m_objEditor.UpdateWindowTitleRequest += new EventHandler(Editor_UpdateWindowTitleRequest);

			// Fill docking takes effect once the editor is placed inside pnlEditor.
			m_objEditor.Dock = DockStyle.Fill;

			// Add editor control
			pnlEditor.Dock = DockStyle.Fill;
			// Adding the editor to pnlEditor and bringing both forward puts the editor panel above
			// pnlNone inside pnlContents.
			pnlEditor.Controls.Add(m_objEditor);
            m_objEditor.BringToFront();
			pnlEditor.BringToFront();

			// Entity model ***
			string strTypeName = m_objEditor.GetItemTypeName();
			// Edit menu
			mnuMain_Edit_Delete.Text = string.Format(mnuMain_Edit_Delete.Text, strTypeName);
			// Each designer text is used as a format string, so a text such as "Delete {0}" with a
			// type name of "Order" becomes "Delete Order"; a text without a placeholder is left
			// unchanged.
			tbMain_Edit_Delete.Text = String.Format(tbMain_Edit_Delete.Text, strTypeName);
            tbMain_Edit_Delete.ToolTipText = string.Format(tbMain_Edit_Delete.ToolTipText, strTypeName);
            
			// Insert menu
			mnuMain_Insert_New.Text = string.Format(mnuMain_Insert_New.Text, strTypeName);
			tbMain_Insert_New.Text = String.Format(tbMain_Insert_New.Text, strTypeName);
			tbMain_Insert_New.ToolTipText = String.Format(tbMain_Insert_New.ToolTipText, strTypeName);

			// Navigate menu
			mnuMain_Navigate_First.Text = String.Format(mnuMain_Navigate_First.Text, strTypeName);
			tbMain_Navigate_First.Text = String.Format(tbMain_Navigate_First.Text, strTypeName);
			tbMain_Navigate_First.ToolTipText = String.Format(tbMain_Navigate_First.ToolTipText, strTypeName);
			mnuMain_Navigate_Previous.Text = String.Format(mnuMain_Navigate_Previous.Text, strTypeName);
			tbMain_Navigate_Previous.Text = String.Format(tbMain_Navigate_Previous.Text, strTypeName);
			tbMain_Navigate_Previous.ToolTipText = String.Format(tbMain_Navigate_Previous.ToolTipText, strTypeName);
			mnuMain_Navigate_Next.Text = String.Format(mnuMain_Navigate_Next.Text, strTypeName);
			tbMain_Navigate_Next.Text = String.Format(tbMain_Navigate_Next.Text, strTypeName);
			tbMain_Navigate_Next.ToolTipText = String.Format(tbMain_Navigate_Next.ToolTipText, strTypeName);
			mnuMain_Navigate_Last.Text = String.Format(mnuMain_Navigate_Last.Text, strTypeName);
			tbMain_Navigate_Last.Text = String.Format(tbMain_Navigate_Last.Text, strTypeName);
			tbMain_Navigate_Last.ToolTipText = String.Format(tbMain_Navigate_Last.ToolTipText, strTypeName);
			mnuMain_Navigate_New.Text = String.Format(mnuMain_Navigate_New.Text, strTypeName);
			tbMain_Navigate_New.Text = String.Format(tbMain_Navigate_New.Text, strTypeName);
			tbMain_Navigate_New.ToolTipText = String.Format(tbMain_Navigate_New.ToolTipText, strTypeName);

			// Make the editor the active toolstrip provider.
			ToolStripManager.ActiveChild = m_objEditor;
            
			// Bind dynamic toolbars and menus
			UpdateAllMenus();

			// Reveal contents
			m_objEditor.Visible = true;
			// pnlNone is shown again, but it stays behind pnlEditor until OnInitializeCurrentItem
			// finds no current item.
			pnlNone.Dock = DockStyle.Fill;
			pnlNone.Visible = true;

			// Base binding runs last, after the editor and the menus are in place.
			base.OnBindData(e);
		}

		/// <summary>
		/// Called when the editor requests the window title to be updated to reflect data changes, etc.
		/// </summary>
		private void Editor_UpdateWindowTitleRequest(object sender, EventArgs e)
		{
			// Routes the editor's request through the same title logic the dialog uses, so the
			// title and icon come from PropertyEditor.
			OnUpdateWindowTitle();
		}
		/// <summary>
		/// Called when the editor reports progress
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Editor_ProgressChanged(object sender, RendazoControlProgressChangedEventArgs e)
		{
			// Passes the editor's value and maximum on to the dialog's progress display; for
			// example 3 and 10 report three of ten steps.
			UpdateProgress(new Privivan.Runtime.AsyncInvokeProgressEventArgs(e.Value, e.Maximum));
		}
		/// <summary>
		/// Called when the editor's enabled state changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Editor_EnabledChanged(object sender, EventArgs e)
		{
			// Every menu update reads PropertyEditor.Enabled, so a change to it must recompute all
			// the menus.
			UpdateAllMenus();
		}

		/// <summary>
		/// Dispose method - called to clean up all resources.
		/// </summary>
		/// <param name="bIsDisposing">Explicitly disposing</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// With this guard, a repeated Dispose call skips the cleanup, while base.Dispose still
			// runs on each call.
			if (!IsDisposed)
			{
				// Only clean these up when disposing explicitly. *** 
				// Don't clean these up when the object is automatically finalized. *** 
				if (bIsDisposing)
				{
					// DISABLE EVENTS
					cmbLanguages.CultureManager = null;

					if (components != null)
					{
						// Disposes the resource string container and any other designer components
						// registered with it.
						components.Dispose();
						components = null;
					}
					if (m_objEditor != null)
					{
						// Removal with new delegate instances works because delegates compare
						// equal by target and method, so the editor keeps no references back to
						// this dialog.
						m_objEditor.ProgressChanged -= new RendazoControlProgressChangedEventHandler(Editor_ProgressChanged);
						m_objEditor.EnabledChanged -= new EventHandler(Editor_EnabledChanged);
						m_objEditor.UpdateWindowTitleRequest -= new EventHandler(Editor_UpdateWindowTitleRequest);
						m_objEditor = null;
					}
					m_objEditorType = null;
				}
			}
			// Runs for both explicit disposal and finalization, after the cleanup above.
			base.Dispose(bIsDisposing);
		}
		#region EVENTS TO PROPERTY EDITOR
		protected override void OnAddNew(AddNewEventArgs e)
		{
			// Children stay disabled while the editor handles the add; the using scope ends when
			// FireOnAddNew returns or throws.
			using(ControlUtility.DisableChildren(this))
			{
				PropertyEditor.FireOnAddNew(e);
			}
		}
		protected override void OnRemoveCurrent(RemoveCurrentEventArgs e)
		{
			// Unlike OnAddNew, removal is forwarded without disabling the children.
			PropertyEditor.FireOnRemoveCurrent(e);
		}
		protected RendazoPropertiesEditor PropertyEditor
		{
			get
			{
				if (m_objEditor == null)
				{
					// Any call made before OnBindData or after Dispose lands here.
					throw new ApplicationException("PropertyEditor is null!");
				}
				return m_objEditor;
			}
		}
		#endregion

		#region IDataEditor
		// Overriden for validation, etc.
		protected override bool ValidateControl()
		{
			// Short-circuits, so the editor's controls are validated only if the base validation
			// passes.
			return base.ValidateControl() && ContainerControlUtility.PerformValidation(PropertyEditor);
		}

		protected override bool ValidateValues(CultureInfo objCulture)
		{
			// Same short-circuit: the editor validates values for the culture only after the base
			// check succeeds.
			return base.ValidateValues (objCulture) && 
				PropertyEditor.ValidateValues(objCulture);
		}

		public override bool IsLoading
		{
			get
			{
				// If this dialog is still loading, then return that. ***
				if (base.IsLoading) 
				{
					// While the dialog itself is loading, the editor is not consulted.
					return true;
				}
				// Otherwise return whether the editor is still loading. ***
				if (PropertyEditor.IsLoading) return true;
				return false;
			}
		}
		#endregion
		#region INavigationProvider
		protected override void OnInitializeCurrentItem()
		{
			// Base runs first so that CurrentItem already reflects the new position.
			base.OnInitializeCurrentItem ();
			using(ControlUtility.DisableChildren(this))
			{
				// A null CurrentItem, as with an empty binding source, takes the empty-panel
				// branch.
				if (CurrentItem != null) // has contents
				{
					// Selection completes through a callback, which refreshes the title, pumps
					// messages with DoEvents until neither the dialog nor the editor is loading,
					// and only then validates, so that validation sees fully loaded data.
					PropertyEditor.BeginSelectObject(CurrentItem, delegate()
						{
							OnUpdateWindowTitle();
							while(this.IsLoading)
							{
								Application.DoEvents();
							}
							
							// Validate controls
							if (this.ForceValidation)
							{
								// The flag is cleared before validating, so one request leads to
								// one validation pass.
								this.ForceValidation = false;
								ContainerControlUtility.PerformValidation(this);
								// Validate values
								ValidateValues();
							}
						}
						);
				
				
					pnlEditor.BringToFront();
					// The editor again supplies the active toolstrip, as set in OnBindData.
					ToolStripManager.ActiveChild = PropertyEditor;
				}
				else // has no contents
				{
					// With no item, the editor drops its selection, pnlNone comes to the front,
					// and no child supplies toolstrips.
					PropertyEditor.ClearSelectedObject();
					pnlNone.BringToFront();
					ToolStripManager.ActiveChild = null;
				}
			}

			// Broadcast
			PropertyEditor.UpdateSelectedObjectState();
		}
		protected override void OnUpdateWindowTitle()
		{
			base.OnUpdateWindowTitle ();

			// Update window title
			string strTitle = PropertyEditor.OnWindowTitleNeeded(BindingSource.EditState);
			// The title text comes from the editor for the current edit state, and the icon comes
			// from the editor as well.
			Icon objIcon = PropertyEditor.Icon;
			// When both the title and the icon already match, nothing is assigned.
			if (!(
				(Text == strTitle) && ReferenceEquals(Icon, objIcon)
				))
			{
				Text = strTitle;
				if (!ReferenceEquals(Icon, objIcon))
				{
					// The icon is compared by reference, so an equal but distinct Icon object is
					// still reassigned.
					Icon = objIcon;
					// Always show the icon in the window title bar if the icon has been set ***
					ShowIcon = (objIcon != null);
				}
			}
		}
		#endregion

		#region IToolStripsProvider ENHANCEMENT
		protected override void OnUpdateNavigationMenus()
		{
			base.OnUpdateNavigationMenus ();
			
			
			// A disabled editor turns off every navigation, insert and delete command, whatever
			// the position.
			bool bEnabled = PropertyEditor.Enabled;
			// Navigate - also toolbar buttons
			mnuMain_Navigate_First.Enabled = bEnabled && BindingSource.Position > 0;
			tbMain_Navigate_First.Enabled = mnuMain_Navigate_First.Enabled;
			mnuMain_Navigate_Previous.Enabled = bEnabled && BindingSource.Position > 0;
			tbMain_Navigate_Previous.Enabled = mnuMain_Navigate_Previous.Enabled;
			mnuMain_Navigate_Next.Enabled = bEnabled && BindingSource.Position < BindingSource.Count - 1;
			tbMain_Navigate_Next.Enabled = mnuMain_Navigate_Next.Enabled;
			mnuMain_Navigate_Last.Enabled = bEnabled && BindingSource.Position < BindingSource.Count - 1;
			tbMain_Navigate_Last.Enabled = mnuMain_Navigate_Last.Enabled;
			
			// New record needs the binding source to allow adding, in addition to an enabled
			// editor.
			mnuMain_Navigate_New.Enabled = bEnabled && BindingSource.AllowNew;
			tbMain_Navigate_New.Enabled = mnuMain_Navigate_New.Enabled;
			
			// The record box is active only when there are two or more records; with a count of 1
			// there is no other record to go to.
			txtCurrentRecord.Enabled = bEnabled && BindingSource.Count > 1;
			lblOf.Enabled = txtCurrentRecord.Enabled;
			lblTotalRecords.Enabled = txtCurrentRecord.Enabled;
			// Delete needs at least one record and a binding source that allows removal.
			mnuMain_Edit_Delete.Enabled = bEnabled && BindingSource.Count > 0 && BindingSource.AllowRemove;
			tbMain_Edit_Delete.Enabled = mnuMain_Edit_Delete.Enabled;
			mnuMain_Insert_New.Enabled = bEnabled && BindingSource.AllowNew;
			tbMain_Insert_New.Enabled = mnuMain_Insert_New.Enabled;

			// Mode is not part of the data binding. ***
			lblMode.Text = GetModeDescription();
			// Current record
			txtCurrentRecord.Text = GetCurrentRecordNumberString();
			// Count
			lblTotalRecords.Text = BindingSource.Count.ToString();
		}

		protected override void OnUpdateUndoAndSaveMenus ()
		{
			base.OnUpdateUndoAndSaveMenus ();

			bool bEnabled = PropertyEditor.Enabled;
            
			// The menu text takes the undo context's full description, and the toolbar tooltip is
			// that same text with the shortcut appended.
			mnuMain_Edit_Undo.Enabled = bEnabled && UndoContext.CanUndo;
			mnuMain_Edit_Undo.Text = UndoContext.FullUndoDescription;
			tbMain_Edit_Undo.Enabled = mnuMain_Edit_Undo.Enabled;
			tbMain_Edit_Undo.ToolTipText = mnuMain_Edit_Undo.Text + " (Ctrl+Z)";

			mnuMain_Edit_Redo.Enabled = bEnabled && UndoContext.CanRedo;
			mnuMain_Edit_Redo.Text = UndoContext.FullRedoDescription;
			tbMain_Edit_Redo.Enabled = mnuMain_Edit_Redo.Enabled;
			tbMain_Edit_Redo.ToolTipText = mnuMain_Edit_Redo.Text + " (Ctrl+Y)";

			// Save is offered only when the undo context reports changes.
			mnuMain_File_Save.Enabled = bEnabled && UndoContext.HasChanges;
			tbMain_File_Save.Enabled = mnuMain_File_Save.Enabled;
		}

		protected override void OnUpdateMultiEditMenus()
		{
			base.OnUpdateMultiEditMenus();
			bool bEnabled = PropertyEditor.Enabled;
            
			// The multi-edit item shows as checked only when multi-edit is both supported and
			// active and the editor is enabled.
			mnuMain_View_MultiEdit.Enabled = bEnabled && BindingSource.SupportsMultiEdit;
			tbMain_View_MultiEdit.Enabled = mnuMain_View_MultiEdit.Enabled;
			mnuMain_View_MultiEdit.Checked = bEnabled && BindingSource.IsMultiEdit && BindingSource.SupportsMultiEdit;
			tbMain_View_MultiEdit.Checked = mnuMain_View_MultiEdit.Checked;

			// The help text is rebuilt on every update, even while the help box is hidden.
			m_objMultiEditHelpBox.Text = String.Format(resMultiEditDescription,
				BindingSource.MultiEditCount,
				PropertyEditor.GetItemTypeName()
				);

			m_objMultiEditHelpBox.Visible = bEnabled && BindingSource.IsMultiEdit && BindingSource.SupportsMultiEdit;
		}
		#endregion
        
		#region IToolStripsProvider EVENTS
		// File
		private void mnuMain_File_Save_Click(object sender, System.EventArgs e)
		{
			// Undo, redo and save are disabled before the save-and-close starts, so they can't be
			// clicked again while it runs.
			DisableUndoAndSaveMenus();
			OnSaveAndCloseClick();// This will close the form! ***
		}

		private void mnuMain_File_Close_Click(object sender, EventArgs e)
		{
			// The finally block re-enables the item even when OnCloseClick throws.
			mnuMain_File_Close.Enabled = false; // disable menu for the duration of the command
			try
			{
				OnCloseClick(); // This will close the form! ***
			}
			finally
			{
				mnuMain_File_Close.Enabled = true; // re-enable menu after the command
			}
		}

        
		/// <summary>
		/// Disables all the undo and save buttons so it's clear the transaction has been queued.
		/// The active document window will take care of setting the correct states once changes 
		/// are processed.
		/// </summary>
		private void DisableUndoAndSaveMenus()
		{
			// Both the menu and the toolbar copies are turned off; nothing in this method turns
			// them back on.
			mnuMain_Edit_Undo.Enabled = false;
			tbMain_Edit_Undo.Enabled = false;
			mnuMain_Edit_Redo.Enabled = false;
			tbMain_Edit_Redo.Enabled = false;
			mnuMain_File_Save.Enabled = false;
			tbMain_File_Save.Enabled = false;
		}

		// Edit
		private void mnuMain_Edit_Undo_Click(object sender, EventArgs e)
		{
			// Same pattern as save: the undo and save items go off first, then the command runs.
			DisableUndoAndSaveMenus();
            
			OnUndoClick();
		}
		private void mnuMain_Edit_Redo_Click(object sender, EventArgs e)
		{
			DisableUndoAndSaveMenus();
			OnRedoClick();
		}
		private void mnuMain_Edit_Delete_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_Edit_Delete.Enabled = false;
			tbMain_Edit_Delete.Enabled = false;

			// Nothing here re-enables the items; they stay off until the next menu update
			// recomputes them.
			OnDeleteCurrentItemClick();
		}
		// Insert
		private void mnuMain_Insert_New_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_Insert_New.Enabled = false;
			tbMain_Insert_New.Enabled = false;

			OnInsertNewItemClick();
		}
		
		// Navigate
		private void mnuMain_Navigate_Previous_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_Navigate_Previous.Enabled = false;
			tbMain_Navigate_Previous.Enabled = false;

			OnNavigatePreviousItemClick();
		}
		private void mnuMain_Navigate_Next_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_Navigate_Next.Enabled = false;
			tbMain_Navigate_Next.Enabled = false;

			OnNavigateNextItemClick();
		}
		private void mnuMain_Navigate_First_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_Navigate_First.Enabled = false;
			tbMain_Navigate_First.Enabled = false;

			OnNavigateFirstItemClick();
		}
		private void mnuMain_Navigate_Last_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_Navigate_Last.Enabled = false;
			tbMain_Navigate_Last.Enabled = false;

			OnNavigateLastItemClick();
		}
		private void txtCurrentRecord_KeyDown(object sender, KeyEventArgs e)
		{
			// Only Return triggers navigation; other keys edit the text normally.
			if (e.KeyCode == Keys.Return)
			{
				// When Navigate rejects the text, the box goes back to the current position
				// instead of keeping the typed value.
				if (!Navigate(txtCurrentRecord.Text))
				{
					txtCurrentRecord.Text = GetCurrentRecordNumberString(); // reset
				}
			}
		}
		/// <summary>
		/// Gets what is displayed in the current record text box
		/// </summary>
		/// <returns></returns>
		private string GetCurrentRecordNumberString()
		{
			// Converts the zero-based position to the one-based number shown; for example,
			// Position 0 shows "1", and a Position of -1 shows "0".
			return (BindingSource.Position + 1).ToString();
		}
		
		// View
		private void mnuMain_View_MultiEdit_Click(object sender, EventArgs e)
		{
			// Prevent extra clicks while we are processing the command. ***
			// The toolstrips will get updated at the end with requery. ***
			mnuMain_View_MultiEdit.Enabled = false;
			tbMain_View_MultiEdit.Enabled = false;

			// Turn off while still loading. ***
			if (IsLoading)
			{
				// The message box is modal to this dialog, so the click handler waits here until
				// the user dismisses it.
				MessageBox.Show(this, 
					this.resMessageWaitDataLoading,
					this.resMessageWaitDataLoadingTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				
				// Recomputes the multi-edit items, so they don't stay disabled from the start of
				// this handler.
				OnUpdateMultiEditMenus();
				return;
			}

			// The sender is passed along to the base command, which can then tell whether the
			// click came from the menu or the toolbar.
			OnMultiEditClick(sender);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RendazoEditDialog));
			this.resourceStrings = new Privivan.Ui.Forms.ResourceStringContainer(this.components);
			this.tsStatus = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblMode = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tbMain_Navigate_First = new System.Windows.Forms.ToolStripButton();
			this.tbMain_Navigate_Previous = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.txtCurrentRecord = new System.Windows.Forms.ToolStripTextBox();
			this.lblOf = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblTotalRecords = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tbMain_Navigate_Next = new System.Windows.Forms.ToolStripButton();
			this.tbMain_Navigate_Last = new System.Windows.Forms.ToolStripButton();
			this.tbMain_Navigate_New = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tbMain = new System.Windows.Forms.ToolStrip();
			this.tbMain_File_Save = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbMain_Edit_Undo = new System.Windows.Forms.ToolStripButton();
			this.tbMain_Edit_Redo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tbMain_Insert_New = new System.Windows.Forms.ToolStripButton();
			this.tbMain_Edit_Delete = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tbMain_View_MultiEdit = new System.Windows.Forms.ToolStripButton();
			this.cmbLanguages = new Privivan.Ui.Forms.ToolStripCultureComboBox();
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.mnuMain_File = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_Save = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_File_Close = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Undo = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Edit_Redo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Edit_Delete = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_View_MultiEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Insert = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Insert_New = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Navigate = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Navigate_First = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Navigate_Previous = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Navigate_Next = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMain_Navigate_Last = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMain_Navigate_New = new System.Windows.Forms.ToolStripMenuItem();
			this.pnlContents = new System.Windows.Forms.Panel();
			this.pnlEditor = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_objMultiEditHelpBox = new Privivan.Ui.Forms.HelpBox();
			this.pnlNone = new System.Windows.Forms.Panel();
			this.m_objNoneHelpBox = new Privivan.Ui.Forms.HelpBox();
			this.resDataLoading = new Privivan.Ui.Forms.ResourceString();
			this.resMultiEditDescription = new Privivan.Ui.Forms.ResourceString();
			this.resMessageWaitDataLoading = new Privivan.Ui.Forms.ResourceString();
			this.resMessageWaitDataLoadingTitle = new Privivan.Ui.Forms.ResourceString();
			this.tsStatus.SuspendLayout();
			this.tbMain.SuspendLayout();
			this.mnuMain.SuspendLayout();
			this.pnlContents.SuspendLayout();
			this.pnlEditor.SuspendLayout();
			this.pnlNone.SuspendLayout();
			this.SuspendLayout();
			// 
			// resourceStrings.Items
			// 
			this.resourceStrings.Items.Add(this.resDataLoading);
			this.resourceStrings.Items.Add(this.resMultiEditDescription);
			this.resourceStrings.Items.Add(this.resMessageWaitDataLoading);
			this.resourceStrings.Items.Add(this.resMessageWaitDataLoadingTitle);
			// 
			// tsStatus
			// 
			this.tsStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel4,
            this.lblMode,
            this.toolStripSeparator4,
            this.tbMain_Navigate_First,
            this.tbMain_Navigate_Previous,
            this.toolStripSeparator6,
            this.txtCurrentRecord,
            this.lblOf,
            this.lblTotalRecords,
            this.toolStripSeparator7,
            this.tbMain_Navigate_Next,
            this.tbMain_Navigate_Last,
            this.tbMain_Navigate_New,
            this.toolStripSeparator3});
			resources.ApplyResources(this.tsStatus, "tsStatus");
			this.tsStatus.Name = "tsStatus";
			this.tsStatus.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// toolStripStatusLabel4
			// 
			this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
			resources.ApplyResources(this.toolStripStatusLabel4, "toolStripStatusLabel4");
			// 
			// lblMode
			// 
			this.lblMode.Name = "lblMode";
			resources.ApplyResources(this.lblMode, "lblMode");
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// tbMain_Navigate_First
			// 
			this.tbMain_Navigate_First.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Navigate_First.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MoveFirstHS));
			resources.ApplyResources(this.tbMain_Navigate_First, "tbMain_Navigate_First");
			this.tbMain_Navigate_First.Name = "tbMain_Navigate_First";
			this.tbMain_Navigate_First.Click += new System.EventHandler(this.mnuMain_Navigate_First_Click);
			// 
			// tbMain_Navigate_Previous
			// 
			this.tbMain_Navigate_Previous.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Navigate_Previous.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MovePreviousHS));
			resources.ApplyResources(this.tbMain_Navigate_Previous, "tbMain_Navigate_Previous");
			this.tbMain_Navigate_Previous.Name = "tbMain_Navigate_Previous";
			this.tbMain_Navigate_Previous.Click += new System.EventHandler(this.mnuMain_Navigate_Previous_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// txtCurrentRecord
			// 
			this.txtCurrentRecord.Name = "txtCurrentRecord";
			resources.ApplyResources(this.txtCurrentRecord, "txtCurrentRecord");
			this.txtCurrentRecord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCurrentRecord_KeyDown);
			// 
			// lblOf
			// 
			this.lblOf.Name = "lblOf";
			resources.ApplyResources(this.lblOf, "lblOf");
			// 
			// lblTotalRecords
			// 
			this.lblTotalRecords.Name = "lblTotalRecords";
			resources.ApplyResources(this.lblTotalRecords, "lblTotalRecords");
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// tbMain_Navigate_Next
			// 
			this.tbMain_Navigate_Next.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Navigate_Next.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MoveNextHS));
			resources.ApplyResources(this.tbMain_Navigate_Next, "tbMain_Navigate_Next");
			this.tbMain_Navigate_Next.Name = "tbMain_Navigate_Next";
			this.tbMain_Navigate_Next.Click += new System.EventHandler(this.mnuMain_Navigate_Next_Click);
			// 
			// tbMain_Navigate_Last
			// 
			this.tbMain_Navigate_Last.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Navigate_Last.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MoveLastHS));
			resources.ApplyResources(this.tbMain_Navigate_Last, "tbMain_Navigate_Last");
			this.tbMain_Navigate_Last.Name = "tbMain_Navigate_Last";
			this.tbMain_Navigate_Last.Click += new System.EventHandler(this.mnuMain_Navigate_Last_Click);
			// 
			// tbMain_Navigate_New
			// 
			this.tbMain_Navigate_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Navigate_New.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_NewRecordHS));
			resources.ApplyResources(this.tbMain_Navigate_New, "tbMain_Navigate_New");
			this.tbMain_Navigate_New.Name = "tbMain_Navigate_New";
			this.tbMain_Navigate_New.Click += new System.EventHandler(this.mnuMain_Insert_New_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// tbMain
			// 
			this.tbMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbMain_File_Save,
            this.toolStripSeparator1,
            this.tbMain_Edit_Undo,
            this.tbMain_Edit_Redo,
            this.toolStripSeparator2,
            this.tbMain_Insert_New,
            this.tbMain_Edit_Delete,
            this.toolStripSeparator8,
            this.tbMain_View_MultiEdit,
            this.cmbLanguages});
			resources.ApplyResources(this.tbMain, "tbMain");
			this.tbMain.Name = "tbMain";
			this.tbMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// tbMain_File_Save
			// 
			this.tbMain_File_Save.Image = ((System.Drawing.Image)(ToolbarImages.saveHS));
			resources.ApplyResources(this.tbMain_File_Save, "tbMain_File_Save");
			this.tbMain_File_Save.Name = "tbMain_File_Save";
			this.tbMain_File_Save.Click += new System.EventHandler(this.mnuMain_File_Save_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// tbMain_Edit_Undo
			// 
			this.tbMain_Edit_Undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Edit_Undo.Image = ((System.Drawing.Image)(ToolbarImages.Edit_UndoHS));
			resources.ApplyResources(this.tbMain_Edit_Undo, "tbMain_Edit_Undo");
			this.tbMain_Edit_Undo.Name = "tbMain_Edit_Undo";
			this.tbMain_Edit_Undo.Click += new System.EventHandler(this.mnuMain_Edit_Undo_Click);
			// 
			// tbMain_Edit_Redo
			// 
			this.tbMain_Edit_Redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Edit_Redo.Image = ((System.Drawing.Image)(ToolbarImages.Edit_RedoHS));
			resources.ApplyResources(this.tbMain_Edit_Redo, "tbMain_Edit_Redo");
			this.tbMain_Edit_Redo.Name = "tbMain_Edit_Redo";
			this.tbMain_Edit_Redo.Click += new System.EventHandler(this.mnuMain_Edit_Redo_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// tbMain_Insert_New
			// 
			this.tbMain_Insert_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Insert_New.Image = ((System.Drawing.Image)(ToolbarImages.New));
			resources.ApplyResources(this.tbMain_Insert_New, "tbMain_Insert_New");
			this.tbMain_Insert_New.Name = "tbMain_Insert_New";
			this.tbMain_Insert_New.Click += new System.EventHandler(this.mnuMain_Insert_New_Click);
			// 
			// tbMain_Edit_Delete
			// 
			this.tbMain_Edit_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_Edit_Delete.Image = ((System.Drawing.Image)(ToolbarImages.DeleteHS2));
			resources.ApplyResources(this.tbMain_Edit_Delete, "tbMain_Edit_Delete");
			this.tbMain_Edit_Delete.Name = "tbMain_Edit_Delete";
			this.tbMain_Edit_Delete.Click += new System.EventHandler(this.mnuMain_Edit_Delete_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			// 
			// tbMain_View_MultiEdit
			// 
			this.tbMain_View_MultiEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbMain_View_MultiEdit.Image = ((System.Drawing.Image)(ToolbarImages.ShowAllCommentsHS));
			resources.ApplyResources(this.tbMain_View_MultiEdit, "tbMain_View_MultiEdit");
			this.tbMain_View_MultiEdit.Name = "tbMain_View_MultiEdit";
			this.tbMain_View_MultiEdit.Click += new System.EventHandler(this.mnuMain_View_MultiEdit_Click);
			// 
			// cmbLanguages
			// 
			this.cmbLanguages.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmbLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLanguages.DropDownWidth = 240;
			this.cmbLanguages.Name = "cmbLanguages";
			resources.ApplyResources(this.cmbLanguages, "cmbLanguages");
			// 
			// mnuMain
			// 
			this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File,
            this.mnuMain_Edit,
            this.mnuMain_View,
            this.mnuMain_Insert,
            this.mnuMain_Navigate});
			resources.ApplyResources(this.mnuMain, "mnuMain");
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// mnuMain_File
			// 
			this.mnuMain_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File_Save,
            this.mnuMain_File_Close});
			this.mnuMain_File.Name = "mnuMain_File";
			resources.ApplyResources(this.mnuMain_File, "mnuMain_File");
			// 
			// mnuMain_File_Save
			// 
			this.mnuMain_File_Save.Image = ((System.Drawing.Image)(ToolbarImages.saveHS));
			this.mnuMain_File_Save.Name = "mnuMain_File_Save";
			resources.ApplyResources(this.mnuMain_File_Save, "mnuMain_File_Save");
			this.mnuMain_File_Save.Click += new System.EventHandler(this.mnuMain_File_Save_Click);
			// 
			// mnuMain_File_Close
			// 
			this.mnuMain_File_Close.Name = "mnuMain_File_Close";
			resources.ApplyResources(this.mnuMain_File_Close, "mnuMain_File_Close");
			this.mnuMain_File_Close.Click += new System.EventHandler(this.mnuMain_File_Close_Click);
			// 
			// mnuMain_Edit
			// 
			this.mnuMain_Edit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Edit_Undo,
            this.mnuMain_Edit_Redo,
            this.toolStripSeparator5,
            this.mnuMain_Edit_Delete});
			this.mnuMain_Edit.Name = "mnuMain_Edit";
			resources.ApplyResources(this.mnuMain_Edit, "mnuMain_Edit");
			// 
			// mnuMain_Edit_Undo
			// 
			this.mnuMain_Edit_Undo.Image = ((System.Drawing.Image)(ToolbarImages.Edit_UndoHS));
			this.mnuMain_Edit_Undo.Name = "mnuMain_Edit_Undo";
			resources.ApplyResources(this.mnuMain_Edit_Undo, "mnuMain_Edit_Undo");
			this.mnuMain_Edit_Undo.Click += new System.EventHandler(this.mnuMain_Edit_Undo_Click);
			// 
			// mnuMain_Edit_Redo
			// 
			this.mnuMain_Edit_Redo.Image = ((System.Drawing.Image)(ToolbarImages.Edit_RedoHS));
			this.mnuMain_Edit_Redo.Name = "mnuMain_Edit_Redo";
			resources.ApplyResources(this.mnuMain_Edit_Redo, "mnuMain_Edit_Redo");
			this.mnuMain_Edit_Redo.Click += new System.EventHandler(this.mnuMain_Edit_Redo_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// mnuMain_Edit_Delete
			// 
			this.mnuMain_Edit_Delete.Image = ((System.Drawing.Image)(ToolbarImages.DeleteHS2));
			this.mnuMain_Edit_Delete.Name = "mnuMain_Edit_Delete";
			resources.ApplyResources(this.mnuMain_Edit_Delete, "mnuMain_Edit_Delete");
			this.mnuMain_Edit_Delete.Click += new System.EventHandler(this.mnuMain_Edit_Delete_Click);
			// 
			// mnuMain_View
			// 
			this.mnuMain_View.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_View_MultiEdit});
			this.mnuMain_View.Name = "mnuMain_View";
			resources.ApplyResources(this.mnuMain_View, "mnuMain_View");
			// 
			// mnuMain_View_MultiEdit
			// 
			this.mnuMain_View_MultiEdit.Image = ((System.Drawing.Image)(ToolbarImages.ShowAllCommentsHS));
			this.mnuMain_View_MultiEdit.Name = "mnuMain_View_MultiEdit";
			resources.ApplyResources(this.mnuMain_View_MultiEdit, "mnuMain_View_MultiEdit");
			this.mnuMain_View_MultiEdit.Click += new System.EventHandler(this.mnuMain_View_MultiEdit_Click);
			// 
			// mnuMain_Insert
			// 
			this.mnuMain_Insert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Insert_New});
			this.mnuMain_Insert.Name = "mnuMain_Insert";
			resources.ApplyResources(this.mnuMain_Insert, "mnuMain_Insert");
			// 
			// mnuMain_Insert_New
			// 
			this.mnuMain_Insert_New.Image = ((System.Drawing.Image)(ToolbarImages.New));
			this.mnuMain_Insert_New.Name = "mnuMain_Insert_New";
			resources.ApplyResources(this.mnuMain_Insert_New, "mnuMain_Insert_New");
			this.mnuMain_Insert_New.Click += new System.EventHandler(this.mnuMain_Insert_New_Click);
			// 
			// mnuMain_Navigate
			// 
			this.mnuMain_Navigate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Navigate_First,
            this.mnuMain_Navigate_Previous,
            this.toolStripSeparator9,
            this.mnuMain_Navigate_Next,
            this.mnuMain_Navigate_Last,
            this.toolStripSeparator10,
            this.mnuMain_Navigate_New});
			this.mnuMain_Navigate.Name = "mnuMain_Navigate";
			resources.ApplyResources(this.mnuMain_Navigate, "mnuMain_Navigate");
			// 
			// mnuMain_Navigate_First
			// 
			this.mnuMain_Navigate_First.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MoveFirstHS));
			this.mnuMain_Navigate_First.Name = "mnuMain_Navigate_First";
			resources.ApplyResources(this.mnuMain_Navigate_First, "mnuMain_Navigate_First");
			this.mnuMain_Navigate_First.Click += new System.EventHandler(this.mnuMain_Navigate_First_Click);
			// 
			// mnuMain_Navigate_Previous
			// 
			this.mnuMain_Navigate_Previous.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MovePreviousHS));
			this.mnuMain_Navigate_Previous.Name = "mnuMain_Navigate_Previous";
			resources.ApplyResources(this.mnuMain_Navigate_Previous, "mnuMain_Navigate_Previous");
			this.mnuMain_Navigate_Previous.Click += new System.EventHandler(this.mnuMain_Navigate_Previous_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
			// 
			// mnuMain_Navigate_Next
			// 
			this.mnuMain_Navigate_Next.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MoveNextHS));
			this.mnuMain_Navigate_Next.Name = "mnuMain_Navigate_Next";
			resources.ApplyResources(this.mnuMain_Navigate_Next, "mnuMain_Navigate_Next");
			this.mnuMain_Navigate_Next.Click += new System.EventHandler(this.mnuMain_Navigate_Next_Click);
			// 
			// mnuMain_Navigate_Last
			// 
			this.mnuMain_Navigate_Last.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_MoveLastHS));
			this.mnuMain_Navigate_Last.Name = "mnuMain_Navigate_Last";
			resources.ApplyResources(this.mnuMain_Navigate_Last, "mnuMain_Navigate_Last");
			this.mnuMain_Navigate_Last.Click += new System.EventHandler(this.mnuMain_Navigate_Last_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			// 
			// mnuMain_Navigate_New
			// 
			this.mnuMain_Navigate_New.Image = ((System.Drawing.Image)(ToolbarImages.DataContainer_NewRecordHS));
			this.mnuMain_Navigate_New.Name = "mnuMain_Navigate_New";
			resources.ApplyResources(this.mnuMain_Navigate_New, "mnuMain_Navigate_New");
			this.mnuMain_Navigate_New.Click += new System.EventHandler(this.mnuMain_Insert_New_Click);
			// 
			// pnlContents
			// 
			this.pnlContents.Controls.Add(this.pnlEditor);
			this.pnlContents.Controls.Add(this.pnlNone);
			resources.ApplyResources(this.pnlContents, "pnlContents");
			this.pnlContents.Name = "pnlContents";
			// 
			// pnlEditor
			// 
			this.pnlEditor.Controls.Add(this.panel1);
			this.pnlEditor.Controls.Add(this.m_objMultiEditHelpBox);
			resources.ApplyResources(this.pnlEditor, "pnlEditor");
			this.pnlEditor.Name = "pnlEditor";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// m_objMultiEditHelpBox
			// 
			resources.ApplyResources(this.m_objMultiEditHelpBox, "m_objMultiEditHelpBox");
			this.m_objMultiEditHelpBox.IconSize = Privivan.Ui.Forms.EHelpBoxIconSize.Medium;
			this.m_objMultiEditHelpBox.IconType = Privivan.Ui.Forms.ESystemIconType.InformationIcon;
			this.m_objMultiEditHelpBox.Name = "m_objMultiEditHelpBox";
			// 
			// pnlNone
			// 
			this.pnlNone.Controls.Add(this.m_objNoneHelpBox);
			resources.ApplyResources(this.pnlNone, "pnlNone");
			this.pnlNone.Name = "pnlNone";
			// 
			// m_objNoneHelpBox
			// 
			resources.ApplyResources(this.m_objNoneHelpBox, "m_objNoneHelpBox");
			this.m_objNoneHelpBox.IconType = Privivan.Ui.Forms.ESystemIconType.InformationIcon;
			this.m_objNoneHelpBox.Name = "m_objNoneHelpBox";
			// 
			// resDataLoading
			// 
			resources.ApplyResources(this.resDataLoading, "resDataLoading");
			// 
			// resMultiEditDescription
			// 
			resources.ApplyResources(this.resMultiEditDescription, "resMultiEditDescription");
			// 
			// resMessageWaitDataLoading
			// 
			resources.ApplyResources(this.resMessageWaitDataLoading, "resMessageWaitDataLoading");
			// 
			// resMessageWaitDataLoadingTitle
			// 
			resources.ApplyResources(this.resMessageWaitDataLoadingTitle, "resMessageWaitDataLoadingTitle");
			// 
			// RendazoEditDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.pnlContents);
			this.Controls.Add(this.tsStatus);
			this.Controls.Add(this.tbMain);
			this.Controls.Add(this.mnuMain);
			this.UseGradientBackground = false;
			this.MainMenuStrip = this.mnuMain;
			this.Name = "RendazoEditDialog";
			this.tsStatus.ResumeLayout(false);
			this.tsStatus.PerformLayout();
			this.tbMain.ResumeLayout(false);
			this.tbMain.PerformLayout();
			this.mnuMain.ResumeLayout(false);
			this.mnuMain.PerformLayout();
			this.pnlContents.ResumeLayout(false);
			this.pnlEditor.ResumeLayout(false);
			this.pnlNone.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
