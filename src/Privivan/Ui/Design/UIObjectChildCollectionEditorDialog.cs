/*
 * A modal dialog edits a child collection of a UI object. A grid is bound to the collection view,
 * and a property grid shows the objects behind the selected rows. Initialize must supply the
 * editor, manager, undo context, view, item types, column descriptors and list name before the
 * form loads. OnLoad then builds the columns, binds the view and sets up the New buttons.
 * UpdateToolbarButtons recomputes which commands are on after adds, deletes, selection changes and
 * undo state changes. Dispose detaches the grid, turns the undo context off and unhooks its event.
 */
using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.Ui.Forms;
using Privivan.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;

namespace Privivan.Ui.Design
{
	public class UIObjectChildCollectionEditorDialog : Form
	{
		/// <summary>
		/// Supplies new items through OnAddNewItem when New is used. It is kept until Dispose.
		/// </summary>
		private IUIObjectChildCollectionEditor m_objEditor;
		/// <summary>
		/// Turned on in OnLoad and off in Dispose. Its StateChanged event drives the refresh of the
		/// undo and redo buttons.
		/// </summary>
		private UndoControllerContext m_objUndoContext;
		private UIManager m_objUIManager;
		private IUIObject m_objInstance;
		/// <summary>
		/// Becomes the grid's DataSource. Its AllowInsert, AllowRemove, AllowEdit, AllowMove,
		/// IsReadOnly and sorting flags decide which commands the dialog offers.
		/// </summary>
		private UIObject.IChildCollectionView m_objView;
		/// <summary>
		/// The plain New button always uses index 0. Each menu entry of the split button stores its
		/// own index here in its Tag.
		/// </summary>
		private Type[] m_arrItemTypes;
		private string m_strListName;
		/// <summary>
		/// Checked by gridItems_SelectionChanged. The move handlers suspend and resume it around a
		/// move.
		/// </summary>
		private SuspendEvent m_objSelectionChangedSuspended;
		/// <summary>
		/// OnLoad creates one grid column per descriptor, in the collection's order.
		/// </summary>
		private System.ComponentModel.PropertyDescriptorCollection m_objItemProperties;
		/// <summary>
		/// Disposed and cleared in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Panel panel1;
		private ToolStrip tsMain;
		private ToolStripButton cmdNew;
		private ToolStripButton cmdDelete;
		private SplitContainer splitContainer1;
		/// <summary>
		/// Edits the bound objects of every selected row at once.
		/// </summary>
		private UIPropertyGrid propertiesItem;
        private VSHeader objPropertiesHeader;
		/// <summary>
		/// Bound to View. The Move, Delete and selection logic all read its SelectedRows.
		/// </summary>
		private UiTreeGridView gridItems;
		private Button cmdOK;
		private Button cmdCancel;
        private VSHeader objItemsHeader;
		private ToolStripSplitButtonEx cmdNewMultiple;
		private Panel pnlMove;
		private ToolStrip tsMove;
		private ToolStripButton cmdMoveUp;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton cmdMoveDown;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton cmdUndo;
		private ToolStripButton cmdRedo;

		public UIObjectChildCollectionEditorDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must be called before the form loads, because OnLoad reads every value set here.
		/// </summary>
		public virtual void Initialize(IUIObjectChildCollectionEditor objEditor, UIManager objUIManager, UndoControllerContext objUndoContext, IUIObject objInstance, UIObject.IChildCollectionView objView, Type[] arrItemTypes, PropertyDescriptorCollection objItemProperties, string strListName)
		{
			m_objUndoContext = objUndoContext;
			m_objView = objView;
			m_objInstance = objInstance;
			m_objEditor = objEditor;
			m_objUIManager = objUIManager;
			m_arrItemTypes = arrItemTypes;
			m_strListName = strListName;
			m_objItemProperties = objItemProperties;
		}

		protected IUIObject Instance
		{
			get { return m_objInstance; }
		}

		protected UIObject.IChildCollectionView View
		{
			get { return m_objView; }
		}

