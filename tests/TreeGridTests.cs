/*
 * Tests a small in-memory tree of Node objects, wrapped in a NodeTreeView and then in a
 * TreeGridViewDataSource, by reading the source's flat rows. Expanding or collapsing through the
 * tree view, and adding or resetting items directly in a node's BindingList, must change those
 * rows or raise the matching ListChanged event. Each test disposes the source and the tree view at
 * its end.
 */
using System.ComponentModel;
using System.Linq;
using Privivan.Collections;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// The flat list that a tree grid shows: the visible nodes of a tree, in tree order.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class TreeGridTests
    {
        /// <summary>
        /// A minimal ITreeViewNode whose children sit in a BindingList, so any change to that list
        /// raises ListChanged for the tree view and the grid source to follow.
        /// </summary>
        private sealed class Node : ITreeViewNode
        {
            private readonly BindingList<Node> m_objChildren = new BindingList<Node>();

            public Node(string strName, params Node[] arrChildren)
            {
                Name = strName;
                foreach (Node objChild in arrChildren)
                {
                    m_objChildren.Add(objChild);
                }
            }

            public string Name { get; }

            public bool CanRemove => true;

            public bool CanRemoveChildNode(object objNode) => true;

            /// <summary>
            /// True only when the node has at least one child, so leaves such as A1 and B report
            /// none.
            /// </summary>
            public bool SupportsChildren => m_objChildren.Count > 0;

            /// <summary>
            /// Hands out the live list itself, which lets the tests cast it back to
            /// BindingList&lt;Node&gt; and change it without going through the tree view.
            /// </summary>
            public IBindingList GetChildren() => m_objChildren;

            public int ChildrenCount => m_objChildren.Count;

            public bool IsLoadingRequired => false;

            public void Reset() { }
        }

        /// <summary>The rows, through the indexer and Count (the enumerator walks the root children only).</summary>
        private static string[] Names(TreeGridViewDataSource objSource)
        {
            var objRows = (System.Collections.IList)objSource;
            return Enumerable.Range(0, objRows.Count).Select(i => ((Node)objRows[i]).Name).ToArray();
        }

        [Fact]
        public void ExpandingANodeShowsItsChildrenBelowItAndCollapsingHidesThem()
        {
            var objA = new Node("A", new Node("A1"), new Node("A2"));
            var objRoot = new Node("root", objA, new Node("B"));
            using (var objTree = new NodeTreeView(objRoot))
            using (var objSource = new TreeGridViewDataSource(objTree))
            {
                // The root is not a row itself: its children are the top rows, and A starts
                // collapsed.
                Assert.Equal(new[] { "A", "B" }, Names(objSource));

                Assert.True(objTree.Expand(objA));
                // A's children are inserted right after A, so tree order holds: A stays at 0, A1
                // and A2 take 1 and 2, and B moves from 1 to 3.
                Assert.Equal(new[] { "A", "A1", "A2", "B" }, Names(objSource));

                objTree.Collapse(objA);
                Assert.Equal(new[] { "A", "B" }, Names(objSource));
            }
        }

        [Fact]
        public void ANodeAddedToAPlainBindingListShowsInTheRows()
        {
            var objRoot = new Node("root", new Node("A"));
            using (var objTree = new NodeTreeView(objRoot))
            using (var objSource = new TreeGridViewDataSource(objTree))
            {
                // A BindingList raises plain ListChangedEventArgs, which carry no undo state.
                var objChildren = (BindingList<Node>)objRoot.GetChildren();
                objChildren.Add(new Node("B"));
                Assert.Equal(new[] { "A", "B" }, Names(objSource));
            }
        }

        [Fact]
        public void AResetItemOfAPlainBindingListReachesTheRowsAsAChange()
        {
            var objRoot = new Node("root", new Node("A"), new Node("B"));
            using (var objTree = new NodeTreeView(objRoot))
            using (var objSource = new TreeGridViewDataSource(objTree))
            {
                ListChangedEventArgs objChange = null;
                ((IBindingList)objSource).ListChanged += (objSender, e) => objChange = e;

                // BindingList.ResetItem names no property: the whole item changed.
                ((BindingList<Node>)objRoot.GetChildren()).ResetItem(1);

                // ResetItem(1) on the list [A, B] names B, and the source passes it on as a change
                // of row 1 rather than as a reset of all rows.
                Assert.Equal(ListChangedType.ItemChanged, objChange.ListChangedType);
                Assert.Equal(1, objChange.NewIndex);
                Assert.Null(objChange.PropertyDescriptor);
            }
        }
    }
}
