using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;

using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Resource;
using Privivan.Drawing.Transform;

using Privivan.Ui;
using Privivan.Ui.Serialization;
using Privivan.Undo;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing.RichText;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Base class for shapes that contain a client rectangle
	/// and may contain children
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(ContainerShapeDesigner))]
	public class ContainerShape : ControlShape, IContainerShape
	{
		/// <summary>
		/// Zero until set. The value is taken off the base client rectangle by ClientRectangle.
		/// </summary>
		private PaddingF m_objPadding;
		/// <summary>
		/// Null means stale. It is rebuilt on the next GetMinimumSizeInScaleUnits call and cleared
		/// whenever a child's bounds change.
		/// </summary>
		private RectangleF? m_rcCachedChildrenBounds;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerShape"/> class.
		/// </summary>
		
		public ContainerShape()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerShape"/> class based on another shape
		/// </summary>
		protected ContainerShape(SerializationInfo objInfo, StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{
		}

		[Browsable(false)]
		[Category("Appearance")]
		public override bool SupportsChildren
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public override bool SupportsScrolling
		{
			get
			{
				return true;
			}
		}

		[Browsable(false)]
		public PaddingF Padding
		{
			get
			{
				return m_objPadding;
			}

			set
			{
				if (value != m_objPadding)
				{
					OnPropertyChanging("Padding", ECanvasElementChangeOptions.Undoable, ECanvasElementChangeType.Properties); 
					m_objPadding = value;
					OnPropertyChanged("Padding", ECanvasElementChangeOptions.UndoableRedone, ECanvasElementChangeType.Properties);
				}
			}
		}

		/// <summary>
		/// Gets the client rectangle relative to the top-left corner, deflated by the padding.
		/// </summary>
		[Browsable(false)]
		public override RectangleF ClientRectangle
		{
			get
			{
				RectangleF rcClientRect = base.ClientRectangle;
				PaddingF objPadding = this.Padding;
				
				// Padding is copied to a local because a property cannot be passed by ref.
				RectangleUtility.DeflateF(ref rcClientRect, ref objPadding);
				return rcClientRect;
			}
		}

		#region Custom geometry

		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			return new RectangleGeometry2D(this, objTransform);
		}

		/// <summary>
		/// Gets the geometry object
		/// </summary>
		[Browsable(false)]
		protected new RectangleGeometry2D Geometry
		{
			get
			{
				// This cast relies on CreateGeometryInstance returning a RectangleGeometry2D. A
				// subclass that creates another geometry type makes this throw
				// InvalidCastException.
				return (RectangleGeometry2D)(ElementGeometry2D)base.Geometry;
			}
		}

		#endregion

		#region Drag and drop

		protected override void OnDragEnter(DropTargetElementDragEventArgs e)
		{
			base.OnDragEnter(e);
		}

		protected override void OnDragOver(DropTargetElementDragEventArgs e)
		{
			base.OnDragOver(e);
		}

		protected override void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			base.OnDragDrop(e);
		}

		protected override void OnDragLeave(DropTargetElementEventArgs e)
		{
			base.OnDragLeave(e);
		}

		#endregion

		#region Element and hierarchy

		/// <summary>
		/// Children are not removed by the base on delete. OnUserChanging removes them instead.
		/// </summary>
		protected sealed override bool ShouldRemoveChildrenOnUserDelete
		{
			get { return false; }
		}

		protected override void OnUserChanging(UserChangingEventArgs e)
		{
			// Runs only when a user starts a delete, and not while undo or redo is replaying it.
			if (e.ChangedType == EUIObjectUserChangedType.Remove && e.UndoState == EUndoRedoMode.None)
			{
				ShapeUtility.DeleteChildren(e.UIManager, this);
			}

			base.OnUserChanging(e);
		}

		#endregion

		#region IContainerElement members

		bool IContainerElement.TryGetVisibleRelativeBounds(Graphics objGraphics, CanvasPageView objPageView, out RectangleF rcOutVisibleRelativeBounds)
		{
			return TryGetVisibleRelativeBounds(objGraphics, objPageView, out rcOutVisibleRelativeBounds);
		}

		/// <summary>
		/// Gets the visible bounds of this element relative to its parent at the given zoom.
		/// This takes visibility of its parents into account. In other words, if its parent is invisible,
		/// this element will be invisible as well.
		/// You must not throw exceptions from inside this method.
		/// </summary>
		/// <param name="rcOutVisibleRelativeBounds">The visible bounds.</param>
		/// <returns>
		/// False if this element is not visible, otherwise true
		/// </returns>
		protected virtual bool TryGetVisibleRelativeBounds(Graphics objGraphics, CanvasPageView objPageView, out RectangleF rcOutVisibleRelativeBounds)
		{
			// Return normal visible bounds
			if (!objPageView.TryGetElementVisibleRelativeBounds(objGraphics, this, out rcOutVisibleRelativeBounds))
			{
				// Callers treat false as invisible. Nothing here may throw.
				return false;  // Completely invisible
			}

			// We are visible. Return normal bounds
			return true;
		}

		#endregion

		/// <summary>
		/// Resets the cached children bounds when a child's bounds change
		/// </summary>
		protected override void OnChildBoundsChanged(CanvasElementChildBoundsChangedEventArgs e)
		{
			base.OnChildBoundsChanged(e);
			RefreshCachedChildrenBounds();
		}

		/// <summary>
		/// Only clears the cache. The next minimum-size query recomputes it from the children.
		/// </summary>
		protected void RefreshCachedChildrenBounds()
		{
			m_rcCachedChildrenBounds = null;
		}

		/// <summary>
		/// The result is in parent coordinates, so only its Right and Bottom are used as the
		/// minimum size.
		/// </summary>
		protected virtual RectangleF GetMinimumChildrenBounds(Graphics objGraphics, ShapePageView objPageView)
		{
			SizeF szDefaultMinimumSize = GetDefaultMinimumSizeInScaleUnits(objPageView, objGraphics);

			if (HasChildren)
			{
				RectangleF rcChildrenBounds = Children.GetBounds(
					EElementBoundType2D.TransformedPathBounds, 
					EVisualElementBoundOptions2D.IncludeCollision | EVisualElementBoundOptions2D.Visible, 
					null, 
					default(Matrix2D));

				// Stretches the bounds so that Right reaches at least the default minimum width.
				// For example, Left 10, Right 50 and minimum width 100 give Width 90 and Right
				// 100.
				if (rcChildrenBounds.Right < szDefaultMinimumSize.Width)
				{
					rcChildrenBounds.Width = szDefaultMinimumSize.Width - rcChildrenBounds.Left;
				}
				
				if (rcChildrenBounds.Bottom < szDefaultMinimumSize.Height)
				{
					rcChildrenBounds.Height = szDefaultMinimumSize.Height - rcChildrenBounds.Top;
				}

				return rcChildrenBounds;
			}
			else
			{
				// With no children, the minimum is the default size anchored at the origin.
				return new RectangleF(PointF.Empty, szDefaultMinimumSize);
			}
		}

		public override SizeF GetMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics)
		{
			// Get parent page
			ShapePage objParentPage = objPageView.Page;

			// Lazy initialize
			if (m_rcCachedChildrenBounds == null)
			{
				// Calculate minimum size based on children
				m_rcCachedChildrenBounds = GetMinimumChildrenBounds(objGraphics, objPageView);
			}

			// Use right and bottom coordinate instead of width and height... these are in parent coordinate system
			return new SizeF(m_rcCachedChildrenBounds.Value.Right, m_rcCachedChildrenBounds.Value.Bottom);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
				}
			}
			base.Dispose(bIsDisposing); // always do this last
		}

		#region IVisualElement Members

		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(rcRectangle);
		}

		event ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add
			{
				ParentAdded += value;
			}

			remove
			{
				ParentAdded -= value;
			}
		}


		#endregion
	}
}
