using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;


namespace Privivan.Ui.Forms
{
	/// <summary>Designer class for <see cref="TabControlBase"/> control.</summary>
	/// <remarks>The designer class extends
	///   <see cref="System.Windows.Forms.Design.ParentControlDesigner" />
	///   and provides design-time functionality for <see cref="TabControlBase" />
	///   and <see cref="TabPageBase" /> objects through the <see cref="TabPageBaseDesigner" />
	///   class.</remarks>
	public class TabControlBaseDesigner : ParentControlDesigner
	{
		private const int WM_CONTEXTMENU = 0x007B;
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;
		private const int HTTRANSPARENT = -1;
		private const int HTCLIENT = 1;

		private bool m_bAddingOnInitialize;
		private bool m_bDisableDrawGrid;
		private bool m_bForwardOnDrag;
		private bool m_bIsTabControlSelected;
		private DesignerVerb m_objRemoveVerb;
		private DesignerVerbCollection m_colVerbs;
		private int m_intPersistedSelectedIndex = -1;

		/// <summary>Determines whether this designer can parent to the specified control.</summary>
		/// <param name="objControl">Control to determine whether this designer can parent to</param>
		/// <returns><i>True</i> if the control specified is a <see cref="TabPageBase"/>
		///   and is not already a member of the <see cref="TabControlBase"/></returns>
		public override bool CanParent(Control objControl)
		{
			// Only pages are accepted as children, and a page already in this control is not taken
			// again.
			return (
				(objControl is TabPageBase) &&
				(! base.Control.Contains(objControl))
			);
		}

		/// <summary>Verifies whether to enable or disable the Remove verb.</summary>
		private void CheckVerbStatus()
		{
			if (m_objRemoveVerb != null)
			{
				// Does nothing until Verbs has been read, since the Remove verb is created there.
				m_objRemoveVerb.Enabled = (((Control) Control).Controls.Count > 0);
			}
		}

		/// <summary>Creates the tool provided by the toolbox.</summary>
		/// <param name="objTool">Tool to create</param>
		/// <param name="x">Horizontal coordinate of the tool relative to the parent window</param>
		/// <param name="y">Vertical coordinate of the tool relative to the parent window</param>
		/// <param name="width">Desired bounds width of the component</param>
		/// <param name="height">Desired bounds height of the component</param>
		/// <param name="hasLocation">True if component location was explicitly specified by the user</param>
		/// <param name="hasSize">True if component size was explicitly specified by the user</param>
		/// <returns>Components created by the tool, or <i>null</i> if no components were created</returns>
		protected override IComponent[] CreateToolCore(ToolboxItem objTool, int x, int y, int width, int height, bool hasLocation, bool hasSize)
		{
			// Toolbox items can only be dropped on a page, so with no selected page the creation
			// fails.
			TabPageBase objTabPageBase = ((TabControlBase) Control).SelectedTab;
			if (objTabPageBase == null)
			{
				throw new ArgumentException("TabControlBaseInvalidTabPageBaseType" + objTool.DisplayName);
			}

			IDesignerHost objDesignerHost = (IDesignerHost) GetService(typeof (IDesignerHost));
			if (objDesignerHost != null)
			{
				// Creation is handed to the selected page's designer so the new component is
				// parented to the page, not the tab control; null is returned because that
				// designer creates the components.
				InvokeCreateTool((TabPageBaseDesigner) objDesignerHost.GetDesigner(objTabPageBase), objTool);
			}

			return null;
		}

		/// <summary>Releases all resources used by the designer.</summary>
		/// <param name="bIsDisposing"><i>True</i> if method is being invoked by Dispose() method. <i>False</i> otherwise.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (bIsDisposing)
			{
				// Every handler hooked in Initialize is unhooked here so the designer is not kept
				// alive by the services or the control.
				ISelectionService objSelectionService = (ISelectionService) GetService(typeof (ISelectionService));
				if (objSelectionService != null)
				{
					objSelectionService.SelectionChanged -= SelectionService_OnSelectionChanged;
				}

				IComponentChangeService objComponentChangeService = (IComponentChangeService) GetService(typeof(IComponentChangeService));
				if (objComponentChangeService != null)
				{
					objComponentChangeService.ComponentChanged -= ComponentChangeService_OnComponentChanged;
				}

				TabControlBase objTabControlBase = Control as TabControlBase;
				if (objTabControlBase != null)
				{
					objTabControlBase.SelectedIndexChanged -= TabControlBase_OnSelectedIndexChanged;
					objTabControlBase.GotFocus -= TabControlBase_OnGotFocus;
					objTabControlBase.ControlAdded -= TabControlBase_OnControlAdded;
				}
			}

