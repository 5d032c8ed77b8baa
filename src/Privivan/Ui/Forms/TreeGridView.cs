/*
 * Extends DataGridView to show a tree whose rows are TreeGridViewNode instances bound through an
 * IBindingTreeView data source. ExpandNode and CollapseNode raise cancellable events, pass the
 * change to the bound tree view using each row's DataBoundItem, and then restore the current cell
 * and scroll position. When the tree view reports that a node must be loaded first, the expansion
 * runs as a task on LoadManager. Pending nodes are counted in a lock-guarded dictionary, which
 * also starts and stops a progress renderer drawn through DrawCellProgress. Other overrides gate
 * selection through a SelectionChanging event, build cell tooltips from type converters and copy
 * validation errors into row error texts.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Privivan.ComponentModel;
using Privivan.Collections;
using Privivan.Runtime;
using Privivan.ComponentModel.Design;

namespace Privivan.Ui.Forms
{
	[DesignerCategory("code")]
	[Designer(typeof(System.Windows.Forms.Design.ControlDesigner))]
	[ComplexBindingProperties]
	[Docking(DockingBehavior.Ask)]
	public class TreeGridView : DataGridView, ILoadableControlStatusProvider
	{
		#region Private Types
		/// <summary>
		/// Tracks how many loads are pending for one row. StopNodeLoading treats a RemoveRef result
		/// of zero as the end of the last pending load for that row.
		/// </summary>
		private class LoadExpandableNodeState
		{
			public LoadExpandableNodeState(DataGridViewRow objNode)
			{
				Node = objNode;
			}

			public DataGridViewRow Node
			{
				get;
				private set;
			}
			public int AddRef()
			{
				return SafeCounter.Increment(ref m_intRefCounter);
			}

			public int RemoveRef()
			{
				return SafeCounter.Decrement(ref m_intRefCounter);
			}

			public bool IsLoading => SafeCounter.Get(ref m_intRefCounter) > 0;

			private volatile int m_intRefCounter;
		}
		#endregion

		#region Construction
		public TreeGridView()
		{
			SetStyle(ControlStyles.UserPaint // We paint ourselfs
				| ControlStyles.ResizeRedraw // We shall redraw if size is changed
				| ControlStyles.UserMouse // We are a user control ;)
				| ControlStyles.SupportsTransparentBackColor
				| ControlStyles.AllPaintingInWmPaint // We like to paint without system cutting the update region
				| ControlStyles.OptimizedDoubleBuffer, true
			);
			// DataGridView clones RowTemplate for the rows it creates, so those rows are
			// TreeGridViewNode instances, which GetNodeForRow relies on.
			RowTemplate = new TreeGridViewNode();
		}
		#endregion
		#region Properties
		/// <summary>
		/// The grid owns this manager: Dispose disposes it and clears it. ExpandNode casts and
		/// calls it without a null check whenever a node needs loading, so it must be set before
		/// such a node is expanded.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAsyncLoadManager LoadManager { get; set; }

		[Conditional("DEBUG")]
		private void ValidateLoadManager()
		{
		}

		/// <summary>
		/// True while the load manager, viewed as IAsyncInvokeProvider, reports loading, or while
		/// at least one node has a pending load.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsLoading
		{
			get
			{
				if ((LoadManager != null) && ((IAsyncInvokeProvider)LoadManager).IsLoading)
					return true;
				lock (m_objLoadNodesLock)
					if (LoadNodes.Count > 0)
						return true;
				return false;
			}
		}

		/// <summary>
		/// Always returns an empty DataObject, so cell content is never produced through this path;
		/// GetClipboardDataObject is the overridable alternative.
		/// </summary>
		[Obsolete]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public sealed override DataObject GetClipboardContent()
		{
			return new DataObject();
		}

		public virtual CustomDataObject GetClipboardDataObject()
		{
			return new CustomDataObject();
		}

		/// <summary>
		/// Created on first access and guarded by m_objLoadNodesLock; Dispose sets the backing
		/// field to null, and the next access creates a new dictionary.
		/// </summary>
		[Browsable(false)]
		private Dictionary<DataGridViewRow, LoadExpandableNodeState> LoadNodes
		{
			get
			{
				if (m_objLoadNodes == null)
					m_objLoadNodes = new Dictionary<DataGridViewRow, LoadExpandableNodeState>();
				return m_objLoadNodes;
			}
		}

		/// <summary>
		/// Adds one pending load for the node. Example: expanding the same node twice before either
		/// load ends leaves one entry with a count of 2. The progress renderer is created once, on
		/// first use, and reused later.
		/// </summary>
		private void StartNodeLoading(TreeGridViewNode objNode)
		{
			lock (m_objLoadNodesLock)
			{
				LoadExpandableNodeState objState;
				if (LoadNodes.TryGetValue(objNode, out objState) == false)
				{
					objState = new LoadExpandableNodeState(objNode);
					LoadNodes.Add(objNode, objState);
				}
				objState.AddRef();
				// Starts the renderer only when the first node begins loading, meaning the
				// dictionary has gone from zero entries to one.
				if (LoadNodes.Count == 1)
				{
					if (m_objProgressRenderer == null)
						m_objProgressRenderer = new FireFoxProgressRenderer(this)
						{
							Radius = 8,
							CircleSize = 5,
							CircleBorderWidth = 1,
							CustomDraw = true,
							Text = String.Empty
						};
					m_objProgressRenderer.Start();
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Ends one pending load for the node and drops its entry when the count reaches zero.
		/// Throws ArgumentException if the node has no pending load, so each call must be paired
		/// with an earlier StartNodeLoading.
		/// </summary>
		private void StopNodeLoading(TreeGridViewNode objNode)
		{
			lock (m_objLoadNodesLock)
			{
				if (LoadNodes.TryGetValue(objNode, out LoadExpandableNodeState objState) == false)
					throw new ArgumentException("The specified node is not loading!", nameof(objNode));
				if (objState.RemoveRef() == 0)
					LoadNodes.Remove(objNode);

				// The renderer stops only after the last loading node has been removed.
				if (LoadNodes.Count == 0)
					if (m_objProgressRenderer != null)
						m_objProgressRenderer.Stop();
			}
			Invalidate();
		}

		/// <summary>
		/// True while the row has at least one pending load, because entries are removed as soon as
		/// their count reaches zero.
		/// </summary>
		internal bool IsNodeLoading(DataGridViewRow objNode)
		{
			lock (m_objLoadNodesLock)
				return LoadNodes.ContainsKey(objNode);
		}
		#endregion
		#region Event Reactors
		[field: NonSerialized]
		public event TreeGridViewExpandingNodeEventHandler NodeExpanding;
		[field: NonSerialized]
		public event TreeGridViewExpandedNodeEventHandler NodeExpanded;
		[field: NonSerialized]
		public event TreeGridViewCollapsingNodeEventHandler NodeCollapsing;
		[field: NonSerialized]
		public event TreeGridViewCollapsedNodeEventHandler NodeCollapsed;
		#region Protected Methods
		protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
		{
			base.OnDataError(displayErrorDialogIfNoHandler, e);
		}
		#endregion
		#endregion
		#region Public Methods

		/// <summary>
		/// Does nothing until some node has started loading, because the renderer is created only
		/// then. Selected rows use BackgroundColor as the backdrop, while other rows use a
		/// transparent one.
		/// </summary>
		public void DrawCellProgress(Graphics objGraphics, RectangleF rcBounds, bool bIsRowSelected)
		{
			if (m_objProgressRenderer != null)
			{
				var objBackColor = bIsRowSelected ? BackgroundColor : Color.Transparent;
				m_objProgressRenderer.Draw(objGraphics, ref rcBounds, objBackColor);
			}
		}
		#endregion
		#region Private Fields
		[Browsable(false)]
		internal bool ShowFocusCuesInternal => ShowFocusCues;

		/// <summary>
		/// Set while an expand or collapse is running; LockVerticalScrollBarUpdate does nothing
		/// while this is true.
		/// </summary>
		private bool m_bIsInExpandCollapse;
		/// <summary>
		/// Hidden, disabled child control that temporarily holds the vertical scroll bar while its
		/// updates are locked.
		/// </summary>
		private Control m_objHideScrollBarControl;
		private Dictionary<DataGridViewRow, LoadExpandableNodeState> m_objLoadNodes;
		private bool m_bShowLines = true;
		/// <summary>
		/// Guards every read and write of m_objLoadNodes through LoadNodes.
		/// </summary>
		private readonly object m_objLoadNodesLock = new object();
		private FireFoxProgressRenderer m_objProgressRenderer;
		#endregion
		#region Protected Statics
		#endregion
		#region Properties
		[Browsable(false)]
		public IBindingTreeView BindingTreeView => DataSource as IBindingTreeView;

		/// <summary>
		/// Hides the base property and returns null when the current row is not a TreeGridViewNode.
		/// </summary>
		[Browsable(false)]
		public TreeGridViewNode CurrentRow => GetNodeForRow(base.CurrentRow);

		[Browsable(false)]
		public TreeGridViewNode CurrentNode => CurrentRow;

		/// <summary>
		/// Leaves out the placeholder new row when users may add rows. Example: 5 rows with
		/// AllowUserToAddRows set gives 4.
		/// </summary>
		[Browsable(false)]
		public int ValidRowCount
		{
			get
			{
				var intResult = Rows.Count;
				if (AllowUserToAddRows)
					intResult--;
				return intResult;
			}
		}

		[
		DefaultValue(true),
		]
		public bool ShowLines
		{
			get
			{
				return m_bShowLines;
			}
			set
			{
				// Repaints only when the value actually changes.
				if (m_bShowLines != value)
				{
					m_bShowLines = value;
					Invalidate();
				}
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Does nothing when DataSource is not an IBindingTreeView. Layout stays suspended until
		/// the tree view has finished.
		/// </summary>
		public void ExpandAll()
		{
			SuspendLayout();
			try
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
					objBindingTreeView.ExpandAll();
			}
			finally { ResumeLayout(); }
		}

		public void ExpandLevel(int intLevel)
		{
			SuspendLayout();
			try
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
					objBindingTreeView.ExpandLevel(intLevel);
			}
			finally { ResumeLayout(); }
		}

		public void CollapseAll()
		{
			SuspendLayout();
			try
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
					objBindingTreeView.CollapseAll();
			}
			finally { ResumeLayout(); }
		}

		#region Hidden Members

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public new DataGridViewRowCollection Rows
		{
			get { return base.Rows; }
		}

		/// <summary>
		/// Always reports false, and any assignment throws NotSupportedException.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public new bool VirtualMode
		{
			get { return false; }
			set { throw new NotSupportedException("The TreeGridView does not support virtual mode"); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public new DataGridViewRow RowTemplate
		{
			get { return base.RowTemplate; }
			set { base.RowTemplate = value; }
		}

		// We need a different DataSource to hide the default TreeViewGridDataSource
		public new object DataSource
		{
			get
			{
				return base.DataSource;
			}
			set
			{
				SetDataSource(value);
			}
		}

		/// <summary>
		/// A null value passes through unchanged. An IBindingTreeView that is not already a
		/// TreeGridViewDataSource is wrapped in one. An IBindingTreeViewSource is resolved with
		/// GetTreeView and passed through this method again, so the tree view it returns is wrapped
		/// in the same way.
		/// </summary>
		private void SetDataSource(object value)
		{
			if (value != null)
				if ((value is IBindingTreeView) && (value is TreeGridViewDataSource == false))
					value = new TreeGridViewDataSource((IBindingTreeView)value);
				else if (value is IBindingTreeViewSource)
				{
					var objBindingTreeView = ((IBindingTreeViewSource)value).GetTreeView();
					SetDataSource(objBindingTreeView);
					return;
				}
			base.DataSource = value;
		}

		#endregion

		/// <summary>
		/// Returns the TreeGridViewNode for the given DataGridViewRow
		/// </summary>
		[Description("Returns the TreeGridViewNode for the given DataGridViewRow")]
		public TreeGridViewNode GetNodeForRow(DataGridViewRow objRow)
		{
			return objRow as TreeGridViewNode;
		}

		/// <summary>
		/// Returns the TreeGridViewNode for the given DataGridViewRow
		/// </summary>
		[Description("Returns the TreeGridViewNode for the given DataGridViewRow")]
		public TreeGridViewNode GetNodeForRow(int index)
		{
			return GetNodeForRow(Rows[index]);
		}

		/// <summary>
		/// Calls Sited on each newly added row that is a TreeGridViewNode, walking from the last
		/// added index back to e.RowIndex; other rows are skipped.
		/// </summary>
		protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
		{
			base.OnRowsAdded(e);

			for (var i = e.RowCount - 1; i >= 0; i--)
			{
				var objNode = GetNodeForRow(Rows[e.RowIndex + i]);
				objNode?.Sited();
			}
		}

		[field: NonSerialized]
		public event DataGridViewCellCancelEventHandler SelectionChanging;

		protected virtual void OnSelectionChanging(DataGridViewCellCancelEventArgs e)
		{
			if (SelectionChanging != null)
				SelectionChanging(this, e);
		}

		/// <summary>
		/// Only selecting raises SelectionChanging, and a handler that cancels leaves the row
		/// unselected. Deselecting always goes through. Column index -1 marks a whole-row
		/// selection.
		/// </summary>
		protected override void SetSelectedRowCore(int intRowIndex, bool bIsSelected)
		{
			if (bIsSelected)
			{
				var e = new DataGridViewCellCancelEventArgs(-1, intRowIndex);
				OnSelectionChanging(e);
				if (e.Cancel)
					return;
			}
			base.SetSelectedRowCore(intRowIndex, bIsSelected);
		}

		/// <summary>
		/// Same gate as SetSelectedRowCore, applied to a single cell.
		/// </summary>
		protected override void SetSelectedCellCore(int intColumnIndex, int intRowIndex, bool bIsSelected)
		{
			if (bIsSelected)
			{
				var e = new DataGridViewCellCancelEventArgs(intColumnIndex, intRowIndex);
				OnSelectionChanging(e);
				if (e.Cancel)
					return;
			}
			base.SetSelectedCellCore(intColumnIndex, intRowIndex, bIsSelected);
		}

		#region Node collapse/expand
		/// <summary>
		/// Throws on null and calls UnSited only on a node that is currently sited.
		/// </summary>
		protected internal virtual void UnSiteNode(TreeGridViewNode objNode, bool bIsDisposing)
		{
			if (objNode == null)
				throw new ArgumentNullException(nameof(objNode));
			if (objNode.IsSited)
				objNode.UnSited();
		}

		/// <summary>
		/// CanExpand, CanCollapse and IsExpanded all return false for a null row, a data source
		/// that is not a tree view, or a row without a DataBoundItem; otherwise they ask the tree
		/// view about the bound item.
		/// </summary>
		private bool CanExpand(DataGridViewRow objNode)
		{
			if (objNode != null)
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
				{
					var objValue = objNode.DataBoundItem;
					if (objValue != null)
						return objBindingTreeView.CanExpand(objValue);
				}
			}
			return false;
		}

		private bool CanCollapse(DataGridViewRow objNode)
		{
			if (objNode != null)
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
				{
					var objValue = objNode.DataBoundItem;
					if (objValue != null)
						return objBindingTreeView.CanCollapse(objValue);
				}
			}
			return false;
		}

		internal bool IsExpanded(DataGridViewRow objNode)
		{
			if (objNode != null)
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
				{
					var objValue = objNode.DataBoundItem;
					if (objValue != null)
						return objBindingTreeView.IsExpanded(objValue);
				}
			}
			return false;
		}

		/// <summary>
		/// Expands or collapses the bound item directly and returns the tree view's result, without
		/// raising node events or restoring focus the way ExpandNode and CollapseNode do.
		/// </summary>
		internal bool SetExpanded(DataGridViewRow objNode, bool value)
		{
			if (objNode != null)
			{
				var objBindingTreeView = BindingTreeView;
				if (objBindingTreeView != null)
				{
					var objValue = objNode.DataBoundItem;
					if (objValue != null)
						if (value)
							return objBindingTreeView.Expand(objValue);
						else
							return objBindingTreeView.Collapse(objValue);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false for a null node, a node that cannot collapse or a node already collapsed,
		/// and returns true unless a NodeCollapsing handler cancels. NodeCollapsed is raised inside
		/// the try, before layout resumes.
		/// </summary>
		protected internal virtual bool CollapseNode(TreeGridViewNode objNode)
		{
			if (CanCollapse(objNode) && IsExpanded(objNode))
			{
				var e = new TreeGridViewCollapsingNodeEventArgs(objNode);
				OnNodeCollapsing(e);
				if (e.Cancel == false)
				{
					LockVerticalScrollBarUpdate(true);
					SuspendLayout();
					m_bIsInExpandCollapse = true;
					// Saves the current cell and the top-left displayed cell before rows
					// disappear, so SetFocusCell can restore them after clamping to the smaller
					// grid.
					var pntCurrentCellAddress = CurrentCellAddress;
					var pntFirstCell = new Point(FirstDisplayedScrollingColumnIndex, FirstDisplayedScrollingRowIndex);
					try
					{
						var objBindingTreeView = BindingTreeView;
						if (objBindingTreeView != null)
						{
							var objValue = objNode.DataBoundItem;
							if (objValue != null)
								objBindingTreeView.Collapse(objValue);
						}
						OnNodeCollapsed(new TreeGridViewCollapsedNodeEventArgs(objNode));
					}
					finally
					{
						m_bIsInExpandCollapse = false;
						LockVerticalScrollBarUpdate(false);
						ResumeLayout(true);
					}
					SetFocusCell(pntCurrentCellAddress, pntFirstCell);
				}                
				return !e.Cancel;
			}
			else
				return false;
		}

		/// <summary>
		/// Unlike CollapseNode, this throws on a null node. It returns true whenever no
		/// NodeExpanding handler cancels, even when the expansion is deferred until an asynchronous
		/// load finishes.
		/// </summary>
		protected internal virtual bool ExpandNode(TreeGridViewNode objNode)
		{
			if (objNode == null)
				throw new ArgumentNullException(nameof(objNode));

			if (CanExpand(objNode) && (IsExpanded(objNode) == false))
			{
				var objNodeArgs = new TreeGridViewExpandingNodeEventArgs(objNode);
				OnNodeExpanding(objNodeArgs);
				if (objNodeArgs.Cancel == false)
				{
					var objBindingTreeView = BindingTreeView;
					if (objBindingTreeView != null)
					{
						var objValue = objNode.DataBoundItem;
						if (objValue != null)
						{
							// The node is marked loading before the task starts. The completion
							// callback reads the abort flag from AsyncTaskContext.Current and
							// passes the UI work to SendAlways. That work expands the node only if
							// the task was not aborted, but always calls StopNodeLoading, so the
							// load count is balanced either way.
							if (objBindingTreeView.IsLoadingRequired(objValue))
							{
								StartNodeLoading(objNode);
								((IAsyncTaskProvider)LoadManager).BeginTask((objInvokes) => objBindingTreeView.EnsureLoadedAsync(objInvokes, objValue),
									() =>
									{
										var objContext = AsyncTaskContext.Current;
										var bIsAborted = objContext.IsAborted;
										objContext.SendAlways((MethodInvoker)delegate()
										{
											if (bIsAborted == false)
												DoExpand(objBindingTreeView, objNode, objValue);
											StopNodeLoading(objNode);
										});
									});
							}
							else
								DoExpand(objBindingTreeView, objNode, objValue);
						}
					}
				}
				return !objNodeArgs.Cancel;
			}
			else
				return false;
		}

		/// <summary>
		/// NodeExpanded is raised only after layout has resumed and focus and scroll position are
		/// restored.
		/// </summary>
		private void DoExpand(IBindingTreeView objBindingTreeView, TreeGridViewNode objNode, object objItem)
		{
			if (objBindingTreeView == null)
				throw new ArgumentNullException(nameof(objBindingTreeView));
			if (objNode == null)
				throw new ArgumentNullException(nameof(objNode));
			if (objItem == null)
				throw new ArgumentNullException(nameof(objItem));

			m_bIsInExpandCollapse = true;
			LockVerticalScrollBarUpdate(true);
			var pntCurrentCellAddress = CurrentCellAddress;
			var pntFirstCell = new Point(FirstDisplayedScrollingColumnIndex, FirstDisplayedScrollingRowIndex);
			SuspendLayout();
			try { objBindingTreeView.Expand(objItem); }
			finally
			{
				LockVerticalScrollBarUpdate(false);
				m_bIsInExpandCollapse = false;
				ResumeLayout(true);
			}
			SetFocusCell(pntCurrentCellAddress, pntFirstCell);
			OnNodeExpanded(new TreeGridViewExpandedNodeEventArgs(objNode));
		}

		/// <summary>
		/// Clamps each coordinate to the range from 0 to the maximum. When the grid is empty the
		/// maximum is -1, so any value ends up as 0 or -1.
		/// </summary>
		private static void AdjustCellAddress(ref Point pntCellAddress, Point pntMaxAddress)
		{
			if (pntCellAddress.Y < 0)
				pntCellAddress.Y = 0;
			else if (pntCellAddress.Y > pntMaxAddress.Y)
				pntCellAddress.Y = pntMaxAddress.Y;
			if (pntCellAddress.X < 0)
				pntCellAddress.X = 0;
			else if (pntCellAddress.X > pntMaxAddress.X)
				pntCellAddress.X = pntMaxAddress.X;
		}

		/// <summary>
		/// Clamps both saved addresses to the current grid and applies each one only if it lies
		/// inside it. Example: a saved current cell (2,10) in a grid that now has 4 columns and 6
		/// rows becomes (2,5). In an empty grid nothing is applied. A saved address of (-1,-1),
		/// meaning no current cell, clamps to (0,0).
		/// </summary>
		private void SetFocusCell(Point pntCurrentCellAddress, Point pntFirstCell)
		{
			AdjustCellAddress(ref pntCurrentCellAddress, new Point(Columns.Count - 1, Rows.Count - 1));
			if ((pntCurrentCellAddress.Y >= 0) && (pntCurrentCellAddress.Y < Rows.Count)
				&& (pntCurrentCellAddress.X >= 0) && (pntCurrentCellAddress.X < Columns.Count))
				CurrentCell = Rows[pntCurrentCellAddress.Y].Cells[pntCurrentCellAddress.X];

			AdjustCellAddress(ref pntFirstCell, new Point(Columns.Count - 1, Rows.Count - 1));
			if ((pntFirstCell.Y >= 0) && (pntFirstCell.Y < Rows.Count)
				&& (pntFirstCell.X >= 0) && (pntFirstCell.X < Columns.Count))
			{
				FirstDisplayedScrollingRowIndex = pntFirstCell.Y;
				FirstDisplayedScrollingColumnIndex = pntFirstCell.X;
			}
		}

		/// <summary>
		/// While set, mouse moves are not passed to DataGridView; the next mouse-up clears it after
		/// base handling.
		/// </summary>
		internal bool IsInExpandCollapseMouseCapture { get; set; }

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			IsInExpandCollapseMouseCapture = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!IsInExpandCollapseMouseCapture)
				base.OnMouseMove(e);
		}

		protected virtual void OnNodeExpanding(TreeGridViewExpandingNodeEventArgs e)
		{
			if (NodeExpanding != null)
				NodeExpanding(this, e);
		}

		protected virtual void OnNodeExpanded(TreeGridViewExpandedNodeEventArgs e)
		{
			if (NodeExpanded != null)
				NodeExpanded(this, e);
		}

		protected virtual void OnNodeCollapsing(TreeGridViewCollapsingNodeEventArgs e)
		{
			if (NodeCollapsing != null)
				NodeCollapsing(this, e);
		}

		protected virtual void OnNodeCollapsed(TreeGridViewCollapsedNodeEventArgs e)
		{
			if (NodeCollapsed != null)
				NodeCollapsed(this, e);
		}
		#endregion
		#endregion
		#region Hosting Overrides

		/// <summary>
		/// Clearing DataSource goes through SetDataSource. The renderer and the load manager are
		/// disposed here because the grid owns them.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					CancelEdit();
					DataSource = null;
					if (m_objProgressRenderer != null)
					{
						m_objProgressRenderer.Dispose();
						m_objProgressRenderer = null;
					}
					if (LoadManager != null)
					{
						LoadManager.Dispose();
						LoadManager = null;
					}
					m_objLoadNodes = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Adds a fresh hidden child control each time a handle is created;
		/// LockVerticalScrollBarUpdate uses it as the scroll bar's temporary parent.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			m_objHideScrollBarControl = new Control()
			{
				Visible = false,
				Enabled = false,
				TabStop = false
			};
			Controls.Add(m_objHideScrollBarControl);
		}

		/// <summary>
		/// Moving the vertical scroll bar under the hidden control takes it off the grid until it
		/// is moved back. The call acts only when m_bIsInExpandCollapse is false, so locking has to
		/// happen before that flag is set and unlocking after it is cleared.
		/// </summary>
		private void LockVerticalScrollBarUpdate(bool bLockUpdate)
		{
			if (!m_bIsInExpandCollapse)
			{
				if (bLockUpdate)
					VerticalScrollBar.Parent = m_objHideScrollBarControl;
				else
					VerticalScrollBar.Parent = this;
			}
		}
		#endregion
		#region Derivable Methods
		/// <summary>
		/// Fills the tooltip only when base handling left it empty. Column header cells (row -1)
		/// show the header text, row header cells (column -1) get nothing, and a
		/// DataGridViewUITypeEditorCell supplies its own text.
		/// </summary>
		protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
		{
			base.OnCellToolTipTextNeeded(e);
			if (String.IsNullOrEmpty(e.ToolTipText))
			{
				var bHasColumn = e.ColumnIndex >= 0;
				var bHasRow = e.RowIndex >= 0;
				if (bHasColumn)
				{
					if (bHasRow)
					{
						var objRow = Rows[e.RowIndex];
						var objColumn = Columns[e.ColumnIndex];
						var objCell = objRow.Cells[e.ColumnIndex];

						if (objCell is DataGridViewUITypeEditorCell objCellUiTypeEditor)
						{
							e.ToolTipText = objCellUiTypeEditor.GetToolTipText(objCellUiTypeEditor.CurrentCulture);
							return;
						}

						// Prefers the runtime type of the value and falls back to the column's
						// declared ValueType when the value is null.
						var objValueType = objCell.Value?.GetType() ?? objCell.ValueType;
						if (objValueType != null)
						{
							var objConverter = TypeDescriptor.GetConverter(objValueType);
							if (objConverter != null)
							{
								var objDataBoundItem = objRow.DataBoundItem;
								if (objDataBoundItem != null)
								{
									var strDataPropertyName = objColumn.DataPropertyName;
									if (!String.IsNullOrEmpty(strDataPropertyName))
									{
										// The text is built only when DataSource is an IList whose
										// item properties include the column's DataPropertyName;
										// otherwise the tooltip stays empty.
										if (DataSource is IList objList)
										{
											var objPropertyDescriptors = ListUtility.GetItemProperties(objList);
											var objPropertyDescriptor = objPropertyDescriptors.Find(strDataPropertyName, false);
											if (objPropertyDescriptor != null)
											{
												e.ToolTipText = TypeConverterUtility.ConvertToString(objDataBoundItem, objPropertyDescriptor, objConverter);
												return;
											}
										}
									}
								}
							}
						}
					}
					else
					{
						var objColumn = Columns[e.ColumnIndex];
						e.ToolTipText = objColumn.HeaderText;
					}
				}
			}
		}

		protected override void OnRowErrorTextNeeded(DataGridViewRowErrorTextNeededEventArgs e)
		{
			base.OnRowErrorTextNeeded(e);
		}

		protected override void OnCellErrorTextNeeded(DataGridViewCellErrorTextNeededEventArgs e)
		{
			base.OnCellErrorTextNeeded(e);
		}

		/// <summary>
		/// Returns true when DataSource is not an IList or validation passes. On failure, row
		/// errors are shown and each failed object gets its first property's first exception
		/// message, or a fixed fallback text, on the row at the object's list index. This assumes
		/// list order matches row order, and an index past the last row throws
		/// ApplicationException.
		/// </summary>
		public bool ValidateRows()
		{
			if (DataSource is IList objList)
			{
				var objResult = ValidationUtility.ValidateList(objList, EValidationPropertyOptions.AllProperties, CultureInfo.CurrentCulture);
				if (objResult.Failed)
				{
					ShowRowErrors = true;
					foreach (var objObjectResult in objResult.Items)
						if (objObjectResult.Failed)
						{
							var intIndex = objList.IndexOf(objObjectResult.Component);
							if (intIndex >= 0)
							{
								var objPropertyResult = objObjectResult.Properties.Count > 0 ? objObjectResult.Properties[0] : null;
								if (objPropertyResult != null)
								{
									if ((intIndex < 0) || (intIndex >= Rows.Count))
										throw new ApplicationException("Invalid object index!");
									var objRow = Rows[intIndex];
									var objException = objPropertyResult.GetFirstException();
									objRow.ErrorText = objException != null ? objException.Message : "(unknown error)";
									UpdateRowErrorText(intIndex);
								}
							}
						}
					// Returns false on any failure, even when no row received error text.
					return false;
				}
			}
			return true;
		}

		#endregion

	}
}
