/*
 * A user control that shows the children of a root UIElement as the top-level nodes of a docked
 * tree view and keeps those nodes in step with the root. Setting DataSource moves the list-change
 * and child-index listeners from the old root to the new one, then rebuilds the nodes. Setting
 * DisplayMember also rebuilds the nodes. Inserts, removals and index changes on the root's
 * children go to static handlers on UIElementTreeNode, and expanding a node calls its OnExpand.
 * Node clicks are raised again as UIElementClick, carrying the node's element.
 */
using System;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Io;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	public class UIElementTreeView
		: DisposableUserControl
	{
		public UIElementTreeView()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		internal TreeView TreeView
		{
			get { return tvElements; }
		}

		public string DisplayMember
		{
			get
			{
				return m_strDisplayMember;
			}
			set
			{
				// Assigning the current value does nothing, so the nodes are rebuilt only on a
				// real change.
				if (value != m_strDisplayMember) {
					m_strDisplayMember = value;
					ReloadView();
				}
			}
		}

		public UIElement DataSource
		{
			get
			{
				return m_objRootElement;
			}
			set
			{
				if (value != m_objRootElement) {
					// The old root's handlers must come off before the field is overwritten,
					// because RemoveRootListeners only reaches whatever root the field holds.
					if (m_objRootElement != null) {
						RemoveRootListeners();
					}
					m_objRootElement = value;
					AddRootListeners();
					ReloadView();
				}
			}
		}

		private void AddRootListeners()
		{
			// Children is cast to ListBase<IUIElement> to reach its ListChanged event, so a
			// children collection of another type throws here.
			if (m_objRootElement != null) {
				((ListBase<IUIElement>) m_objRootElement.Children).ListChanged += new ListBaseChangedEventHandler(RootElement_Children_ListChanged);
				m_objRootElement.ChildIndexChanged += new Privivan.Ui.UIElement.ChildIndexChangedEventHandler(RootElement_ChildIndexChanged);
			}
		}

		private void RemoveRootListeners()
		{
			if (m_objRootElement != null) {
				((ListBase<IUIElement>) m_objRootElement.Children).ListChanged -= new ListBaseChangedEventHandler(RootElement_Children_ListChanged);
				m_objRootElement.ChildIndexChanged -= new Privivan.Ui.UIElement.ChildIndexChangedEventHandler(RootElement_ChildIndexChanged);
			}
		}

		private void RootElement_Children_ListChanged(object sender, ListBaseChangedEventArgs e)
		{
			// Only Insert and Remove reach the node handlers; any other change type leaves the
			// nodes as they are.
			switch (e.ListChangedType) {
				case EListBaseChangedType.Insert: {
					UIElement objElement = (UIElement) e.Item;
					UIElementTreeNode.HandleChildAdded(this, tvElements.Nodes, objElement);
					break;
				}
				case EListBaseChangedType.Remove: {
					UIElement objElement = (UIElement) e.Item;
					UIElementTreeNode.HandleChildRemoved(this, tvElements.Nodes, objElement);
					break;
				}
			}
		}

		private void RootElement_ChildIndexChanged(object sender, Privivan.Ui.UIElement.ChildEventArgs e)
		{
			UIElementTreeNode.HandleChildIndexChanged(this, tvElements.Nodes, e);
		}

		private void ReloadView()
		{
			SuspendLayout();
			try {
				// The old nodes are disposed before they are dropped, which unhooks them from
				// their elements.
				foreach (UIElementTreeNode objOldNode in tvElements.Nodes) {
					objOldNode.Dispose();
				}
				tvElements.Nodes.Clear();
				if (m_objRootElement != null) {
					// Only direct children get nodes here. Each child is cast to UIElement, so a
					// child that is only an IUIElement throws InvalidCastException.
					foreach (UIElement objChildElement in (ListBase<IUIElement>) m_objRootElement.Children) {
						UIElementTreeNode objNode = new UIElementTreeNode(this, objChildElement);
						tvElements.Nodes.Add(objNode);
					}
				}
			}
			finally {
				// Passing false ends the suspension without forcing an immediate layout pass.
				ResumeLayout(false);
			}
		}

		private bool AllowLabelEdit
		{
			get
			{
				// True only for a non-empty member name: null or "" gives false.
				return !string.IsNullOrEmpty(m_strDisplayMember);
			}
		}

		private void tvElements_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			UIElementTreeNode objNode = e.Node as UIElementTreeNode;

			if (objNode == null) {
				// Every node in this tree is expected to be a UIElementTreeNode, so any other node
				// type is treated as an error.
				throw new ApplicationException("Invalid objNode objType!");
			}

			objNode.OnExpand();
		}

		private void tvElements_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node != null) {
				UIElementTreeNode objNode = e.Node as UIElementTreeNode;

				if (objNode == null) {
					throw new ApplicationException("Invalid objNode reference!");
				}
				// Button, click count and coordinates are passed on unchanged, paired with the
				// element behind the clicked node.
				OnUIElementClick(new UIElementMouseClickEventArgs(objNode.UIElement, e.Button, e.Clicks, e.X, e.Y));
			}
		}

		private void tvElements_MouseDown(object sender, MouseEventArgs e)
		{
		}

		protected virtual void OnUIElementClick(UIElementMouseClickEventArgs e)
		{
			if (UIElementClick != null) {
				UIElementClick(this, e);
			}
		}

		[field: System.NonSerialized()]
		public event UIElementMouseClickEventHandler UIElementClick;

		protected override void Dispose(bool bIsDisposing)
		{
			// A second Dispose call skips this cleanup once the control is already disposed.
			if (IsDisposed == false) {
				if (bIsDisposing) {
					if (components != null) {
						components.Dispose();
						components = null;
					}
					// The root's list handlers are detached before it is dropped, and the nodes are
					// disposed with it.
					RemoveRootListeners();
					m_objRootElement = null;
					// With the root already null, ReloadView only disposes and clears the existing
					// nodes and adds none.
					ReloadView();
					m_strDisplayMember = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		// Component designer code ************************************************
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			tvElements = new TreeViewEx();
			SuspendLayout();
			// 
			// tvElements
			// 
			tvElements.Dock = DockStyle.Fill;
			tvElements.Location = new System.Drawing.Point(0, 0);
			tvElements.Name = "tvElements";
			tvElements.Size = new System.Drawing.Size(150, 150);
			tvElements.TabIndex = 0;

			tvElements.BeforeExpand += new TreeViewCancelEventHandler(tvElements_BeforeExpand);
			tvElements.NodeMouseClick += new TreeNodeMouseClickEventHandler(tvElements_NodeMouseClick);
			tvElements.MouseDown += new MouseEventHandler(tvElements_MouseDown);
			// 
			// UIElementTreeView
			// 
			this.Controls.Add(tvElements);
			this.Name = "UIElementTreeView";
			ResumeLayout(false);
		}

		private Privivan.Ui.UIElement m_objRootElement = null;
		private string m_strDisplayMember = null;
		private TreeViewEx tvElements;
		private System.ComponentModel.IContainer components = null;
	}
}
