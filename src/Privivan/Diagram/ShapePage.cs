/*
 * Provides a canvas page whose children are shape layers, and routes connectors around shapes
 * through an optional path finder. Adding, removing or resizing any descendant reaches
 * UpdateConnectorBounds, which only does work when SupportsPathFinder is true and the path finder
 * reports that the changed item matters. The path finder is built lazily through an overridable
 * factory, cached in a field and disposed with the page. Callers can wrap many edits between
 * SuspendUpdateConnectorBounds and ResumeUpdateConnectorBounds so that routing is deferred until
 * resume. The page also supplies content bounds measured over its layers, a per-control
 * ShapePageView, a ShapePagePrintDocument and a count of selectable shapes.
 */
using System.ComponentModel;
using System.Drawing;
using Privivan.Calculation;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using Privivan.Ui.Forms.Design;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram
{
    public class ShapePage : CanvasPage
    {
        #region ------------------ Constants ------------------

        /// <summary>
        /// Connector routing is off unless a page opts in. The DefaultValue attribute on
        /// SupportsPathFinder refers to this constant, so designers and serializers treat false as
        /// the unchanged value.
        /// </summary>
        public const bool DefaultSupportsPathFinder = false;

        #endregion

        #region ------------------ Variables ------------------

        /// <summary>
        /// Gates every connector routing entry point below. The PathFinder property itself does not
        /// check it.
        /// </summary>
        private bool m_bSupportsPathFinder;
        /// <summary>
        /// Null until PathFinder is first read, and null again after disposal.
        /// </summary>
        private PathFinder m_objPathFinder;

        #endregion

        #region ------------------ Public Members ------------------

        #region Document

        /// <summary>
        /// Makes base.PrintDocument hold a ShapePagePrintDocument, which is what lets the typed
        /// PrintDocument property below cast it.
        /// </summary>
        protected override CanvasPagePrintDocument CreatePrintDocumentInstance()
        { return new ShapePagePrintDocument(this); }

        public ShapePagePrintDocument PrintDocument { get { return (ShapePagePrintDocument)base.PrintDocument; } }

        #endregion

        #region Events

        /// <summary>
        /// The base handler runs first, then the changed child is offered to the path finder. A
        /// recalculation follows only if the path finder judges that child relevant.
        /// </summary>
        protected override void OnDescendantBoundsChanged(CanvasElementChildBoundsChangedEventArgs e)
        {
            base.OnDescendantBoundsChanged(e);

            UpdateConnectorBounds(e.Child, EAsyncCalculationOptions.Execute);
        }
        protected override void OnDescendantChildChanged(CanvasElementChildChangeEventArgs e)
        {
            base.OnDescendantChildChanged(e);

            // Only additions and removals can change connector routes here. Other change types
            // leave the routes as they are.
            switch (e.ChangeType)
            {
                case ECanvasElementParentChildChangeType.Added: { UpdateConnectorBounds(e.Child); break; }
                // On removal the removed item is passed rather than the child, so routes around
                // the item that left are updated.
                case ECanvasElementParentChildChangeType.Removed: { UpdateConnectorBounds(e.Item); break; }
            }
        }

        #endregion

        #region UpdateConnectorBounds

        /// <summary>
        /// Returns -1 when the path finder is off or absent, so callers can tell that nothing was
        /// suspended.
        /// </summary>
        public int SuspendUpdateConnectorBounds() { if (SupportsPathFinder) { PathFinder objPathFinder = PathFinder; if (objPathFinder != null) { return objPathFinder.SuspendCalculation(); } } return -1; }

        /// <summary>
        /// Returns -1 when there is nothing to resume, and otherwise whatever the path finder
        /// returns. bPerformExecute and intOptions are forwarded, so the caller decides whether
        /// deferred routing runs at once.
        /// </summary>
        public int ResumeUpdateConnectorBounds(bool bPerformExecute = true, EAsyncCalculationOptions intOptions = EAsyncCalculationOptions.Execute) { if (SupportsPathFinder) { PathFinder objPathFinder = PathFinder; if (objPathFinder != null) { return objPathFinder.ResumeCalculation(bPerformExecute, intOptions); } } return -1; }

        /// <summary>
        /// Connector routes are recalculated only when the path finder says the changed item
        /// affects them.
        /// </summary>
        public void UpdateConnectorBounds(IUIElement objItem, EAsyncCalculationOptions intOptions = EAsyncCalculationOptions.Execute) { if (SupportsPathFinder && this.PathFinder.IsExecuteRequired(objItem)) { UpdateConnectorBounds(intOptions); } }
        /// <summary>
        /// EnsureCalculated applies the given options. When SupportsPathFinder is false, this is a
        /// no-op.
        /// </summary>
        public void UpdateConnectorBounds(EAsyncCalculationOptions intOptions = EAsyncCalculationOptions.Execute) { if (SupportsPathFinder) { PathFinder objPathFinder = PathFinder; if (objPathFinder != null) { objPathFinder.EnsureCalculated(intOptions); } } }

        /// <summary>
        /// The path finder is created on first use, even when SupportsPathFinder is false.
        /// </summary>
        public PathFinder PathFinder { get { if (m_objPathFinder == null) { m_objPathFinder = CreatePathFinderInstance(); } return m_objPathFinder; } }
        /// <summary>
        /// Override this to supply another routing strategy. The instance returned is cached by
        /// PathFinder and disposed in Dispose, so the page owns it.
        /// </summary>
        protected virtual PathFinder CreatePathFinderInstance()
        {
            // The default path finder routes connectors on the connectors layer around shapes on
            // the items layer.
            ItemsShapePageLayer objItemsLayer = Layers.GetLayer<ItemsShapePageLayer>(ECanvasPageLayerType.Items);
            // Both layers are looked up by their layer type, so the path finder is bound to
            // whichever layers fill those roles when it is first created.
            ConnectorShapePageLayer objConnectersLayer = Layers.GetLayer<ConnectorShapePageLayer>(ECanvasPageLayerType.Connectors);
            return new AStarPathFinder(this, objItemsLayer, objConnectersLayer);
        }

        [DefaultValue(DefaultSupportsPathFinder)]
        public bool SupportsPathFinder
        {
            get { return m_bSupportsPathFinder; }
            // The setter only stores the flag. Turning it on does not recalculate routes; routing
            // resumes with the next descendant change or explicit UpdateConnectorBounds call.
            set
            {
                if (value != m_bSupportsPathFinder)
                {
                    m_bSupportsPathFinder = value;
                }
            }
        }

        #endregion

        #endregion

        #region ------------------ Internal/Private Members ------------------

        public ShapePage() { }

        #region Document

        [Browsable(false)]
        public ShapeDocument Document { get { return (ShapeDocument)base.Document; } }

        #endregion

        #region ICanvasElement Members

        /// <summary>
        /// Sealed as true because a page always holds its layers as children.
        /// </summary>
        public override sealed bool SupportsChildren { get { return true; } }

        #endregion

        #region IDescendantIndexProvider (or IChildrenOwner) Members

        /// <summary>
        /// The page's child collection is a layer collection, so the page's direct children are
        /// layers and the Layers property can cast it back.
        /// </summary>
        protected override UIElementChildCollection CreateChildrenInstance() { return new ShapePageLayerCollection(this); }

        public ShapePageLayerCollection Layers { get { return (ShapePageLayerCollection)base.Layers; } }

        #endregion

        #region Paint

        protected override void OnPaintBackground(CanvasElementPaintEventArgs e, in RectangleF rcPageBounds)
        {
            base.OnPaintBackground(e, rcPageBounds);
        }

        protected override void OnPaint(CanvasElementPaintEventArgs e)
        {
            base.OnPaint(e);
        }

        #endregion

        /// <summary>
        /// Content bounds are measured over the layers using transformed path bounds, not the page
        /// rectangle. The false argument is passed to GetBounds unchanged.
        /// </summary>
        public override RectangleF GetContentBoundsInScaleUnits() { return Layers.GetBounds(EElementBoundType2D.TransformedPathBounds, false); }

        #region Object Creation

        /// <summary>
        /// Each canvas control gets its own view of this page. Selection, hover and drop state
        /// therefore live per control, not on the page.
        /// </summary>
        public override CanvasPageView CreatePageView(ICanvasControl objCanvasControl) { return new ShapePageView(objCanvasControl, this); }

        #endregion

        #region Methods

        /// <summary>
        /// Adds up ShapeUtility's count for each layer that has children. For example, an items
        /// layer with 3 selectable shapes, a connectors layer with 2 and a preview layer with 4
        /// give 5.
        /// </summary>
        public int GetSelectableItemCount()
        {
            int iCount = 0;
            for (int x = 0; x < Layers.Count; x++)
            {
                ShapePageLayer objLayer = Layers[x];
                // Preview layers are left out so preview shapes are never counted as selectable.
                if (objLayer.SupportsChildren && objLayer.HasChildren && !(objLayer is PreviewShapePageLayer))
                {
                    iCount += ShapeUtility.GetSelectableItemCount(objLayer);
                }
            }
            return iCount;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The IsDisposed check keeps the path finder from being disposed twice. The base class is
        /// disposed in every case, including finalizer-style calls with bIsDisposing false.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objPathFinder != null) { m_objPathFinder.Dispose(); m_objPathFinder = null; }
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #endregion
    }
}