		/// <summary>
		/// Runs once the Initialize values are in place. It styles the tool strips, fills the
		/// title, hooks the undo context, builds the columns, binds the view, sets up the New
		/// buttons and finally computes the initial toolbar state.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			DataGridViewTextBoxColumn objColumn;
			DataGridViewNumberedRow objNewTemplate;
			ICultureManager objCultureManager;
			bool bIsUiOperationsSupported;
			bool bIsSpecialMove;
			bool bIsSorting;

			base.OnLoad(e);

			propertiesItem.Renderer = new ToolStripTransparentRenderer();
			tsMain.Renderer = new ToolStripTransparentRenderer();
			tsMove.Renderer = new ToolStripTransparentRenderer();

			// The designer text holds a {0} placeholder that is filled with the list name.
			this.Text = string.Format(this.Text, m_strListName);
			objItemsHeader.Text = string.Format(objItemsHeader.Text, m_strListName);

			// Unsubscribed and disabled again in Dispose.
			m_objUndoContext.StateChanged += UndoContext_StateChanged;
			m_objUndoContext.Enabled = true;

			// Passed to each editor column so cell values are shown through the manager's culture
			// handling.
			objCultureManager = this.UIManager.CultureManager;

			propertiesItem.UIManager = m_objUIManager;

			// Depends only on AllowRemove, and is used only to allow or block deleting rows with
			// the keyboard.
			bIsUiOperationsSupported = this.View.AllowRemove;
			// Manual reordering and column sorting exclude each other. The move panel appears only
			// when the view supports no kind of sorting but allows moving.
			bIsSpecialMove = (!View.SupportsSorting) && (!View.SupportsAdvancedSorting) && View.AllowMove;
			// Header-click sorting is turned on only when the move panel is hidden and the view
			// supports plain sorting. A view with only advanced sorting gets neither.
			bIsSorting = (!bIsSpecialMove) && (View.SupportsSorting);

			this.pnlMove.Visible = bIsSpecialMove;

			DataGridViewUtility.InitializeGridLayout(this.gridItems);
			this.gridItems.BackgroundColor = SystemColors.Control;
			// The row template is set before DataSource so bound rows are created as numbered
			// rows.
			this.gridItems.RowTemplate = objNewTemplate = new DataGridViewNumberedRow();
			this.gridItems.SuspendLayout();
			try
			{
				// The columns come only from the descriptors plus the trailing fill column. With
				// zero descriptors, the grid shows just the fill column.
				gridItems.Columns.Clear();
				for (int i = 0; i < m_objItemProperties.Count; i++)
				{
					PropertyDescriptor objProperty = m_objItemProperties[i];

					// Only read-only images get an image column; editable image properties go
					// through the type-editor column.
					if ((typeof(Image).IsAssignableFrom(objProperty.PropertyType)) && (objProperty.IsReadOnly))
					{
						DataGridViewImageColumn objImageColumn = new DataGridViewImageColumn()
						{
							HeaderText = objProperty.DisplayName,
							DataPropertyName = objProperty.Name,
							Width = 150,
							AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
							DefaultCellStyle = new DataGridViewCellStyle()
							{
								Alignment = DataGridViewContentAlignment.MiddleCenter,
								NullValue = null
							},
							SortMode = DataGridViewColumnSortMode.NotSortable,
							ImageLayout = DataGridViewImageCellLayout.Zoom
						};
						gridItems.Columns.Add(objImageColumn);
					}
					else
					{
						DataGridViewCellStyle objCellStyle;
						DataGridViewUITypeEditorColumn objTextBoxColumn;

						objCellStyle = new DataGridViewCellStyle();
						// Enums stay left-aligned even when TypeUtility treats their type as
						// numeric.
						if ((!objProperty.PropertyType.IsEnum) && (TypeUtility.IsNumericType(objProperty.PropertyType)))
						{
							objCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						}
						// The starting width of 150 gives way to AllCells auto-sizing once rows
						// are bound.
						objTextBoxColumn = new DataGridViewUITypeEditorColumn()
						{
							HeaderText = objProperty.DisplayName,
							DataPropertyName = objProperty.Name,
							Width = 150,
							AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
							CultureManager = objCultureManager,
							DefaultCellStyle = objCellStyle,
							SortMode = (bIsSorting
								? DataGridViewColumnSortMode.Automatic
								: DataGridViewColumnSortMode.NotSortable),
							RequireBrowsableDataProperty = false
						};
						gridItems.Columns.Add(objTextBoxColumn);
					}
				}

				// A trailing read-only fill column takes up spare width so the data columns keep
				// their sizes.
				objColumn = new DataGridViewTextBoxColumn() 
				{ 
					HeaderText = string.Empty,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
					Width = 200,
					ReadOnly = true,
					SortMode = DataGridViewColumnSortMode.NotSortable
				};
				this.gridItems.Columns.Add(objColumn);

				this.gridItems.AllowUserToResizeColumns = true;
				this.gridItems.AllowUserToResizeRows = true;
				// The Delete key removes rows only when the view allows removal.
				this.gridItems.AllowUserToDeleteRows = bIsUiOperationsSupported;
                // Binding comes last, after the columns and the numbered row template are in
                // place. AutoResizeColumns then sizes the columns to the bound data.
                this.gridItems.DataSource = this.View;
				this.gridItems.AutoResizeColumns();
                this.gridItems.Refresh();
			}
			finally
			{
				this.gridItems.ResumeLayout();
			}