			base.Dispose(bIsDisposing);
		}

		/// <summary>Gets whether a test on the screen point indicates a valid test.</summary>
		/// <remarks>The <see cref="GetHitTest" /> method returns <i>true</i> if the screen
		///   point is in the client region of the <see cref="TabControlBase" /> control
		///   but outside the display area.</remarks>
		/// <param name="pntScreen">Screen point to perform test on</param>
		/// <returns><i>True</i> if the desired behavior is produced by this test;
		///   <i>False</i> otherwise.</returns>
		protected override bool GetHitTest(Point pntScreen)
		{
			TabControlBase objTabControlBase = ((TabControlBase) Control);
			// Only while the tab control itself is selected do clicks on the tab strip outside the
			// display rectangle reach the control, so tabs can be switched at design time;
			// otherwise the designer handles all clicks.
			if (m_bIsTabControlSelected)
			{
				Point pntClient = objTabControlBase.PointToClient(pntScreen);
				return (! objTabControlBase.DisplayRectangle.Contains(pntClient));
			}
			else
			{
				return false;
			}
		}

		/// <summary>Gets the designer of the selected tab page in control.</summary>
		/// <returns>The designer of the selected <see cref="TabPageBase" /> when the control
		///   has one or more tab pages; otherwise, <i>null</i>.</returns>
		private TabPageBaseDesigner GetSelectedTabPageBaseDesigner()
		{
			TabPageBaseDesigner objTabPageBaseDesigner = null;
			TabPageBase objTabPageBase = ((TabControlBase) Component).SelectedTab;
			if (objTabPageBase != null)
			{
				IDesignerHost objDesignerHost = (IDesignerHost) GetService(typeof (IDesignerHost));
				if (objDesignerHost != null)
				{
					objTabPageBaseDesigner = (objDesignerHost.GetDesigner(objTabPageBase) as TabPageBaseDesigner);
				}
			}
			return objTabPageBaseDesigner;
		}

		/// <summary>Gets the TabPage of the child control provided.</summary>
		/// <param name="objChildControl">Child control to get TabPage of</param>
		/// <returns><see cref="TabPageBase"/> whose parent is in the tab pages collection; <i>null</i> otherwise.</returns>
		private static TabPageBase GetTabPageBaseOfComponent(Object objChildControl)
		{
			if (! (objChildControl is Control))
			{
				return null;
			}

			Control objControl = (Control) objChildControl;
			// Walks up the parent chain, so a control nested at any depth inside a page resolves
			// to that page; null when no ancestor is a page.
			while (objControl != null && !(objControl is TabPageBase))
			{
				objControl = objControl.Parent;
			}

			return ((TabPageBase) objControl);
		}

		/// <summary>Initializes the designer with the component specified.</summary>
		/// <param name="objComponent">Component to initialize the designer with</param>
		public override void Initialize(IComponent objComponent)
		{
			// Initialize base
			base.Initialize(objComponent);
			AutoResizeHandles = true;

			// Hook changed events
			ISelectionService objSelectionService = (ISelectionService) GetService(typeof (ISelectionService));
			if (objSelectionService != null)
			{
				objSelectionService.SelectionChanged += SelectionService_OnSelectionChanged;
			}

			IComponentChangeService objComponentChangeService = (IComponentChangeService) GetService(typeof(IComponentChangeService));
			if (objComponentChangeService != null)
			{
				objComponentChangeService.ComponentChanged += ComponentChangeService_OnComponentChanged;
			}

			TabControlBase objTabControlBase = objComponent as TabControlBase;
			if (objTabControlBase != null)
			{
				objTabControlBase.SelectedIndexChanged += TabControlBase_OnSelectedIndexChanged;
				objTabControlBase.GotFocus += TabControlBase_OnGotFocus;
				objTabControlBase.ControlAdded += TabControlBase_OnControlAdded;
			}
		}

