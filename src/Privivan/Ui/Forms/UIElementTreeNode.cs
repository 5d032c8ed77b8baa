/*
 * Mirrors a UIElement and its children as a lazily filled WinForms tree node. A node with children
 * first holds a single placeholder so the expand glyph shows, and OnExpand swaps it for one node
 * per child and sets m_bChildrenLoaded. Until then, list changes only add or drop the placeholder;
 * afterwards they insert, remove or move real nodes through the static helpers, which find a node
 * by its element in a given node collection. The node text follows the property named by the tree
 * view's DisplayMember, and Dispose detaches the event handlers down the loaded subtree.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    internal class UIElementTreeNode : TreeNode, IDisposable
    {
        private UIElementTreeView m_objUIElementTreeView;
        private UIElement m_objUIElement;
        /// <summary>
        /// False while the node holds at most the placeholder; once true, Nodes contains only
        /// UIElementTreeNode instances, which the cast in GetNodeByElement depends on.
        /// </summary>
        private bool m_bChildrenLoaded;

        public UIElementTreeNode(UIElementTreeView objUIElementTreeView, UIElement objUIElement)
        {
            m_objUIElementTreeView = objUIElementTreeView;
            m_objUIElement = objUIElement;

            // These subscriptions keep the element referencing this node until Dispose removes
            // them, so a node taken out of the tree without Dispose goes on receiving the
            // element's events.
            m_objUIElement.Children.ListChanged += Children_ListChanged;
            m_objUIElement.ChildIndexChanged += UIElement_ChildIndexChanged;
            m_objUIElement.UIPropertyChanged += UIElement_PropertyChanged;

            base.Text = GetElementText();

            // We don't populate the children just yet, the handle will be created
            // by the owning control first
            if (m_objUIElement.HasChildren)
            {
                AddDummyNode();
            }
        }

        /// <summary>
        /// The placeholder is a plain TreeNode carrying no element; it only makes the node
        /// expandable before its children are loaded.
        /// </summary>
        private void AddDummyNode()
        {
            Nodes.Add("## DUMMY NODE ##");
        }

        public UIElement UIElement
        {
            get
            {
                return m_objUIElement;
            }
        }

        /// <summary>
        /// Runs its body once: the first call replaces the placeholder with one node per child in
        /// the element's order, and later changes are then tracked by Children_ListChanged instead.
        /// </summary>
        internal void OnExpand()
        {
            if (!m_bChildrenLoaded)
            {
                Nodes.Clear();
                foreach (UIElement objElement in m_objUIElement.Children)
                {
                    UIElementTreeNode objNode = new UIElementTreeNode(m_objUIElementTreeView, objElement);
                    Nodes.Add(objNode);
                }
                m_bChildrenLoaded = true;
            }
        }

        /// <summary>
        /// The setter writes through the element's display-member property rather than base.Text,
        /// so the shown text changes only when the element raises UIPropertyChanged for that
        /// property.
        /// </summary>
        public new String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                string strDisplayMember = GetDisplayMember();
                TypeDescriptor.GetProperties(m_objUIElement)[strDisplayMember].SetValue(m_objUIElement, value);
            }
        }
        
        /// <summary>
        /// Falls back to the element's ToString when DisplayMember is empty or names no property; a
        /// null property value gives an empty string.
        /// </summary>
        private String GetElementText()
        {
            string strDisplayMember = GetDisplayMember();
            if (!string.IsNullOrEmpty(strDisplayMember))
            {
                PropertyDescriptor objPropertyDescriptor = TypeDescriptor.GetProperties(m_objUIElement)[strDisplayMember];
                if (objPropertyDescriptor != null)
                {
                    object objValue = objPropertyDescriptor.GetValue(m_objUIElement);
                    if (objValue == null)
                    {
                        return string.Empty;
                    }
                    return objValue.ToString();
                }
            }
            return m_objUIElement.ToString();
        }
        
        private void Children_ListChanged(object sender, ListBaseChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case EListBaseChangedType.Insert:

                    // With children loaded, a real node is inserted at the child's index;
                    // otherwise only the placeholder is restored, for example when a first child
                    // arrives at a node that had none.
                    if (m_bChildrenLoaded)
                    {
                        UIElement objChild = (UIElement)e.Item;
                        HandleChildAdded(m_objUIElementTreeView, Nodes, objChild);
                    }
                    else
                    {
                        if (Nodes.Count == 0)
                        {
                            AddDummyNode();
                        }
                    }
                    break;

                case EListBaseChangedType.Remove:
                {
                    if (m_bChildrenLoaded)
                    {
                        HandleChildRemoved(m_objUIElementTreeView, Nodes, (UIElement)e.Item);
                    }
                    else
                    {
                        // Before loading, the placeholder is dropped only once the last child is
                        // gone, so the expand glyph disappears.
                        if (m_objUIElement.Children.Count == 0)
                        {
                            Nodes.Clear();
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the target collection as an argument, so it is not tied to this node; the position
        /// comes from the child's index in its parent's Children, not from the tree.
        /// </summary>
        internal static void HandleChildAdded(UIElementTreeView objUIElementTreeView, TreeNodeCollection objNodes, UIElement objChild)
        {
            int intIndex = IndexOf(objChild);
            UIElementTreeNode objNode = new UIElementTreeNode(objUIElementTreeView, objChild);
            objNodes.Insert(intIndex, objNode);
        }

        internal static void HandleChildRemoved(UIElementTreeView objUIElementTreeView, TreeNodeCollection objNodes, UIElement objChild)
        {
            // The removed node is disposed so its subscriptions to the child element are released.
            UIElementTreeNode objNode = GetNodeByElement(objNodes, objChild);
            objNodes.Remove(objNode);
            objNode.Dispose();
        }

        private void UIElement_ChildIndexChanged(object sender, UIElement.ChildEventArgs e)
        {
            // Before loading there are no child nodes to move; OnExpand will later build them in
            // the new order.
            if (m_bChildrenLoaded)
            {
                HandleChildIndexChanged(m_objUIElementTreeView, Nodes, e);
            }
        }

        internal static void HandleChildIndexChanged(UIElementTreeView objUIElementTreeView, TreeNodeCollection colNodes, UIElement.ChildEventArgs e)
        {
            // get the node
            UIElement objUIElement = e.Child as UIElement;
            UIElementTreeNode objUIElementTreeNode = GetNodeByElement(colNodes, objUIElement);

            // Suppress intermediate updates
            objUIElementTreeView.TreeView.SuspendLayout();
            try
            {
                // remove the node
                colNodes.Remove(objUIElementTreeNode);

                // reinsert at it's new index.
                int intIndex = IndexOf(objUIElement);
                // The index is checked after the removal, so Count itself is valid and means
                // append: with three nodes, moving the first child to index 2 leaves two nodes and
                // inserts at position 2, the end.
                if (intIndex < 0 || intIndex > colNodes.Count)
                {
                    throw new ArgumentOutOfRangeException("e", "The index '" + intIndex + "' is invalid!");
                }

                colNodes.Insert(intIndex, objUIElementTreeNode);
            }
            finally
            {
                objUIElementTreeView.TreeView.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Returns -1 when the child has no parent.
        /// </summary>
        private static int IndexOf(UIElement objChild)
        {
            IUIElement objParent = objChild.Parent;
            if (objParent != null)
            {
                return objParent.Children.IndexOf(objChild);
            }
            return -1;
        }

        private void UIElement_PropertyChanged(Object sender, UIObjectChangedEventArgs e)
        {
            // Update the text only if we change the visible property
            string strDisplayMember = GetDisplayMember();
            // The name comparison is case-sensitive; changes to any other property leave the text
            // untouched.
            if (e.Property != null && string.Equals(e.Property.Name, strDisplayMember))
            {
                base.Text = (e.NewValue != null) ? e.NewValue.ToString() : string.Empty;
            }
        }

        private string GetDisplayMember()
        {
            return m_objUIElementTreeView.DisplayMember;
        }

        /// <summary>
        /// Linear scan of the given collection; returns null when no node holds the element.
        /// </summary>
        private static UIElementTreeNode GetNodeByElement(TreeNodeCollection colNodes, UIElement objUIElement)
        {
            for (int intIndex = 0; intIndex < colNodes.Count; intIndex++)
            {
                UIElementTreeNode objUIElementTreeNode = (UIElementTreeNode)colNodes[intIndex];
                if (objUIElementTreeNode.UIElement == objUIElement)
                {
                    return objUIElementTreeNode;
                }
            }
            return null;
        }

        public void Dispose()
        {
            // The null check makes a second call do nothing, since the element reference is
            // cleared at the end.
            if (m_objUIElement != null)
            {
                // The loaded child nodes are disposed first (the placeholder is a plain TreeNode),
                // so their handlers do not stay attached.
                foreach (TreeNode objChildNode in Nodes)
                {
                    (objChildNode as UIElementTreeNode)?.Dispose();
                }
                Nodes.Clear();
                m_objUIElement.Children.ListChanged -= Children_ListChanged;
                m_objUIElement.ChildIndexChanged -= UIElement_ChildIndexChanged;
                m_objUIElement.UIPropertyChanged -= UIElement_PropertyChanged;
                m_objUIElement = null;
            }
        }
    }
}
