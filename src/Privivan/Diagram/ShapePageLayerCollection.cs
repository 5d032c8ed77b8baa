/*
 * Holds the layers of a shape page and adds typed access, bounds queries and hit-testing over
 * them. The bounds queries merge the bounds of every layer that passes a filter, optionally
 * skipping preview-shape layers, and one overload also adds the selection's drag-handle bounds
 * from a page view. Hit-testing asks each layer in turn, from the highest index down, and stops at
 * the first hit or at a layer that asks to stop. The IList members forward to the untyped base
 * collection, and the typed indexer and Owner cast back to the shape types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Privivan.Collections;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;

namespace Privivan.Diagram
{
    public class ShapePageLayerCollection : CanvasPageLayerCollection, IList<ShapePageLayer>
    {
        public RectangleF GetBounds( EElementBoundType2D intBoundType, EVisualElementBoundOptions2D intOptions, bool bIncludePreviewShapes )
        {
            if ( bIncludePreviewShapes )
            {
                // The bound options are cast straight to hit-test options, and a layer counts
                // toward the bounds only if it passes that check.
                return ArrangableElementUtility.GetBounds<ShapePageLayer>( this, intBoundType,
                                                           objItem => ( objItem.CheckHitTestOptions( (EVisualElementHitTestOptions) intOptions ) ) );
            }
            else
            {
                // Layers that PreviewShapePageLayer identifies as preview layers are left out even
                // when they pass the hit-test check.
                return ArrangableElementUtility.GetBounds<ShapePageLayer>( this, intBoundType,
                                                           objItem => ( objItem.CheckHitTestOptions( (EVisualElementHitTestOptions) intOptions ) &&
                                                                        ( false == PreviewShapePageLayer.IsPreviewShapeLayer( objItem ) ) ) );
            }
        }

        public RectangleF GetBounds( EElementBoundType2D intBoundType, bool bIncludePreviewShapes )
        {
            // Full bounds are used as the options, so each layer is checked against the matching
            // hit-test value.
            return GetBounds ( intBoundType, EVisualElementBoundOptions2D.FullBounds, bIncludePreviewShapes );
        }

        public RectangleF GetBounds(ShapePageView objPageView, Drawing.Geometry.EElementBoundType2D intBoundType, EShapeLayerBoundsOptions intOptions)
        {
            RectangleF rctBounds = default;
            // This overload always filters with the default hit-test options; only the preview and
            // drag-handle flags in intOptions change the result.
            EVisualElementHitTestOptions intHitTestOptions = EVisualElementHitTestOptions.Default;

            if ((intOptions & EShapeLayerBoundsOptions.IncludePreviewShapes) == EShapeLayerBoundsOptions.IncludePreviewShapes)
            {
                rctBounds = ArrangableElementUtility.GetBounds<ShapePageLayer>(this, intBoundType,
                                                           objItem => (objItem.CheckHitTestOptions(intHitTestOptions)));
            }
            else
            {
                rctBounds = ArrangableElementUtility.GetBounds<ShapePageLayer>(this, intBoundType,
                                                           objItem => (objItem.CheckHitTestOptions(intHitTestOptions) && 
                                                                      (false == PreviewShapePageLayer.IsPreviewShapeLayer(objItem))));
            }

            // Drag-handle bounds are merged in only when the flag is set, the view has a selection
            // and the selection reports handle bounds; otherwise the result is the layer bounds
            // alone.
            if ((intOptions & EShapeLayerBoundsOptions.IncludeSelectedDragHandles) == EShapeLayerBoundsOptions.IncludeSelectedDragHandles)
            {
                if (objPageView.HasSelectedShapes)
                {
                    if (objPageView.SelectedShapes.TryGetSelectedDragHandlesBounds(objPageView, out RectangleF rctSelectedDragHandlesBounds))
                    {
                        rctBounds.UnionF(rctSelectedDragHandlesBounds);
                    }
                }
            }

            return rctBounds;
        }

        public IShape HitTest(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, EVisualElementHitTestOptions intOptions)
        {
            // Passing null means no shapes are skipped during the hit test.
            return HitTest(objPageView, objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, null, intOptions);
        }

        public IShape HitTest(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
        {
            // Layers are tested from the highest index down, so a higher-index layer wins over a
            // lower one at the same point.
            for (int i = Count - 1; i >= 0; i--)
            {
                IShape shpHit = this[i].HitTest(objPageView, objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions, out Boolean bStopHitTest);
                // A layer can end the search without a hit; null is then returned and lower layers
                // are never tested.
                if (bStopHitTest || shpHit != null)
                {
                    return shpHit;
                }
            }
            return null;
        }

        public ShapePageLayerCollection(ShapePage objPage)
            : base(objPage)
        {
        }

        [Browsable(false)]
        public new ShapePage Owner
        {
            // The constructor only takes a ShapePage, so casting the base owner back to ShapePage
            // matches what was passed in.
            get { return (ShapePage) base.Owner; }
        }

        [Browsable(false)]
        public new ShapePageLayer this[Int32 intIndex]
        {
            // The getter casts each item to ShapePageLayer, so an item of another layer type in
            // the base list would make it throw.
            get { return (ShapePageLayer) base[intIndex]; }
            set { base[intIndex] = value; }
        }

        /// <summary>
        /// Default views of this collection are ShapePageLayerCollectionView instances, which know
        /// the shape layer type.
        /// </summary>
        protected override Privivan.Ui.UIObject.IChildCollectionView CreateDefaultViewCore(UIObject.EChildCollectionViewMode intMode)
        {
            return new ShapePageLayerCollectionView(this, intMode);
        }

        public int IndexOf(ShapePageLayer objItem)
        {
            return base.IndexOf(objItem);
        }

        public void Insert(int intIndex, ShapePageLayer objItem)
        {
            base.Insert(intIndex, objItem);
        }

        public void Add(ShapePageLayer objItem)
        {
            base.Add(objItem);
        }

        public bool Contains(ShapePageLayer objItem)
        {
            return base.Contains(objItem);
        }

        public void CopyTo(ShapePageLayer[] arrArray, int intArrayIndex)
        {
            CopyToCore(arrArray, intArrayIndex);
        }

        public bool Remove(ShapePageLayer objItem)
        {
            // Removal goes through TryRemove, whose result is returned, so removing a layer not in
            // the collection yields its false result rather than throwing here.
            return this.TryRemove<ShapePageLayer>(objItem);
        }

        public new IEnumerator<ShapePageLayer> GetEnumerator()
        {
            // The typed enumerator hides the base one, so foreach over this collection yields
            // ShapePageLayer items directly.
            return new Enumerator<ShapePageLayer>(this);
        }
    }
}