		/// <summary>Initializes a newly created component with the specified default values.</summary>
		/// <remarks>This initializes the child tab pages added by default</remarks>
		/// <param name="defaultValues">Dictionary of default values to intialize the component with</param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			try
			{
				// The two adds made while the component is being created raise no change
				// notifications of their own; a single changing/changed pair on "Controls" is
				// raised once both pages exist.
				m_bAddingOnInitialize = true;
				DesignerVerb_OnAdd(this, EventArgs.Empty);
				DesignerVerb_OnAdd(this, EventArgs.Empty);
			}
			finally
			{
				// Reset in finally so that a failed add does not leave later verb adds silently
				// skipping their notifications.
				m_bAddingOnInitialize = false;
			}

			MemberDescriptor mdTabPages = TypeDescriptor.GetProperties(Component)["Controls"];
			RaiseComponentChanging(mdTabPages);
			RaiseComponentChanged(mdTabPages, null, null);

			TabControlBase objTabControlBase = ((TabControlBase) Component);
			if (objTabControlBase != null)
			{
				// Leave the first of the pages just added selected, since each add moved the
				// selection to the newest page.
				objTabControlBase.SelectedIndex = 0;
			}
		}

		/// <summary>Handles activating of the "Add" verb.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="eEvent">Event arguments</param>
		private void DesignerVerb_OnAdd(object sender, EventArgs eEvent)
		{
			// Check for valid designer host
			TabControlBase objTabControlBase = ((TabControlBase) Component);
			IDesignerHost objDesignerHost = (IDesignerHost) GetService(typeof (IDesignerHost));
			if (objDesignerHost != null)
			{
				DesignerTransaction objDesignerTransaction = null;

				// Try creating a transaction
				try
				{
					// A canceled checkout ends the add with no page created; any other checkout
					// failure is rethrown.
					objDesignerTransaction = objDesignerHost.CreateTransaction("TabControlBaseAddTab" + Component.Site.Name);
				}
				catch (CheckoutException objException)
				{
					// We're already listening to this one, so just suppress
					if (objException != CheckoutException.Canceled)
					{
						throw objException;
					}
					return;
				}

				// Initialize
				try
				{
					// Try getting tab pages member descriptor
					MemberDescriptor mdTabPages = TypeDescriptor.GetProperties(objTabControlBase)["Controls"];

					// Create the new tab page
					TabPageBase objTabPageBase = (TabPageBase) objDesignerHost.CreateComponent(objTabControlBase.TabPageType);

					// Notify of control addition
					if (! m_bAddingOnInitialize)
					{
						// Changing is raised before the page is added, and changed after it, so
						// the designer records the whole add as one undoable change.
						RaiseComponentChanging(mdTabPages);
					}

					// Initialize tab page
					objTabPageBase.Padding = new Padding(3);

					// Get the component name
					string strName = null;
					PropertyDescriptor pdName = TypeDescriptor.GetProperties(objTabPageBase)["Name"];
					if (pdName != null && pdName.PropertyType == typeof(string))
					{
						strName = (string) pdName.GetValue(objTabPageBase);
					}

					// Set text
					if (strName != null)
					{
						PropertyDescriptor pdText = TypeDescriptor.GetProperties(objTabPageBase)["Text"];
						if (pdText != null)
						{
							pdText.SetValue(objTabPageBase, strName);
						}
					}

					// Set UseVisualStyleBackColor to true, if that is the inheritable propery
					PropertyDescriptor pdUseVisualStyleBackColor = TypeDescriptor.GetProperties(objTabPageBase)["UseVisualStyleBackColor"];
					if (pdUseVisualStyleBackColor != null && pdUseVisualStyleBackColor.PropertyType == typeof(bool) && !pdUseVisualStyleBackColor.IsReadOnly && pdUseVisualStyleBackColor.IsBrowsable)
					{
						pdUseVisualStyleBackColor.SetValue(objTabPageBase, true);
					}

					// Add tab
					objTabControlBase.Controls.Add(objTabPageBase);
					// Selecting the new page makes it the drop target for forwarded drags and the
					// page that Remove acts on next.
					objTabControlBase.SelectedIndex = objTabControlBase.TabPages.Count - 1;

					// Notify of control addition
					if (! m_bAddingOnInitialize)
					{
						RaiseComponentChanged(mdTabPages, null, null);
					}
				}
				finally
				{
					// Commit
					if (objDesignerTransaction != null)
					{
						// Committing in finally closes the transaction even when creating or
						// adding the page throws.
						objDesignerTransaction.Commit();
					}
				}
			}
		}

		/// <summary>Handles activating changes on a component.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="eEvent">Event arguments</param>
		private void ComponentChangeService_OnComponentChanged(object sender, ComponentChangedEventArgs eEvent)
		{
			CheckVerbStatus();
		}

		/// <summary>Forces the creation of the Control control handle.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="eEvent">Event arguments</param>
		private void TabControlBase_OnControlAdded(object sender, ControlEventArgs eEvent)
		{
			if (eEvent.Control != null && ! eEvent.Control.IsHandleCreated)
			{
				// Reading Handle forces the page's window to be created, so a page added while
				// hidden still has a handle.
				IntPtr ipHandle = eEvent.Control.Handle;
			}
		}

		/// <summary>Runs when a drag-and-drop object is dropped on the designer view.</summary>
		/// <param name="de">The event data associated with this event</param>
		protected override void OnDragDrop(DragEventArgs de)
		{
			if (m_bForwardOnDrag)
			{
				TabPageBaseDesigner objTabPageBaseDesigner = GetSelectedTabPageBaseDesigner();
				if (objTabPageBaseDesigner != null)
				{
					objTabPageBaseDesigner.FireOnDragDrop(de);
				}
			}
			else
			{
				base.OnDragDrop(de);
			}

			// The forwarding flag lasts for one drag only and is cleared after the drop, as it is
			// on leave.
			m_bForwardOnDrag = false;
		}

		/// <summary>Runs when a drag-and-drop object is dragged into the designer view.</summary>
		/// <param name="de">The event data associated with this event</param>
		protected override void OnDragEnter(DragEventArgs de)
		{
			// Assume false
			m_bForwardOnDrag = false;

			// Every drag entering the control is forwarded to the selected page; the base drag
			// handlers in the other branches are reached only if this flag is false.
			m_bForwardOnDrag = true;

			// Check if we are forwarding drag
			if (m_bForwardOnDrag)
			{
				TabPageBaseDesigner objTabPageBaseDesigner = GetSelectedTabPageBaseDesigner();
				if (objTabPageBaseDesigner != null)
				{
					objTabPageBaseDesigner.FireOnDragEnter(de);
				}
			}
			else
			{
				base.OnDragEnter(de);
			}
		}

		/// <summary>Runs when a drag-and-drop object is dragged out of the control's bounds.</summary>
		/// <param name="e">The event data associated with this event</param>
		protected override void OnDragLeave(EventArgs e)
		{
			if (m_bForwardOnDrag)
			{
				TabPageBaseDesigner objTabPageBaseDesigner = GetSelectedTabPageBaseDesigner();
				if (objTabPageBaseDesigner != null)
				{
					objTabPageBaseDesigner.FireOnDragLeave(e);
				}
			}
			else
			{
				base.OnDragLeave(e);
			}

			m_bForwardOnDrag = false;
		}

		/// <summary>Processes drag-over feedback for the drag-and-drop operation.</summary>
		/// <remarks>Only forwards over the display rectangle.</remarks>
		/// <param name="de">The event data associated with this event</param>
		protected override void OnDragOver(DragEventArgs de)
		{
			if (m_bForwardOnDrag)
			{
				TabControlBase objTabControlBase = ( (TabControlBase) Control);
				Point pntDrag = Control.PointToClient(new Point(de.X, de.Y));
				Rectangle rectDisplay = objTabControlBase.DisplayRectangle;

				// If it's not in the display rectangle, return no drop
				if (! rectDisplay.Contains(pntDrag))
				{
					de.Effect = DragDropEffects.None;
					return;
				}

				// Return if null
				TabPageBaseDesigner tabPageBaseDesigner = GetSelectedTabPageBaseDesigner();
				if (tabPageBaseDesigner != null)
				{
					tabPageBaseDesigner.FireOnDragOver(de);
				}
			}
			else
			{
				base.OnDragOver(de);
			}
		}

		/// <summary>Supports the implementation of accelerated dragging.</summary>
		/// <param name="e">The event data associated with this event</param>
		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			if (m_bForwardOnDrag)
			{
				TabPageBaseDesigner objTabPageBaseDesigner = GetSelectedTabPageBaseDesigner();
				if (objTabPageBaseDesigner != null)
				{
					objTabPageBaseDesigner.FireOnGiveFeedback(e);
				}
			}
			else
			{
				base.OnGiveFeedback(e);
			}
		}

		/// <summary>Handles the tab control receiving focus.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="e">Event arguments</param>
		private void TabControlBase_OnGotFocus(object sender, System.EventArgs e)
		{
		}

		/// <summary>Lets a control designer add information to a control before it is painted on the design surface.</summary>
		/// <remarks>Ignores drawing the grid when drawing a control's adornment.</remarks>
		/// <param name="pe"></param>
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			try
			{
				// The flag is read by DrawGrid, so the base adornment painting draws no grid over
				// the pages; finally restores it even if painting throws.
				m_bDisableDrawGrid = true;
				base.OnPaintAdornments(pe);
			}
			finally
			{
				m_bDisableDrawGrid = false;
			}
		}

		/// <summary>Handles activation of the "Remove" verb.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="eEvent">Event arguments</param>
		private void DesignerVerb_OnRemove(object sender, EventArgs eEvent)
		{
			// Check that there is at least one tab
			TabControlBase objTabControlBase = (TabControlBase) Component;
			// Remove does nothing on a control with no pages, which matches the Remove verb being
			// disabled when Controls is empty.
			if (objTabControlBase != null && objTabControlBase.TabPages.Count > 0)
			{
				// Get component changing notifications
				MemberDescriptor mdTabPages = TypeDescriptor.GetProperties(Component)["Controls"];

				// Begin the transaction
				TabPageBase objTabPageBase = objTabControlBase.SelectedTab;
				IDesignerHost objDesignerHost = (IDesignerHost) GetService(typeof (IDesignerHost));
				if (objDesignerHost != null)
				{
					DesignerTransaction objDesignerTransaction = null;

					// Initialize the deletion
					try
					{
						// Try creating the transaction
						try
						{
							// Try creating a transaction
							objDesignerTransaction = objDesignerHost.CreateTransaction("TabControlBaseRemoveTab" + objTabPageBase.Site.Name + "," + Component.Site.Name);
							// Changing is raised inside the same try as the transaction, so a
							// canceled checkout from either one exits before anything is
							// destroyed.
							RaiseComponentChanging(mdTabPages);
						}
						catch (CheckoutException objException)
						{
							// We're already listening to this one, so just suppress
							if (objException != CheckoutException.Canceled)
							{
								throw objException;
							}
							return;
						}

						// Destroy current tab
						objDesignerHost.DestroyComponent(objTabPageBase);
						RaiseComponentChanged(mdTabPages, null, null);
					}
					finally
					{
						// Commit the transaction
						if (objDesignerTransaction != null)
						{
							objDesignerTransaction.Commit();
						}
					}
				}
			}
		}

		/// <summary>Handles changing the current selection to the next component.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="eEvent">Event arguments</param>
		private void SelectionService_OnSelectionChanged(object sender, EventArgs eEvent)
		{
			ISelectionService objSelectionService = (ISelectionService) GetService(typeof(ISelectionService));
			// The flag is cleared first so a selection holding neither this control nor its pages
			// leaves hit testing off.
			m_bIsTabControlSelected = false;
			if (objSelectionService != null)
			{
				ICollection colComponents = objSelectionService.GetSelectedComponents();
				TabControlBase objTabControlBase = (TabControlBase) Component;

				// Go through selection list
				foreach (object objComponent in colComponents)
				{
					// Check if tab control was selected
					if (objComponent == objTabControlBase)
					{
						m_bIsTabControlSelected = true;
					}

					// Find out if selected control or one of its parents is a tab page
					TabPageBase objTabPageBase = GetTabPageBaseOfComponent(objComponent);
					// A page of another tab control is ignored; a page of this one is brought to
					// the front and ends the scan, even when the tab control itself was also
					// selected.
					if (objTabPageBase != null && objTabPageBase.Parent == objTabControlBase)
					{
						// Select the child tab page
						m_bIsTabControlSelected = false;
						objTabControlBase.SelectedTab = objTabPageBase;
						return;
					}
				}
			}
		}

		/// <summary>Handles changing the current selection to the next component.</summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="eEvent">Event arguments</param>
		private void TabControlBase_OnSelectedIndexChanged(object sender, System.EventArgs eEvent)
		{
			// Go through selection list
			ISelectionService objSelectionService = (ISelectionService) GetService(typeof(ISelectionService));
			if (objSelectionService != null)
			{
				ICollection colComponents = objSelectionService.GetSelectedComponents();
				TabControlBase objTabControlBase = (TabControlBase) Component;
				bool bHasParentSelected = false;

				// Find out if any of the selected components are children of current tab
				foreach (object objComponent in colComponents)
				{
					TabPageBase objTabPageBase = GetTabPageBaseOfComponent(objComponent);
					if (objTabPageBase != null && objTabPageBase.Parent == objTabControlBase && objTabPageBase == objTabControlBase.SelectedTab)
					{
						// Control is child of the current selected tab
						bHasParentSelected = true;
						break;
					}
				}

				// None of the controls were children of the current tab, so set selection
				// to the parent tab control
				if (! bHasParentSelected)
				{
					object[] objComponents = new object[1];
					objComponents[0] = Component;
					objSelectionService.SetSelectedComponents(objComponents);
				}
			}
		}

		/// <summary>Adjusts the set of properties the component exposes through a <see cref="TypeDescriptor"/>.</summary>
		/// <param name="properties">Dictionary of properties of the component</param>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			string[] arrShadowProperties = new string[] { "SelectedIndex" };
			Attribute[] arrEmptyAttributes = new Attribute[0];
			for (int i = 0; i < arrShadowProperties.Length; i++)
			{
				PropertyDescriptor pdProperty = (PropertyDescriptor) properties[arrShadowProperties[i]];
			}
		}

		/// <summary>Processes Windows messages sent to the control.</summary>
		/// <remarks>Makes transparent hit tests hit the client area, suppresses the context menu
		///   and refreshes the adorner window when scrolling.</remarks>
		/// <param name="m">The message to process</param>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_NCHITTEST:
					base.WndProc(ref m);
					// Areas reported as transparent are turned into client hits so the designer
					// still receives mouse input there.
					if ((int) m.Result == HTTRANSPARENT)
					{
						m.Result = (IntPtr) HTCLIENT;
					}
					return;

				case WM_CONTEXTMENU:
					// The context menu message is swallowed so it does not reach the base handler.
					return;

				case WM_HSCROLL:
				case WM_VSCROLL:
					// The adorner window is repainted over the control before scrolling so glyphs
					// follow the scrolled content.
					BehaviorService.Invalidate(BehaviorService.ControlRectInAdornerWindow(Control));
					base.WndProc(ref m);
					return;

				default:
					base.WndProc(ref m);
					return;
			}
		}

		#region Properties

		/// <summary>Gets whether control lassoing should be enabled.</summary>
		protected override bool AllowControlLasso
		{
			get
			{
				return false;
			}
		}

		/// <summary>Gets whether grid is enabled; the grid is not drawn while painting adornments.</summary>
		protected override bool DrawGrid
		{
			get
			{
				if (m_bDisableDrawGrid)
				{
					return false;
				}
				return base.DrawGrid;
			}
		}

		private int SelectedIndex {
			get
			{
				return m_intPersistedSelectedIndex;
			}
			set
			{
				m_intPersistedSelectedIndex = value;
			}
		}

		/// <summary>Gets whether this designer's contol participates with snap lines.</summary>
		/// <value><i>True</i> if the control participates with snap lines; <i>False</i> otherwise.</value>
		public override bool ParticipatesWithSnapLines
		{
			get
			{
				// Only participate while forwarding a drag to the selected tab page
				if (! m_bForwardOnDrag)
				{
					return false;
				}
				TabPageBaseDesigner tabPageBaseDesigner = GetSelectedTabPageBaseDesigner();
				// With no selected page designer, participation defaults to true.
				return tabPageBaseDesigner == null || tabPageBaseDesigner.ParticipatesWithSnapLines;
			}
		}

		/// <summary>Gets the design-time verbs supported by the designer.</summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (m_colVerbs == null)
				{
					// Create a remove verb so that it can be toggled
					m_objRemoveVerb = new DesignerVerb("TabControlBaseRemove", DesignerVerb_OnRemove);

					// Create verb collection
					m_colVerbs = new DesignerVerbCollection();
					m_colVerbs.Add(new DesignerVerb("TabControlBaseAdd", DesignerVerb_OnAdd));
					m_colVerbs.Add(m_objRemoveVerb);
				}

				// Determine whether to enable the Remove verb
				if (Control != null)
				{
					// Remove is enabled only while the control has at least one child page;
					// CheckVerbStatus updates it again on each component change.
					m_objRemoveVerb.Enabled = (((Control) Control).Controls.Count > 0);
				}

				return m_colVerbs;
			}
		}
		#endregion
	}
}
