/*
 * Keeps the shapes of a canvas element in paint order: later items are painted over earlier ones.
 * Hit testing and intersection queries walk from the last item back and hand each shape's test to
 * its designer. Painting walks forward, skips shapes that are hidden, system-hidden, not painted
 * or outside the clip, and draws each one under its own transform with its selection, drop-target
 * or connector-sink state. Bounds queries filter shapes by the bound options and an optional
 * predicate before ArrangableElementUtility measures them. Inserts, removals and moves are each
 * wrapped in ElementChanging and ElementChanged notifications on the item.
 */
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.RichText;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using Privivan.Ui.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Privivan.Diagram
{
	public class ShapeCollection : UIElementChildCollection<IShape>
	{
		public void UpdateTransformedPath()
		{
			for(int i = 0; i < Count; i++)
			{
				// Only visual elements hold a geometry; the update does not create one.
				(this[i] as VisualElement)?.UpdateTransformedPath();
			}	
		}

		public RectangleF GetBounds(EElementBoundType2D intBoundType, EVisualElementBoundOptions2D intOptions = EVisualElementBoundOptions2D.IsVisible, Predicate<IShape> objPredicate = null, in Matrix2D mxTransform = default)
		{
			return ArrangableElementUtility.GetBounds<IShape>
			(
				this,
				intBoundType,
				(objShape) =>
				{
					// The bound options are cast to hit-test flags by their numeric value. A shape
					// counts only if it passes those flags and, when one is given, the predicate.
					return objShape.CheckHitTestOptions((EVisualElementHitTestOptions)intOptions) && (objPredicate == null || objPredicate(objShape));
				},
				mxTransform
			);
		}
	
		public bool TryGetBounds(EElementBoundType2D intBoundType, EVisualElementBoundOptions2D intOptions, out RectangleF rcOutBounds)
		{
			// This overload has no predicate and uses the identity transform, so the bounds are
			// measured without any extra transform.
			return TryGetBounds(intBoundType, intOptions, null, Matrix2D.Identity, out rcOutBounds);
		}

		public bool TryGetBounds(EElementBoundType2D intBoundType, EVisualElementBoundOptions2D intOptions, Predicate<IShape> objPredicate, in Matrix2D mxTransform, out RectangleF rcOutBounds)
		{
			return ArrangableElementUtility.TryGetBounds<IShape>
			(
				this,
				intBoundType,
				(objShape) =>
				{
					return objShape.CheckHitTestOptions((EVisualElementHitTestOptions)intOptions) && (objPredicate == null || objPredicate(objShape));
				},
				mxTransform,
				out rcOutBounds
			);
		}

		public IShape HitTest(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
		{
			// Designers receive the options with the SubParts flag cleared. The unfiltered
			// intOptions is still used below for the AllowDrop check.
			EVisualElementHitTestOptions intFilteredQueryOptions = intOptions & ~EVisualElementHitTestOptions.SubParts;

			// The walk goes backwards so the topmost (last painted) shape is tested first, and the
			// first hit ends the search.
			for(int i = Count - 1; i >= 0; i--)
			{
				IShape objShape = this[i];
				if (!objShape.IsPreview())
				{
					if (objIgnore == null || !objIgnore.Contains(objShape))
					{
						if (objShape.SupportsDesigner)
						{
							IShape objTemp = objShape.Designer.HitTest(objPageView, objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intFilteredQueryOptions);

							if (objTemp != null)
							{
								// With AllowDrop set, a hit shape that reports a drop target is
								// replaced by that target. Otherwise the hit shape itself is
								// returned.
								if ((intOptions & EVisualElementHitTestOptions.AllowDrop) == EVisualElementHitTestOptions.AllowDrop && objTemp.TryGetDropTarget(out IShape objDropTarget))
								{
									return objDropTarget;
								}
								return objTemp;
							}
						}
					}
				}
			}
			return null;
		}
		public bool PopulateIntersectsWith(ShapePageView objPageView, in RectangleF rcPageIntersect, IList<IShape> objResult, EVisualElementHitTestOptions intOptions)
		{
			bool bSuccess = false;
			// Unlike HitTest, this walk does not stop at a match: each non-preview shape with a
			// designer may add to objResult, which is never cleared here. The result is true if
			// any designer reported a match.
			for(int i = Count - 1 ; i >= 0 ; i--)
			{
				IShape objShape = this[i];

				if (!objShape.IsPreview())
				{
					if (objShape.SupportsDesigner && objShape.Designer.PopulateIntersectsWith(objPageView, rcPageIntersect, objResult, intOptions))
					{
						bSuccess = true;
					}
				}
			}
			return bSuccess;
		}
		public void OnPaint(CanvasElementPaintEventArgs e)
		{
			if (Count <= 0) return;

			Graphics objGraphics = e.Graphics;
			ShapePageView objPageView = (ShapePageView)e.PageView;
			ShapePage objPage = objPageView.Page;
			ECanvasElementPaintOptions intCanvasElementPaintOptions = e.PaintOptions;

			// The getter yields a matrix that this block owns and disposes. Inverting it maps
			// device pixels back to page coordinates for the clip test.
			using (Matrix objMatrixInverted = objGraphics.Transform)
			{
				objMatrixInverted.Invert();

				Rectangle rcClippedBounds = e.Drawing.ClipRectangleInPixels;
				// The pixel clip is grown by 2 before conversion, so shapes that only touch the
				// clip edge are still painted.
				RectangleUtility.Inflate(ref rcClippedBounds, 2);

				RectangleF rcClipRectangleInPageCoordinates = objMatrixInverted.TransformRectangleF(rcClippedBounds);

				for (int i = 0; i < Count; i++)
				{
					// Every item must be a Shape here; any other IShape would throw at this cast.
					Shape objShape = (Shape)this[i];

					if (objPageView.HasSystemHiddenShapes)
					{
						if (objPageView.SystemHiddenShapes.Contains(objShape)) continue;
					}

					if (objShape.Visibility != ECanvasElementVisibility.Visible) continue;
					// Layout is brought up to date before the paint and intersection checks that
					// follow.
					objShape.EnsureLayoutUpdated(e);

					if (!objShape.ShouldPaint(intCanvasElementPaintOptions) || !objShape.IntersectsWith(rcClipRectangleInPageCoordinates, EVisualElementHitTestOptions.GeometryBounds)) continue;
				
					EShapePaintState intPaintOptions = EShapePaintState.None;

					// Drop-target and connector-sink states exclude each other, with drop target
					// taking precedence. Selected can be added to either of them.
					if (objPageView.IsDropTarget(objShape))
					{
						intPaintOptions |= EShapePaintState.DropTarget;
					}
					else if (objPageView.ConnectorSink.Shape == objShape)
					{
						intPaintOptions |= EShapePaintState.HoverConnectSink;
					}
					if (objPageView.SelectedShapes.Contains(objShape)) intPaintOptions |= EShapePaintState.Selected;

					// The page transform is saved and restored around each shape so one shape's
					// transform never carries into the next. Prepend applies the shape transform
					// before the page transform.
					using (Matrix objSaveMatrix = objGraphics.Transform)
					{
						if (objShape.SupportsTransform)
						{
							Matrix2D mxShapeTransform = objShape.GetTransform();
							objGraphics.MultiplyTransform(ref mxShapeTransform, MatrixOrder.Prepend);
						}

						objShape.FireOnPaint(new ShapePaintEventArgs(e, intPaintOptions));

						objGraphics.Transform = objSaveMatrix;
					}
				}
			}
		}

		public ShapeCollection(ICanvasElement objOwner) : base(objOwner)
		{
		}
		[Browsable(false)]
		public new ICanvasElement Owner => (ICanvasElement)base.Owner;

		protected override IChildCollectionView CreateDefaultViewCore(EChildCollectionViewMode intMode) => new ShapeCollectionView(this, intMode);

		protected override void InsertCore(int intIndex, IUIElement objItem)
		{
			// Items must be CanvasElement instances. Changing is raised before the insert and
			// Changed after it, so listeners see both the old and the new state.
			var objCanvasElement = (CanvasElement)objItem;
			objCanvasElement.ElementChanging(new CanvasElementChangingEventArgs(ECanvasElementChangeOptions.Child, ECanvasElementChangeType.ItemInserted));
			base.InsertCore(intIndex, objItem);
			objCanvasElement.ElementChanged(new CanvasElementChangedEventArgs(ECanvasElementChangeOptions.Child, ECanvasElementChangeType.ItemInserted));
		}
		protected override void RemoveCore(int intIndex, IUIElement objItem, bool bIsDisposing)
		{
			var objCanvasElement = (CanvasElement)objItem;
			// While the item is being disposed, neither notification is raised.
			if (!bIsDisposing) objCanvasElement.ElementChanging(new CanvasElementChangingEventArgs(ECanvasElementChangeOptions.Child, ECanvasElementChangeType.ItemRemoved));
			base.RemoveCore(intIndex, objItem, bIsDisposing);
			if (!bIsDisposing) objCanvasElement.ElementChanged(new CanvasElementChangedEventArgs(ECanvasElementChangeOptions.Child, ECanvasElementChangeType.ItemRemoved));
		}
		/// <summary>
		/// A move (a change of the paint order) is told like an insert, so the area of the moved
		/// shape is painted again.
		/// </summary>
		protected override void MoveCore(int intOldIndex, int intNewIndex, IUIElement objItem)
		{
			var objCanvasElement = (CanvasElement)objItem;
			// The move is reported with the Changed type and the Child option, bracketing the
			// reorder the same way as inserts and removals.
			objCanvasElement.ElementChanging(new CanvasElementChangingEventArgs(ECanvasElementChangeOptions.Child, ECanvasElementChangeType.Changed));
			base.MoveCore(intOldIndex, intNewIndex, objItem);
			objCanvasElement.ElementChanged(new CanvasElementChangedEventArgs(ECanvasElementChangeOptions.Child, ECanvasElementChangeType.Changed));
		}
	}
}