			// A single item type gets the plain New button. Any other count, including zero, gets
			// the split button with one menu entry per type. With zero types the menu stays empty
			// and no default item is set.
			if (m_arrItemTypes.Length == 1)
			{
				this.cmdNew.Visible = true;
				this.cmdNewMultiple.Visible = false;
			}
			else
			{
				this.cmdNew.Visible = false;
				this.cmdNewMultiple.Visible = true;

				// Clears any existing entries so the menu holds exactly one entry per item type.
				if (this.cmdNewMultiple.HasDropDownItems)
				{
					this.cmdNewMultiple.DropDownItems.Clear();
				}

				for (int i = 0; i < m_arrItemTypes.Length; i++)
				{
					Type objType;
					string strObjectName;
					ToolStripMenuItem objMenuItem;

					objType = m_arrItemTypes[i];
					// Falls back to the CLR type name when no localized object name is found for
					// the current UI culture.
					if (!UIObjectNameAttribute.TryGetString(objType, false, CultureInfo.CurrentUICulture, out strObjectName))
					{
						strObjectName = objType.Name;
					}

					// Tag holds the index into m_arrItemTypes, which the click handler casts back
					// to int and passes to AddNewItem.
					objMenuItem = new ToolStripMenuItem()
					{
						Text = strObjectName,
						Image = this.cmdNew.Image,
						Tag = i
					};
					objMenuItem.Click += new EventHandler(cmdNewMultiple_DropDownItem_Click);

					this.cmdNewMultiple.DropDownItems.Add(objMenuItem);
				}

				if (this.cmdNewMultiple.DropDownItems.Count > 0)
				{
					this.cmdNewMultiple.DefaultItem = this.cmdNewMultiple.DropDownItems[0];
				}
			}

			// The first toolbar state is computed only after binding, because it reads View.Count
			// and the grid's selection.
			UpdateToolbarButtons();
		}

		/// <summary>
		/// Adds an item of the type whose index was stored in the clicked entry's Tag.
		/// </summary>
		private void cmdNewMultiple_DropDownItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem objMenuItem;
			int intTypeIndex;
			
