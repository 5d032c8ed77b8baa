/*
 * Base for an asynchronous routing calculation bound to one ShapePage, holding that page's items
 * layer and connector layer. A calculation is allowed only when the page supports path finding and
 * has connectors, and when the mode is Automatic or the request carries Overwrite. The static
 * Suspend methods return a disposable that collects the distinct supporting pages of the given
 * elements. It suspends connector-bound updates on them through an undoable command and resumes
 * them on dispose. The file also holds a lazily filled per-node state cache for a search grid.
 */
using Privivan.Calculation;
using Privivan.Collections;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Globalization;
using Privivan.Runtime;
using Privivan.Ui;
using Privivan.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Privivan.Diagram
{
    public abstract class PathFinder : AsyncCalculationEngine<ShapePage>
    {
        public const EPathFinderCalculationMode DefaultCalculationMode = EPathFinderCalculationMode.Automatic;

        private ItemsShapePageLayer m_objItemsLayer;
        private ConnectorShapePageLayer m_objConnectorLayer;
        private EPathFinderCalculationMode m_intCalculationMode = DefaultCalculationMode;

        /// <summary>
        /// An empty list returns null instead of an object; a C# using statement accepts null, so
        /// callers can wrap the result directly.
        /// </summary>
        public static IDisposable Suspend<T>(UITransaction objUITransaction, IList<T> objItems) where T : IUIElement
        {
            if (objItems.Count > 0)
            {
                return new PatFinderSuspendState<T>(objUITransaction, objItems);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Always returns an object, even when the item's page does not support path finding; that
        /// object then holds no pages and its disposal does nothing.
        /// </summary>
        public static IDisposable Suspend<T>(UITransaction objUITransaction, T objItem) where T : IUIElement
        {
            return new PatFinderSuspendState<T>(objUITransaction, new T[] { objItem });
        }

        protected PathFinder(ShapePage objPage, ItemsShapePageLayer objItemsLayer, ConnectorShapePageLayer objConnectorLayer) : base(objPage)
        {
            m_objItemsLayer = objItemsLayer;
            m_objConnectorLayer = objConnectorLayer;
        }

        public ShapePage Page
        {
            get
            {
                return base.Owner;
            }
        }

        public ItemsShapePageLayer ItemsLayer
        {
            get
            {
                return m_objItemsLayer;
            }
        }

        public ConnectorShapePageLayer ConnectorLayer
        {
            get
            {
                return m_objConnectorLayer;
            }
        }

        [DefaultValue(DefaultCalculationMode)]
        public EPathFinderCalculationMode CalculationMode
        {
            get
            {
                return m_intCalculationMode;
            }
            set
            {
                m_intCalculationMode = value;
            }
        }

        /// <summary>
        /// An element needs a calculation only if its layer is this finder's items layer, compared
        /// by reference.
        /// </summary>
        public virtual bool IsExecuteRequired(IUIElement objItem)
        {
            return object.ReferenceEquals(objItem.GetLayer(), ItemsLayer);
        }

        protected override IAsyncInvokeProvider GetAsyncInvokeProvider()
        {
            return this.Page.GetRequiredService<IAsyncService>().AsyncInvokePool;
        }

        /// <summary>
        /// All three conditions must hold. In any mode other than Automatic, a calculation runs
        /// only when the options include Overwrite, so ordinary automatic triggers are ignored.
        /// </summary>
        protected override bool ShouldCalculate(EAsyncCalculationOptions intOptions)
        {
            return this.Page.SupportsPathFinder && 
                ConnectorLayer.Shapes.Count > 0 && 
                (CalculationMode == EPathFinderCalculationMode.Automatic || ((intOptions & EAsyncCalculationOptions.Overwrite) == EAsyncCalculationOptions.Overwrite));
        }

        /// <summary>
        /// The clearance is the page grid size times two in each direction; a 10×10 grid gives
        /// 20×20.
        /// </summary>
        protected SizeF GetDistanceToObstacles(global::Privivan.Diagram.ShapePage objPage)
        {
            return Privivan.Drawing.SizeUtility.ScaleF(objPage.GridSize, 2);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!base.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objItemsLayer = null;
                    m_objConnectorLayer = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #region State Classes

        private enum ESuspendType : byte
        {
            Suspend,
            Resume
        }

        /// <summary>
        /// Undoable command that suspends or resumes connector-bound updates on a fixed set of
        /// pages. Rollback performs the opposite action, so undoing a suspend resumes and undoing a
        /// resume suspends.
        /// </summary>
        private sealed class PatFinderSuspendStateCommand : UICommand
        {
            private IList<ShapePage> m_objPages;
            private readonly ESuspendType m_intSuspendType;

            public PatFinderSuspendStateCommand(UIManager objUIManager, IList<ShapePage> objPages, ESuspendType intSuspendType) : base(objUIManager)
            {
                m_objPages = objPages;
                m_intSuspendType = intSuspendType;
            }

            protected override void ExecuteCore(UICommandExecuteEventArgs e)
            {
                if (m_intSuspendType == ESuspendType.Suspend)
                {
                    SuspendInternal();
                }
                else
                {
                    // A resume run as part of an undo omits Overwrite and keeps only
                    // RespectSuspendChanges; any other run also forces recalculation with
                    // Overwrite.
                    ResumeInternal(e.UndoState == EUndoRedoMode.Undo ? 
                                    EAsyncCalculationOptions.RespectSuspendChanges : 
                                    EAsyncCalculationOptions.Overwrite | EAsyncCalculationOptions.RespectSuspendChanges);
                }
            }

            protected override void RollbackCore(UICommandExecuteEventArgs e)
            {
                if (m_intSuspendType == ESuspendType.Suspend)
                {
                    ResumeInternal(EAsyncCalculationOptions.Overwrite | EAsyncCalculationOptions.RespectSuspendChanges);
                }
                else
                {
                    SuspendInternal();
                }
            }

            /// <summary>
            /// SupportsPathFinder is checked again on every run, so a page that no longer supports
            /// it is skipped on execute, rollback, undo and redo alike.
            /// </summary>
            private void SuspendInternal()
            {
                for (int i = 0; i < m_objPages.Count; ++i)
                {
                    ShapePage objPage = m_objPages[i];

                    if (objPage.SupportsPathFinder)
                    {
                        objPage.SuspendUpdateConnectorBounds();
                    }
                }
            }

            private void ResumeInternal(EAsyncCalculationOptions intOptions)
            {
                for (int i = 0; i < m_objPages.Count; ++i)
                {
                    ShapePage objPage = m_objPages[i];

                    if (objPage.SupportsPathFinder)
                    {
                        // Resuming also asks the page to perform the calculation, passing along
                        // the options chosen by the caller.
                        objPage.ResumeUpdateConnectorBounds(bPerformExecute: true, intOptions);
                    }
                }
            }

            /// <summary>
            /// The command gives itself to the undo engine as its component and supplies no list.
            /// </summary>
            protected override object GetComponentCore(UndoEngine objUndoEngine)
            {
                return this;
            }

            protected override System.Collections.IList GetListCore(UndoEngine objUndoEngine)
            {
                return null;
            }

            protected override string DescriptionCore => "You should not see this: " + m_intSuspendType.ToString();

            protected override void Dispose(bool bIsDisposing)
            {
                if (!base.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        m_objPages = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }
        }        
        
        /// <summary>
        /// Suspends on construction and resumes on disposal, so the two always come as a pair
        /// around a using block.
        /// </summary>
        private sealed class PatFinderSuspendState<T> : DisposableObject where T : IUIElement
        {
            private UITransaction m_objUITransaction;
            private ShapePage[] m_arrPages;

            public PatFinderSuspendState(UITransaction objUITransaction, IList<T> objItems)
            {
                if (objItems.Count > 0)
                {
                    // The lookup table removes duplicates, so a page shared by many elements is
                    // suspended once and resumed once.
                    LookupTable<ShapePage> objPages = new LookupTable<ShapePage>(objItems.Count);

                    for (int i = 0; i < objItems.Count; ++i)
                    {
                        ShapePage objPage = objItems[i].GetPage();

                        if (objPage != null && objPage.SupportsPathFinder)
                        {
                            objPages.TryAdd(objPage);
                        }
                    }

                    // If no element yields a supporting page, no command runs and m_arrPages stays
                    // null, which turns disposal into a no-op.
                    if (objPages.Count > 0)
                    {
                        m_arrPages = objPages.ToArray();
                        new PatFinderSuspendStateCommand(objUITransaction.UIManager, m_arrPages, ESuspendType.Suspend).Execute();
                    }
                }

                // The transaction is stored even when nothing was suspended; only its UIManager is
                // used, to build the resume command.
                m_objUITransaction = objUITransaction;
            }

            protected override void Dispose(bool bIsDisposing)
            {
                if (!base.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // Clearing m_arrPages after the resume means a later call cannot resume
                        // the same pages a second time.
                        if (m_arrPages != null)
                        {
                            if (m_arrPages.Length > 0)
                            {
                                new PatFinderSuspendStateCommand(m_objUITransaction.UIManager, m_arrPages, ESuspendType.Resume).Execute();
                            }

                            m_arrPages = null;
                        }

                        m_objUITransaction = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }
        }        

        #endregion State Classes
    }

    /// <summary>
    /// Hands out one state object per search-grid node, created on first request and reused
    /// afterwards.
    /// </summary>
    public sealed class PathFinderNodeStateManager
    {
        private readonly PathFinderNode[,] m_arrSearchGrid;
        private Dictionary<PathFinderNode, PathFinderNodeState> m_objStates;

        public PathFinderNodeStateManager(PathFinderNode[,] arrSearchGrid)
        {
            m_arrSearchGrid = arrSearchGrid;
            int intRowCount = arrSearchGrid.GetLength(0);
            int intColumnCount = arrSearchGrid.GetLength(1);
            // The cost ceiling is the larger grid dimension; a grid of 30 rows by 50 columns gives
            // 50.
            this.MaximumCost = Math.Max(intRowCount, intColumnCount);
        }

        /// <summary>
        /// The dictionary is created on first call; repeated calls with the same node return the
        /// same state instance.
        /// </summary>
        public PathFinderNodeState GetNodeState(PathFinderNode objNode)
        {
            if (m_objStates == null)
            {
                m_objStates = new Dictionary<PathFinderNode, PathFinderNodeState>();
            }

            if (!m_objStates.TryGetValue(objNode, out PathFinderNodeState objState))
            {
                objState = new PathFinderNodeState(this, objNode);
                m_objStates.Add(objNode, objState);
            }

            return objState;
        }

        public int MaximumCost { get; private set; }

        /// <summary>
        /// Resets every state created so far but keeps them in the cache, so later lookups return
        /// the same, now reset, instances.
        /// </summary>
        public void Reset()
        {
            if (m_objStates != null && m_objStates.Count > 0)
            {
                foreach (KeyValuePair<PathFinderNode, PathFinderNodeState> objPair in m_objStates)
                {
                    objPair.Value.Reset();
                }
            }
        }
    }

    /// <summary>
    /// A list of node states that also records the state it belongs to, set once in the
    /// constructor.
    /// </summary>
    public class PathFinderNodeStateCollection : List<PathFinderNodeState>
    {
        public PathFinderNodeStateCollection(PathFinderNodeState objOwner)
        {
            this.Owner = objOwner;
        }

        public PathFinderNodeState Owner { get; private set; }
    }
}
