/*
 * Checks UIManager and the objects it sites. Sited items reach the manager's services through
 * GetService. Property edits made through type descriptors pass through the change service and
 * become undo steps, and transactions decide how those steps are grouped. UIMultiEditManager
 * spreads one edit over several objects. UIElement children track their parent, their site and
 * their order. ExpressionEvaluator parses filter text into results. Most tests create sited items
 * with CreateItem and change them with SetProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Privivan;
using Privivan.Text.Expression;
using Privivan.Ui;
using Privivan.Undo;
using Xunit;

namespace ImagePrint.Tests
{
    public class UiTests
    {
        #region Sample objects

        /// <summary>
        /// A plain object with two properties. The UIObject base supplies the Site, GetService and
        /// UIPropertyChanged members used below.
        /// </summary>
        public class Item : UIObject
        {
            public string Name { get; set; }
            public int Size { get; set; }
        }

        /// <summary>
        /// Accepts children, which the element, undo-set and tree-view tests need.
        /// </summary>
        public class Node : UIElement
        {
            public override bool SupportsChildren
            {
                get { return true; }
            }
        }

        /// <summary>
        /// The initializer values are set before the item is sited, so they are its starting state
        /// rather than a change. One Undo after a single edit leaves nothing more to undo, as
        /// CommittedTransactionIsOneUndoStep shows.
        /// </summary>
        private static Item CreateItem(UIManager objUIManager, string strName, int intSize)
        {
            var objItem = new Item { Name = strName, Size = intSize };
            objUIManager.InitializeObject(objItem);
            return objItem;
        }

        /// <summary>
        /// Writes through the component's property descriptor. This is the path on which the tests
        /// below see change events, transactions and undo steps.
        /// </summary>
        private static void SetProperty(object objComponent, string strName, object objValue)
        {
            TypeDescriptor.GetProperties(objComponent)[strName].SetValue(objComponent, objValue);
        }

        #endregion Sample objects
        #region Sites and services

        [Fact]
        public void SitedObjectReachesTheManagerAndItsServices()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);

                // Each of the manager's own services is reachable from the item's site.
                Assert.Same(objUIManager, objItem.GetService(typeof(UIManager)));
                Assert.Same(objUIManager.UndoController, objItem.GetService(typeof(UndoController)));
                Assert.Same(objUIManager.ChangeService, objItem.GetService(typeof(IObjectChangeService)));
                Assert.Same(objUIManager.CultureManager, objItem.GetService(typeof(Privivan.Globalization.ICultureManager)));

                // DestroyObject unsites the item. Looking up a service afterwards returns null
                // instead of throwing.
                objUIManager.DestroyObject(objItem);

                Assert.Null(objItem.Site);
                Assert.Null(objItem.GetService(typeof(UIManager)));
            }
        }

        [Fact]
        public void RegisteredServiceComesBeforeTheBuiltInOne()
        {
            using (var objUIManager = new UIManager())
            using (var objOther = new UIManager())
            {
                // A registered service takes precedence over the manager's own answer for that
                // type only. Other types, such as UIManager, still resolve to the manager itself.
                objUIManager.Services.Add<IUISiteManager>(objOther);

                Assert.Same(objOther, objUIManager.GetService(typeof(IUISiteManager)));
                Assert.Same(objUIManager, objUIManager.GetService(typeof(UIManager)));
            }
        }

        #endregion Sites and services
        #region Transactions and undo

        [Fact]
        public void CommittedTransactionIsOneUndoStep()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);

                // Both edits inside one committed transaction form a single undo step. One Undo
                // restores name and size together, and one Redo reapplies both.
                using (UITransaction objTransaction = objUIManager.CreateTransaction("Edit"))
                {
                    SetProperty(objItem, "Name", "b");
                    SetProperty(objItem, "Size", 2);
                    objTransaction.Commit();
                }

                Assert.True(objUIManager.UndoController.CanUndo);
                // A committed transaction also marks the manager as changed.
                Assert.True(objUIManager.HasChanges);

                objUIManager.UndoController.Undo();

                Assert.Equal("a", objItem.Name);
                Assert.Equal(1, objItem.Size);
                Assert.False(objUIManager.UndoController.CanUndo);

                objUIManager.UndoController.Redo();

                Assert.Equal("b", objItem.Name);
                Assert.Equal(2, objItem.Size);
            }
        }

        [Fact]
        public void UndoSetKeepsTheUnsavedChangesOfItsController()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);
                using (UITransaction objTransaction = objUIManager.CreateTransaction("Edit"))
                {
                    SetProperty(objItem, "Name", "b");
                    objTransaction.Commit();
                }

                // The committed edit above leaves the controller with unsaved changes when the set
                // is made. An element added to the set then reports the controller's undo engine
                // as its undo manager.
                using (var objSet = new UndoSet(objUIManager.UndoController))
                {
                    objSet.Add(new Node());

                    Assert.Same(objUIManager.UndoController.UndoEngine, Assert.Single(objSet).UndoManager);
                }
            }
        }

        [Fact]
        public void TransactionLeftWithoutCommitIsRolledBack()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);

                // Disposing without Commit rolls back: Name returns to "a", no undo step remains,
                // and the manager leaves its transaction state.
                using (objUIManager.CreateTransaction("Edit"))
                {
                    SetProperty(objItem, "Name", "b");
                }

                Assert.Equal("a", objItem.Name);
                Assert.False(objUIManager.UndoController.CanUndo);
                Assert.False(objUIManager.InTransaction);
            }
        }

        [Fact]
        public void CancelledInnerTransactionKeepsTheOuterChanges()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);

                using (UITransaction objOuter = objUIManager.CreateTransaction("Outer"))
                {
                    SetProperty(objItem, "Size", 5);

                    // Cancelling the inner transaction undoes only its own change. The outer
                    // commit keeps Size 5, while Name is back to "a".
                    using (UITransaction objInner = objUIManager.CreateTransaction("Inner"))
                    {
                        SetProperty(objItem, "Name", "b");
                        objInner.Cancel();
                    }

                    objOuter.Commit();
                }

                Assert.Equal("a", objItem.Name);
                Assert.Equal(5, objItem.Size);
            }
        }

        [Fact]
        public void TransactionsCloseInnermostFirstAndOnlyOnce()
        {
            using (var objUIManager = new UIManager())
            {
                // Open transactions form a stack with the latest one current. Committing the outer
                // one while the inner is open throws InvalidOperationException, and so does
                // committing the same transaction twice.
                UITransaction objOuter = objUIManager.CreateTransaction("Outer");
                UITransaction objInner = objUIManager.CreateTransaction("Inner");

                Assert.Same(objInner, objUIManager.CurrentTransaction);
                Assert.Throws<InvalidOperationException>(() => objOuter.Commit());

                objInner.Commit();
                Assert.Throws<InvalidOperationException>(() => objInner.Commit());

                objOuter.Commit();
                Assert.False(objUIManager.InTransaction);
            }
        }

        [Fact]
        public void SuppressedTransactionRecordsNothing()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);

                // Suppress applies the change but records no undo step.
                using (UITransaction objTransaction = objUIManager.CreateTransaction("Quiet", EUITransactionOptions.Suppress))
                {
                    SetProperty(objItem, "Name", "b");
                    objTransaction.Commit();
                }

                Assert.Equal("b", objItem.Name);
                Assert.False(objUIManager.UndoController.CanUndo);
            }
        }

        [Fact]
        public void ChangeServiceReportsPropertyChangesBeforeAndAfter()
        {
            using (var objUIManager = new UIManager())
            {
                Item objItem = CreateItem(objUIManager, "a", 1);
                var objSeen = new List<string>();

                objUIManager.ChangeService.ObjectChanging += (s, e) => objSeen.Add("changing " + e.Property.Name);
                objUIManager.ChangeService.ObjectChanged += (s, e) => objSeen.Add("changed " + e.OldValue + ">" + e.NewValue);
                objItem.UIPropertyChanged += (s, e) => objSeen.Add("ui " + e.Property.Name);

                // The order is fixed: ObjectChanging comes first, then ObjectChanged with the old
                // and new values ("a>b"), and the item's own UIPropertyChanged comes last.
                SetProperty(objItem, "Name", "b");

                Assert.Equal(new[] { "changing Name", "changed a>b", "ui Name" }, objSeen.ToArray());
            }
        }

        #endregion Transactions and undo
        #region Multi-edit

        [Fact]
        public void MultiEditShowsSharedValuesAndSetsEveryObjectInOneStep()
        {
            using (var objUIManager = new UIManager())
            {
                Item objFirst = CreateItem(objUIManager, "a", 1);
                Item objSecond = CreateItem(objUIManager, "b", 1);
                // The multi-edit manager is sited like any other object before its properties are
                // read or set.
                var objManager = new UIMultiEditManager(new IUIObject[] { objFirst, objSecond });
                objUIManager.InitializeObject(objManager);

                PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(objManager);

                // A property shows a value only where every object agrees: Size is 1 on both.
                // Where the values differ, as Name "a" against "b", it reads null.
                Assert.Equal(1, objProperties["Size"].GetValue(objManager));
                Assert.Null(objProperties["Name"].GetValue(objManager));

                // One set writes "c" to both items, and a single Undo restores both, so the whole
                // multi-object edit is one undo step.
                objProperties["Name"].SetValue(objManager, "c");

                Assert.Equal(new[] { "c", "c" }, objManager.GetValues<string>("Name"));

                objUIManager.UndoController.Undo();

                Assert.Equal("a", objFirst.Name);
                Assert.Equal("b", objSecond.Name);
            }
        }

        [Fact]
        public void MultiEditArrayGivesEachObjectItsOwnValue()
        {
            using (var objUIManager = new UIManager())
            {
                Item objFirst = CreateItem(objUIManager, "a", 1);
                Item objSecond = CreateItem(objUIManager, "b", 2);
                var objManager = new UIMultiEditManager(new IUIObject[] { objFirst, objSecond });
                objUIManager.InitializeObject(objManager);

                // The array's element type is int and its length is 2, one slot per object in
                // order. Slot 0 goes to the first item and slot 1 to the second. Assigning a
                // string to an int slot throws ArgumentException.
                var objArray = new UIMultiEditManager.MultiEditArray(typeof(int), 2);
                objArray[0] = 10;
                objArray[1] = 20;
                TypeDescriptor.GetProperties(objManager)["Size"].SetValue(objManager, objArray);

                Assert.Equal(new[] { 10, 20 }, objManager.GetValues<int>("Size"));
                Assert.Throws<ArgumentException>(() => objArray[0] = "x");
            }
        }

        #endregion Multi-edit
        #region Elements

        [Fact]
        public void ChildGetsItsParentAndAnAncestorCannotBecomeAChild()
        {
            using (var objUIManager = new UIManager())
            {
                var objRoot = new Node();
                var objChild = new Node();
                // Only the root is sited. An added child takes its parent and a site from it, and
                // removing the child clears both.
                objUIManager.InitializeObject(objRoot);

                objRoot.Children.Add(objChild);

                Assert.Same(objRoot, objChild.Parent);
                Assert.NotNull(objChild.Site);
                // The root is an ancestor of objChild, so adding it beneath objChild would form a
                // cycle.
                Assert.Throws<CircularReferenceException>(() => objChild.Children.Add(objRoot));

                objRoot.Children.Remove(objChild);

                Assert.Null(objChild.Parent);
                Assert.Null(objChild.Site);
            }
        }

        [Fact]
        public void MovingAChildPastTheEndPutsItLast()
        {
            // No manager is involved, so ordering works on unsited elements too.
            var objRoot = new Node();
            Node objA = new Node(), objB = new Node(), objC = new Node();
            objRoot.Children.Add(objA);
            objRoot.Children.Add(objB);
            objRoot.Children.Add(objC);

            // SendToFront returns the new index. With three children, A moves from 0 to 2, giving
            // B, C, A. SendToBack moves it to 0, and Index follows.
            Assert.Equal(2, objA.SendToFront());
            Assert.Equal(new IUIElement[] { objB, objC, objA }, new[] { objRoot.Children[0], objRoot.Children[1], objRoot.Children[2] });
            Assert.Equal(0, objA.SendToBack());
            Assert.Equal(0, objA.Index);
        }

        [Fact]
        public void ChildAddedToTheRootOfATreeViewIsARootNode()
        {
            var objRoot = new Node();
            // The view follows changes to the collection. A child added after the view was built
            // counts as one root child, and its parent in the view is null.
            using (var objTree = new UIElement.ChildCollectionTreeView(objRoot))
            {
                var objChild = new Node();
                objRoot.Children.Add(objChild);

                Assert.Equal(1, objTree.GetRootChildrenCount());
                Assert.Null(objTree.GetParent(objChild));
            }
        }

        #endregion Elements
        #region Filter expressions

        [Fact]
        public void FilterExpressionReadsPropertiesParametersAndOperators()
        {
            var objItems = new List<Item> { new Item { Name = "Apple", Size = 3 }, new Item { Name = "apricot", Size = 1 }, new Item { Name = "Banana", Size = 5 } };

            // AND binds before OR. "Apple" matches 'ap*' and its size 3 is not below @min 2, so it
            // passes. "apricot" matches the pattern, but its size 1 is below 2, so it fails.
            // "Banana" fails the pattern but equals 'BANANA', so both LIKE and = ignore case here.
            using (var objEvaluator = new ExpressionEvaluator(CultureInfo.InvariantCulture, objItems, "Name LIKE 'ap*' AND NOT Size < @min OR [Name] = 'BANANA'", typeof(bool)))
            {
                // The parameter is added after construction; @min is read when an expression is
                // evaluated.
                objEvaluator.Parameters.Add(new ExpressionParameter("min", 2));

                Assert.True(objEvaluator.EvaluateBool(objItems[0]));
                Assert.False(objEvaluator.EvaluateBool(objItems[1]));
                Assert.True(objEvaluator.EvaluateBool(objItems[2]));
            }
        }

        [Fact]
        public void EmptyFilterKeepsEveryItemAndBadSyntaxThrows()
        {
            var objItem = new Item { Name = "x", Size = 2 };

            // A blank filter is true for any item, and the item list may be null.
            using (var objEmpty = new ExpressionEvaluator(CultureInfo.InvariantCulture, null, "  ", typeof(bool)))
                Assert.True(objEmpty.EvaluateBool(objItem));

            // For the name "x", both comparisons with NULL are false.
            using (var objNull = new ExpressionEvaluator(CultureInfo.InvariantCulture, null, "Name = NULL OR Name IS NULL", typeof(bool)))
                Assert.False(objNull.EvaluateBool(objItem));

            // A syntax error does not stop the constructor; it surfaces when the expression is
            // evaluated, as a FormatException.
            using (var objBad = new ExpressionEvaluator(CultureInfo.InvariantCulture, null, "Size + ", typeof(bool)))
                Assert.Throws<FormatException>(() => objBad.EvaluateBool(objItem));

            // The result type is decimal: Size 2 gives 2 * 2 + 1.5 = 5.5.
            using (var objSum = new ExpressionEvaluator(CultureInfo.InvariantCulture, null, "Size * 2 + 1.5", typeof(decimal)))
                Assert.Equal(5.5m, objSum.Evaluate(objItem));
        }

        #endregion Filter expressions
    }
}