			objMenuItem = (ToolStripMenuItem)sender;
			// The split button is disabled while the add runs so a second click cannot start
			// another add. The finally block turns it back on even if the add throws.
			this.cmdNewMultiple.Enabled = false;
			try
			{
				// The Tag was set to a boxed int in OnLoad, so this unboxing cast matches it.
				intTypeIndex = (int)objMenuItem.Tag;
				AddNewItem(intTypeIndex);
			}
			finally
			{
				this.cmdNewMultiple.Enabled = true;
			}
		}

		/// <summary>
		/// Recomputes every command from the view's flags, the current selection and the undo
		/// context. It is called from OnLoad, AddNewItem, cmdDelete_Click, the selection handler
		/// and the undo StateChanged handler.
		/// </summary>
		private void UpdateToolbarButtons()
		{
			bool bIsReadOnly = this.View.IsReadOnly;
			UiOperationInfo objCurrentOperationInfo = UiOperationControlUtility.GetActiveControl(gridItems, EUiOperation.AddRemove);

            this.cmdNew.Enabled = ((!bIsReadOnly) && (this.View.AllowInsert));
			this.cmdNewMultiple.Enabled = ((!bIsReadOnly) && (this.View.AllowInsert));
            // Delete needs an editable view, at least one item, and the active add/remove
            // operation reporting that the selection can be deleted.
            this.cmdDelete.Enabled = ((!bIsReadOnly) && (objCurrentOperationInfo.CanDeleteSpecial(ECanDeleteSpecialOptions.EnsureSelection)) && (this.View.Count > 0));
			
            this.cmdUndo.Enabled = this.m_objUndoContext.CanUndo;
			// The tooltip is the undo context's description followed by the shortcut text, for
			// example "<description> (Ctrl+Z)".
			this.cmdUndo.ToolTipText = this.m_objUndoContext.FullUndoDescription + " (Ctrl+Z)";
			this.cmdRedo.Enabled = this.m_objUndoContext.CanRedo;
			this.cmdRedo.ToolTipText = this.m_objUndoContext.FullRedoDescription + " (Ctrl+Y)";

			// The property panel is disabled when the view is read-only or does not allow edits,
			// so selected items can still be seen but not changed.
			this.propertiesItem.Enabled = ((!bIsReadOnly) && (View.AllowEdit));

			int[] arrSelectedRowIndices = gridItems.SelectedRows.GetRowIndices();
			// Up is enabled for a single selected row that is not the first one, or for any
			// multi-row selection. With 5 rows, a lone selection at index 0 disables Up, and one
			// at index 4 disables Down.
			this.cmdMoveUp.Enabled = ((!bIsReadOnly) && (View.Count > 0) && (arrSelectedRowIndices.Length > 0) && ((arrSelectedRowIndices.Length == 1 && arrSelectedRowIndices[0] > 0) || (arrSelectedRowIndices.Length > 1)));
			this.cmdMoveDown.Enabled = ((!bIsReadOnly) && (View.Count > 0) && (arrSelectedRowIndices.Length > 0) && ((arrSelectedRowIndices.Length == 1 && arrSelectedRowIndices[0] < this.View.Count - 1) || (arrSelectedRowIndices.Length > 1)));
        }

        protected IUIObjectChildCollectionEditor Editor
        {
            get { return m_objEditor; }
        }

		protected UIManager UIManager
		{
			get { return m_objUIManager; }
		}

		/// <summary>
		/// Looks up the chosen type, lets the editor create the items, and then adds whatever the
		/// editor returned.
		/// </summary>
		private void AddNewItem(int intTypeIndex)
		{
            Type objType;
            UIObjectChildCollectionEditor.AddNewItemEventArgs e;
			
			objType = m_arrItemTypes[intTypeIndex];

            // The arguments give the editor the dialog, the manager, the owning instance, the view
            // and the requested type. The editor answers by filling Results or by setting Cancel.
            e = new UIObjectChildCollectionEditor.AddNewItemEventArgs(this, this.UIManager, this.Instance, this.View, objType);
			this.Editor.OnAddNewItem(e);

			// The editor may cancel or return no items; the toolbar is refreshed in every case.
			if (!e.Cancel)
			{
				IList<IUIObject> objResults;

				objResults = e.Results;
				// An empty result list adds nothing, but the toolbar is still refreshed below.
				if (objResults.Count > 0)
				{
					IUIObject[] arrItems;

					arrItems = objResults.ToArray();
					AddItems(arrItems);
				}
			}

			UpdateToolbarButtons();
		}

		/// <summary>
		/// Adds the items to the view as one transaction, then puts the grid's last row into edit
		/// mode.
		/// </summary>
		private void AddItems(params IUIObject[] arrItems)
		{
			int intNewIndex;

			// The whole batch is added inside one transaction. Commit is reached only if AddRange
			// did not throw.
			using (UITransaction objTransaction = this.UIManager.CreateTransaction("Add items"))
			{
				this.View.AddRange(arrItems);
				objTransaction.Commit();
			}

			// Selects the last grid row and opens its first editable cell. Nothing happens when
			// the grid has no rows.
			intNewIndex = this.gridItems.Rows.Count - 1;
			// If the grid has 3 rows after the add, index 2 is selected. If it has no rows, the
			// index is -1 and fails this check.
			if (this.gridItems.Rows.IsIndexInBounds(intNewIndex))
			{
				DataGridViewRow objRow;
				DataGridViewCell objCell;

				objRow = this.gridItems.Rows[intNewIndex];

				objRow.Selected = true;
				if (objRow.Cells.TryGetFirstEditableCell(out objCell))
				{
					this.gridItems.CurrentCell = objCell;
					// Passing true selects all of the cell's content when editing starts.
					this.gridItems.BeginEdit(true);
				}
			}
		}

		private void cmdNew_Click(object sender, EventArgs e)
		{
			// Re-enabled by the UpdateToolbarButtons call at the end of AddNewItem.
			this.cmdNew.Enabled = false;
			AddNewItem(0);
		}

		private void cmdDelete_Click(object sender, EventArgs e)
		{
			// Re-enabled by UpdateToolbarButtons only when the selection has bound items.
			// Otherwise it stays off until the selection changes.
			this.cmdDelete.Enabled = false;
			// Checks the selected rows' bound items rather than the row count, so a selection that
			// has no bound objects does nothing.
			if (this.gridItems.SelectedRows.GetDataBoundItems<IUIObject>(EDataBoundItemOptions.Rows).Any<IUIObject>())
			{
				if (this.gridItems.CanDeleteSpecial(ECanDeleteSpecialOptions.EnsureSelection))
				{
					UiOperationInfoUtility.DeleteSpecial(this.gridItems, this);
				}

				UpdateToolbarButtons();
			}
		}

		private void cmdMoveUp_Click(object sender, EventArgs e)
		{
			// The button comes back on through UpdateToolbarButtons when ResumeSelectionChanged
			// replays the selection handler.
			cmdMoveUp.Enabled = false;
			this.propertiesItem.SuspendLayout();
			this.gridItems.SuspendLayout();
			// Selection events are held back while rows move, so the toolbar and property panel
			// refresh once afterwards instead of for every intermediate selection.
			this.SuspendSelectionChanged();
			try
			{
				this.gridItems.MoveUp();
			}
			finally
			{
				// Layout is resumed before selection handling resumes, so the replayed handler
				// refreshes controls that are already laid out.
				this.propertiesItem.ResumeLayout();
				this.gridItems.ResumeLayout();
				this.ResumeSelectionChanged();
			}
		}

		private void cmdMoveDown_Click(object sender, EventArgs e)
		{
			// Works like cmdMoveUp_Click, but calls MoveDown on the grid.
			cmdMoveDown.Enabled = false;
			this.propertiesItem.SuspendLayout();
			this.gridItems.SuspendLayout();
			this.SuspendSelectionChanged();
			try
			{
				this.gridItems.MoveDown();
			}
			finally
			{
				this.propertiesItem.ResumeLayout();
				this.gridItems.ResumeLayout();
				this.ResumeSelectionChanged();
			}
		}

		/// <summary>
		/// Forwards to the SuspendEvent that gridItems_SelectionChanged checks.
		/// </summary>
		private bool SuspendSelectionChanged()
		{
			return m_objSelectionChangedSuspended.Suspend();
		}

		/// <summary>
		/// When Resume returns true, the handler is run once to catch up on selection changes
		/// skipped while suspended.
		/// </summary>
		private bool ResumeSelectionChanged()
		{
			if (m_objSelectionChangedSuspended.Resume())
			{
				gridItems_SelectionChanged(gridItems, EventArgs.Empty);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refreshes the toolbar and shows the selected rows' bound objects in the property grid.
		/// </summary>
		private void gridItems_SelectionChanged(object sender, EventArgs e)
		{
			// Does nothing while selection handling is suspended by a move.
			if (this.m_objSelectionChangedSuspended.Perform())
			{
				UpdateToolbarButtons();
				propertiesItem.SelectedObjects = this.gridItems.SelectedRows.GetDataBoundItems<IUIObject>(EDataBoundItemOptions.Rows).ToArray();
				// Called after SelectedObjects is set, so the expansion applies to the new
				// selection.
				propertiesItem.ExpandInitialProperties();
				propertiesItem.Refresh();
			}
		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
            // Runs validation, then ends any open cell edit so its value is committed before the
            // dialog closes.
            this.PerformValidation();

            gridItems.EndEdit();
            // Clearing the current cell leaves no cell in edit mode when the dialog closes.
            gridItems.CurrentCell = null;
			// Setting DialogResult on a modal form closes it. Cancel needs no handler, because its
			// DialogResult is set in the designer.
			this.DialogResult = DialogResult.OK;
		}

		private void cmdUndo_Click(object sender, EventArgs e)
		{
            // Validation runs before the undo, so any pending edit is dealt with before the undo
            // context changes state.
            this.PerformValidation();

			// Disposing the WaitCursor at the end of the using block puts the normal cursor back,
			// even if Undo throws.
			using (WaitCursor.Show(this))
			{
				// Both buttons stay off during the operation; StateChanged re-enables them through
				// UpdateToolbarButtons.
				this.cmdUndo.Enabled = false;
				this.cmdRedo.Enabled = false;
				this.m_objUndoContext.Undo(null);
			}
		}

		private void cmdRedo_Click(object sender, EventArgs e)
		{
            // Same sequence as cmdUndo_Click, but it calls Redo.
            this.PerformValidation();

			using (WaitCursor.Show(this))
			{
				this.cmdUndo.Enabled = false;
				this.cmdRedo.Enabled = false;
				this.m_objUndoContext.Redo(null);
			}
		}

		private void UndoContext_StateChanged(object sender, EventArgs e)
		{
			UpdateToolbarButtons();
		}

		/// <summary>
		/// The IsDisposed guard keeps a second call from repeating the cleanup, and base.Dispose is
		/// still called either way.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (components != null)
					{
						components.Dispose();
						components = null;
					}

					if (this.gridItems != null)
					{
						// Detaching the data source before the view reference is dropped keeps the
						// grid from holding on to the view.
						this.gridItems.DataSource = null;
					}

					// The undo context is turned off and its event is unhooked before the
					// reference is dropped, so its StateChanged no longer calls into this disposed
					// form.
					if (m_objUndoContext != null)
					{
						m_objUndoContext.Enabled = false;
						m_objUndoContext.StateChanged -= UndoContext_StateChanged;
						m_objUndoContext = null;
					}

					m_objEditor = null;
					m_objUIManager = null;
					m_arrItemTypes = null;
					m_objInstance = null;
					m_objView = null;
					m_objItemProperties = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Docks the item grid, the move panel, the toolbar and the header into the left split
		/// panel, and the property grid into the right one. Panel2 is fixed, so resizing the dialog
		/// changes only the grid side. AcceptButton and CancelButton map Enter to OK and Esc to
		/// Cancel. The "{0}" texts are filled with the list name in OnLoad.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIObjectChildCollectionEditorDialog));
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.pnlMove = new System.Windows.Forms.Panel();
			this.tsMove = new System.Windows.Forms.ToolStrip();
			this.cmdMoveUp = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.cmdMoveDown = new System.Windows.Forms.ToolStripButton();
			this.tsMain = new System.Windows.Forms.ToolStrip();
			this.cmdNew = new System.Windows.Forms.ToolStripButton();
			this.cmdDelete = new System.Windows.Forms.ToolStripButton();
			this.cmdUndo = new System.Windows.Forms.ToolStripButton();
			this.cmdRedo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.gridItems = new Privivan.Ui.Forms.UiTreeGridView();
			this.cmdNewMultiple = new Privivan.Ui.Forms.ToolStripSplitButtonEx();
			this.objItemsHeader = new Privivan.Ui.Forms.VSHeader();
			this.propertiesItem = new Privivan.Ui.Forms.UIPropertyGrid();
			this.objPropertiesHeader = new Privivan.Ui.Forms.VSHeader();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.pnlMove.SuspendLayout();
			this.tsMove.SuspendLayout();
			this.tsMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridItems)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdNewMultiple)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cmdOK);
			this.panel1.Controls.Add(this.cmdCancel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(8, 422);
			this.panel1.Margin = new System.Windows.Forms.Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(728, 58);
			this.panel1.TabIndex = 0;
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdOK.Location = new System.Drawing.Point(544, 14);
			this.cmdOK.Margin = new System.Windows.Forms.Padding(2);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(88, 31);
			this.cmdOK.TabIndex = 1;
			this.cmdOK.Text = "&OK";
			this.cmdOK.UseVisualStyleBackColor = true;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(637, 14);
			this.cmdCancel.Margin = new System.Windows.Forms.Padding(2);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(88, 31);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Location = new System.Drawing.Point(8, 8);
			this.splitContainer1.Margin = new System.Windows.Forms.Padding(2);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.gridItems);
			this.splitContainer1.Panel1.Controls.Add(this.pnlMove);
			this.splitContainer1.Panel1.Controls.Add(this.tsMain);
			this.splitContainer1.Panel1.Controls.Add(this.objItemsHeader);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.propertiesItem);
			this.splitContainer1.Panel2.Controls.Add(this.objPropertiesHeader);
			this.splitContainer1.Size = new System.Drawing.Size(728, 414);
			this.splitContainer1.SplitterDistance = 373;
			this.splitContainer1.SplitterWidth = 8;
			this.splitContainer1.TabIndex = 1;
			// 
			// pnlMove
			// 
			this.pnlMove.Controls.Add(this.tsMove);
			this.pnlMove.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlMove.Location = new System.Drawing.Point(345, 48);
			this.pnlMove.Margin = new System.Windows.Forms.Padding(2);
			this.pnlMove.Name = "pnlMove";
			this.pnlMove.Padding = new System.Windows.Forms.Padding(3, 16, 0, 8);
			this.pnlMove.Size = new System.Drawing.Size(28, 366);
			this.pnlMove.TabIndex = 3;
			// 
			// tsMove
			// 
			this.tsMove.Dock = System.Windows.Forms.DockStyle.Left;
			this.tsMove.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMove.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdMoveUp,
            this.toolStripSeparator1,
            this.cmdMoveDown});
			this.tsMove.Location = new System.Drawing.Point(3, 16);
			this.tsMove.Name = "tsMove";
			this.tsMove.Size = new System.Drawing.Size(24, 342);
			this.tsMove.TabIndex = 5;
			this.tsMove.Text = "toolStrip2";
			// 
			// cmdMoveUp
			// 
			this.cmdMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdMoveUp.Image = ((System.Drawing.Image)(resources.GetObject("cmdMoveUp.Image")));
			this.cmdMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdMoveUp.Name = "cmdMoveUp";
			this.cmdMoveUp.Size = new System.Drawing.Size(21, 20);
			this.cmdMoveUp.Text = "Up";
			this.cmdMoveUp.ToolTipText = "Move up";
			this.cmdMoveUp.Click += new System.EventHandler(this.cmdMoveUp_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(21, 6);
			// 
			// cmdMoveDown
			// 
			this.cmdMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdMoveDown.Image = ((System.Drawing.Image)(resources.GetObject("cmdMoveDown.Image")));
			this.cmdMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdMoveDown.Name = "cmdMoveDown";
			this.cmdMoveDown.Size = new System.Drawing.Size(21, 20);
			this.cmdMoveDown.Text = "Down";
			this.cmdMoveDown.ToolTipText = "Move down";
			this.cmdMoveDown.Click += new System.EventHandler(this.cmdMoveDown_Click);
			// 
			// tsMain
			// 
			this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdNew,
            this.cmdNewMultiple,
            this.cmdDelete,
            this.toolStripSeparator2,
            this.cmdUndo,
            this.cmdRedo});
			this.tsMain.Location = new System.Drawing.Point(0, 23);
			this.tsMain.Name = "tsMain";
			this.tsMain.Size = new System.Drawing.Size(373, 25);
			this.tsMain.TabIndex = 4;
			this.tsMain.Text = "toolStrip1";
			// 
			// cmdNew
			// 
			this.cmdNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdNew.Image = global::Privivan.Ui.Design.ToolbarImages.add;
			this.cmdNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Size = new System.Drawing.Size(23, 22);
			this.cmdNew.Text = "New";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdDelete
			// 
			this.cmdDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdDelete.Image = global::Privivan.Ui.Design.ToolbarImages.DeleteHS2;
			this.cmdDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size(23, 22);
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// cmdUndo
			// 
			this.cmdUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdUndo.Image = global::Privivan.Ui.Design.ToolbarImages.Edit_UndoHS;
			this.cmdUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdUndo.Name = "cmdUndo";
			this.cmdUndo.Size = new System.Drawing.Size(23, 22);
			this.cmdUndo.Text = "toolStripButton2";
			this.cmdUndo.Click += new System.EventHandler(this.cmdUndo_Click);
			// 
			// cmdRedo
			// 
			this.cmdRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cmdRedo.Image = global::Privivan.Ui.Design.ToolbarImages.Edit_RedoHS;
			this.cmdRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdRedo.Name = "cmdRedo";
			this.cmdRedo.Size = new System.Drawing.Size(23, 22);
			this.cmdRedo.Text = "toolStripButton1";
			this.cmdRedo.Click += new System.EventHandler(this.cmdRedo_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// gridItems
			// 
			this.gridItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridItems.Location = new System.Drawing.Point(0, 48);
			this.gridItems.Margin = new System.Windows.Forms.Padding(2);
			this.gridItems.Name = "gridItems";
			this.gridItems.Size = new System.Drawing.Size(345, 366);
			this.gridItems.TabIndex = 2;
			this.gridItems.SelectionChanged += new System.EventHandler(this.gridItems_SelectionChanged);
			// 
			// cmdNewMultiple
			// 
			this.cmdNewMultiple.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.cmdNewMultiple.Name = "cmdNewMultiple";
			this.cmdNewMultiple.Size = new System.Drawing.Size(103, 22);
			this.cmdNewMultiple.Text = "New Type Here";
			this.cmdNewMultiple.TextFormat = "New {0}";
			// 
			// objItemsHeader
			// 
			this.objItemsHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.objItemsHeader.HeaderStyle = Privivan.Ui.Forms.EVSHeaderStyle.ToolWindowCaption;
			this.objItemsHeader.Image = null;
			this.objItemsHeader.Location = new System.Drawing.Point(0, 0);
			this.objItemsHeader.Margin = new System.Windows.Forms.Padding(2);
			this.objItemsHeader.Name = "objItemsHeader";
			this.objItemsHeader.Size = new System.Drawing.Size(373, 23);
			this.objItemsHeader.TabIndex = 5;
			this.objItemsHeader.Text = "{0}";
			// 
			// propertiesItem
			// 
			this.propertiesItem.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertiesItem.Location = new System.Drawing.Point(0, 23);
			this.propertiesItem.Margin = new System.Windows.Forms.Padding(2);
			this.propertiesItem.Name = "propertiesItem";
			this.propertiesItem.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.propertiesItem.Size = new System.Drawing.Size(347, 391);
			this.propertiesItem.TabIndex = 0;
			// 
			// objPropertiesHeader
			// 
			this.objPropertiesHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.objPropertiesHeader.HeaderStyle = Privivan.Ui.Forms.EVSHeaderStyle.ToolWindowCaption;
			this.objPropertiesHeader.Image = null;
			this.objPropertiesHeader.Location = new System.Drawing.Point(0, 0);
			this.objPropertiesHeader.Margin = new System.Windows.Forms.Padding(2);
			this.objPropertiesHeader.Name = "objPropertiesHeader";
			this.objPropertiesHeader.Size = new System.Drawing.Size(347, 23);
			this.objPropertiesHeader.TabIndex = 1;
			this.objPropertiesHeader.Text = "Item Properties";
			// 
			// UIObjectChildCollectionEditorDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(744, 488);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MinimizeBox = false;
			this.Name = "UIObjectChildCollectionEditorDialog";
			this.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Edit {0}...";
			this.panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.pnlMove.ResumeLayout(false);
			this.pnlMove.PerformLayout();
			this.tsMove.ResumeLayout(false);
			this.tsMove.PerformLayout();
			this.tsMain.ResumeLayout(false);
			this.tsMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridItems)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmdNewMultiple)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Binding list of items that exposes the supplied property descriptors as its columns.
		/// </summary>
		protected class ItemBindingList
			: TypedBindingList<IUIObject>
		{
			/// <summary>
			/// Hands the descriptors unchanged to the TypedBindingList base and adds no behavior of
			/// its own.
			/// </summary>
			public ItemBindingList(System.ComponentModel.PropertyDescriptorCollection objItemProperties) : base(objItemProperties)
			{
			}
		}
	}
}
