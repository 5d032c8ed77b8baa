/*
 * Helpers for tree view visibility and check state. UpdateChildrenState and UpdateParentState keep
 * a parent checked exactly when all of its children are checked, and CheckAllTreeView calls them
 * after each check change. The IsAnyChecked and CheckAll helpers walk the whole node hierarchy
 * depth first.
 */
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public static class TreeViewUtility
    {
        public static void EnsureFirstNodeVisible(
            this TreeView objTreeView)
        {
            // An empty tree is left unchanged.
            if (objTreeView.Nodes.Count > 0)
            {
                TreeNode objNode = objTreeView.Nodes[0];
                if (objNode != null)
                {
                    objNode.EnsureVisible();
                }
            }
        }

        public static void UpdateChildrenState(
            TreeNode objParentNode)
        {
            // The parent's current state is pushed down to its descendants.
            bool bNewState = objParentNode.Checked;

            for (int intIndex = 0;
                intIndex < objParentNode.Nodes.Count; intIndex++)
            {
                TreeNode objChildNode = objParentNode.Nodes[intIndex];
                // The walk descends only into children whose state actually changed. A child that
                // already matches is skipped together with its whole subtree.
                if (objChildNode.Checked != bNewState)
                {
                    objChildNode.Checked = bNewState;
                    UpdateChildrenState(objChildNode);
                }
            }
        }

        /// <summary>
        /// A parent ends up checked only when every one of its children is checked. The walk moves
        /// upward only while a parent's state changes. For example, if two of three siblings are
        /// checked and the third becomes checked, the parent becomes checked and its own parent is
        /// then re-evaluated.
        /// </summary>
        public static void UpdateParentState(
            TreeNode objChildNode)
        {
            TreeNode objParentNode = objChildNode.Parent;

            if (objParentNode != null)
            {
                bool bNewState = true;

                if (objParentNode.Nodes.Count > 0)
                {
                    for (int intIndex = 0;
                        intIndex < objParentNode.Nodes.Count;
                        intIndex++)
                    {
                        if (!objParentNode.Nodes[intIndex].Checked)
                        {
                            // invalid new state
                            bNewState = false;
                            // One unchecked child is enough to decide the result, so the scan
                            // stops there.
                            break;
                        }
                    }
                }
                else
                {
                    // empty invalid
                    bNewState = false;
                }

                if (bNewState)
                {
                    // valid new state
                    if (!objParentNode.Checked)
                    {
                        objParentNode.Checked = true;

                        UpdateParentState(objParentNode);
                    }
                }
                else
                {
                    // invalid new state
                    if (objParentNode.Checked)
                    {
                        objParentNode.Checked = false;

                        UpdateParentState(objParentNode);
                    }
                }
            }
        }

        public static bool IsAnyChecked(this TreeView objTreeView)
        {
            // The whole tree is searched.
            return IsAnyChecked(objTreeView.Nodes, true);
        }

        /// <summary>
        /// Returns true at the first checked node found in depth-first order. With bCheckChildren
        /// false, only the nodes directly in objNodes are examined.
        /// </summary>
        public static bool IsAnyChecked(
            TreeNodeCollection objNodes, bool bCheckChildren)
        {
            for (int intIndex = 0;
                intIndex < objNodes.Count; intIndex++)
            {
                TreeNode objNode = objNodes[intIndex];
                if (objNode.Checked)
                {
                    return true;
                }
                if (bCheckChildren)
                {
                    if (IsAnyChecked(objNode.Nodes, true))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool CheckAll(this TreeView objTreeView)
        {
            return CheckAll(objTreeView.Nodes);
        }

        /// <summary>
        /// Every node in the collection and its subtrees is checked. The return value is true if
        /// any node changed.
        /// </summary>
        public static bool CheckAll(TreeNodeCollection objNodes)
        {
            bool bChanged = false;

            for (int intIndex = 0;
                intIndex < objNodes.Count; intIndex++)
            {
                TreeNode objNode = objNodes[intIndex];
                if (!objNode.Checked)
                {
                    // Setting Checked raises AfterCheck, so in a CheckAllTreeView each change also
                    // triggers that control's propagation.
                    objNode.Checked = true;
                    bChanged = true;
                }

                // The recursive call sits outside the if, so subtrees are always visited even
                // under nodes that were already checked.
                bChanged |= CheckAll(objNode.Nodes);
            }

            return bChanged;
        }
    }
}
