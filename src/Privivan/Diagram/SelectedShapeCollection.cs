using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// The shapes selected in a <see cref="ShapePageView" />, and what is done to them together:
	/// align, distribute, z-order, group and ungroup, delete, and the image operations.
	/// </summary>
	public class SelectedShapeCollection : ListBase<IShape>
	{
		#region Vars
		private ShapePageView m_objPageView;
		private SuspendEvent m_objAddRemoveSuspended;
		private RectangleF? m_rcCachedDragHandlesBounds;
		#endregion

		#region Init
		public SelectedShapeCollection(ShapePageView objPageView)
		{
			if (objPageView == null)
				throw new ArgumentNullException(nameof(objPageView));
			m_objPageView = objPageView;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the page view whose selection this is.
		/// </summary>
		public ShapePageView PageView
		{
			get { return m_objPageView; }
		}

		/// <summary>
		/// Gets the first selected shape, or null.
		/// </summary>
		public IShape GetFirst()
		{
			return this.Count > 0 ? this[0] : null;
		}

		/// <summary>
		/// Gets a value indicating whether any of the shapes is selected.
		/// </summary>
		public bool ContainsAny(IEnumerable<IShape> objShapes)
		{
			foreach (IShape objShape in objShapes)
			{
				if (this.Contains(objShape))
					return true;
			}
			return false;
		}
		#endregion

		#region Add and remove
		/// <summary>
		/// Suspends adding and removing: while suspended the selection stays as it is (for instance
		/// during an in-place edit). True when this call began the suspension.
		/// </summary>
		public bool SuspendAddRemove()
		{
			return m_objAddRemoveSuspended.Suspend();
		}

		/// <summary>
		/// Resumes adding and removing; true when this call ended the suspension.
		/// </summary>
		public bool ResumeAddRemove()
		{
			return m_objAddRemoveSuspended.Resume();
		}

		public override void Insert(int intIndex, IShape objItem)
		{
			if (m_objAddRemoveSuspended.Perform())
			{
				this.ClearCachedDragHandlesBounds();
				base.Insert(intIndex, objItem);
			}
		}

		public override void Remove(IShape objItem)
		{
			if (m_objAddRemoveSuspended.Perform())
			{
				this.ClearCachedDragHandlesBounds();
				base.Remove(objItem);
			}
		}

		public override void RemoveAt(int intIndex)
		{
			if (m_objAddRemoveSuspended.Perform())
			{
				this.ClearCachedDragHandlesBounds();
				base.RemoveAt(intIndex);
			}
		}

		public override void Clear()
		{
			if (m_objAddRemoveSuspended.Perform())
			{
				this.ClearCachedDragHandlesBounds();
				base.Clear();
			}
		}

		/// <summary>
		/// Only shapes are selected, each once.
		/// </summary>
		protected override bool AllowNull
		{
			get { return false; }
		}
		#endregion

		#region Select
		/// <summary>
		/// Selects a shape; without bAppend the selection is replaced. The change can be undone.
		/// </summary>
		public void Select(UIManager objUIManager, IShape objShape, bool bAppend)
		{
			this.Select(objUIManager, new IShape[] { objShape }, bAppend);
		}

		/// <summary>
		/// Selects shapes; without bAppend the selection is replaced. Shapes that cannot be
		/// selected are left out. The change can be undone.
		/// </summary>
		public void Select(UIManager objUIManager, IList<IShape> objShapes, bool bAppend)
		{
			// The two halves of the selection block (suspend and resume of the selection changed
			// event) are one undo step.
			using (UITransaction objTransaction = objUIManager.CreateTransaction("Selection changed"))
			{
				using (UIUndoSelectedShapes.Begin(objUIManager, m_objPageView))
				{
					m_objPageView.SuspendSelectedShapesChangedEvent();
					try
					{
						if (bAppend == false)
							this.Clear();

						for (int i = 0; i < objShapes.Count; i++)
						{
							IShape objShape = objShapes[i];
							if (objShape != null && objShape.IsSelectable && this.Contains(objShape) == false)
								this.Add(objShape);
						}
					}
					finally
					{
						m_objPageView.ResumeSelectedShapesChangedEvent(true);
					}
				}
				objTransaction.Commit();
			}
		}

		/// <summary>
		/// Selects every visible, selectable shape of the page's layers that allow selection.
		/// </summary>
		public void SelectAll(UIManager objUIManager, bool bAppend)
		{
			this.SelectAllOfType<IShape>(objUIManager, bAppend);
		}

		/// <summary>
		/// Selects every visible, selectable shape of class TShape of the page's layers.
		/// </summary>
		public void SelectAllOfType<TShape>(UIManager objUIManager, bool bAppend) where TShape : class, IShape
		{
			List<IShape> objShapes = new List<IShape>();
			ShapePage objPage = m_objPageView.Page;
			for (int i = 0; i < objPage.Layers.Count; i++)
			{
				ShapePageLayer objLayer = objPage.Layers[i];
				if (objLayer.Visible && objLayer.AreShapesSelectable && objLayer.SupportsChildren && objLayer.HasChildren)
				{
					ShapeCollection objLayerShapes = objLayer.Shapes;
					for (int j = 0; j < objLayerShapes.Count; j++)
					{
						IShape objShape = objLayerShapes[j];
						if (objShape is TShape && objShape.IsSelectable && ShapeUtility.IsPreview(objShape) == false &&
							objShape.Visibility == ECanvasElementVisibility.Visible)
						{
							objShapes.Add(objShape);
						}
					}
				}
			}
			this.Select(objUIManager, objShapes, bAppend);
		}

		/// <summary>
		/// Clears the selection; the change can be undone.
		/// </summary>
		public void ClearSelection(UIManager objUIManager)
		{
			if (this.Count > 0)
				this.Select(objUIManager, new IShape[0], false);
		}

		/// <summary>
		/// Gets the selected shapes whose ancestors are not selected too (so a copied or moved
		/// group is not doubled by its selected children), filtered by intMode.
		/// </summary>
		public IEnumerable<TShape> GetSafeSelectedShapes<TShape>(EShapeSelectionMode intMode) where TShape : class, IShape
		{
			IShape[] arrSelected = this.ToArray();
			for (int i = 0; i < arrSelected.Length; i++)
			{
				IShape objShape = arrSelected[i];
				bool bIsAncestorSelected = false;
				for (int j = 0; j < arrSelected.Length && bIsAncestorSelected == false; j++)
				{
					if (i != j && UIElementUtility.IsAncestorOf(arrSelected[j], objShape))
						bIsAncestorSelected = true;
				}
				if (bIsAncestorSelected)
					continue;

				if (intMode == EShapeSelectionMode.Copy && objShape.AllowCopy == false)
					continue;
				if (intMode == EShapeSelectionMode.Delete && objShape.Locked)
					continue;

				TShape objResult = objShape as TShape;
				if (objResult != null)
					yield return objResult;
			}
		}
		#endregion

		#region Drag handles
		/// <summary>
		/// Drops the cached bounds of the selected shapes' drag handles (they change with zoom,
		/// layout and selection).
		/// </summary>
		public void ClearCachedDragHandlesBounds()
		{
			m_rcCachedDragHandlesBounds = null;
		}

		/// <summary>
		/// Gets the page bounds that the drag handles of the selected shapes cover; false without
		/// selected shapes that have designers.
		/// </summary>
		public bool TryGetSelectedDragHandlesBounds(ShapePageView objPageView, out RectangleF rcOutBounds)
		{
			if (m_rcCachedDragHandlesBounds.HasValue)
			{
				rcOutBounds = m_rcCachedDragHandlesBounds.Value;
				return true;
			}

			rcOutBounds = RectangleF.Empty;
			bool bHasBounds = false;
			ShapePage objPage = objPageView.Page;
			using (Graphics objGraphics = objPageView.CreateGraphics())
			{
				for (int i = 0; i < this.Count; i++)
				{
					IShape objShape = this[i];
					if (objShape.SupportsDesigner == false)
						continue;

					IShapeDesigner objDesigner = objShape.Designer;
					SizeF szHandle = objDesigner.GetHandleSizeF(objPageView, objGraphics);
					object[] arrHandles = objDesigner.GetHandles(EShapeHandleOptions.Default);
					// Handle rectangles are taken from the shape's Bounds, so they are in the client
					// coordinates of its parent.
					Matrix2D mxToPage;
					ICanvasElement objParent = objShape.Parent;
					if (objParent == null || CanvasElementUtility.TryGetElementToParentTransform(objParent, objPage, ETransformOptions.ElementClient, out mxToPage) == false)
						continue;

					for (int j = 0; j < arrHandles.Length; j++)
					{
						RectangleF rcHandle = objDesigner.GetHandleRectangleF(objPageView, objGraphics, arrHandles[j], in szHandle);
						rcHandle = mxToPage.TransformRectangleF(rcHandle);
						rcOutBounds = bHasBounds ? RectangleF.Union(rcOutBounds, rcHandle) : rcHandle;
						bHasBounds = true;
					}
				}
			}

			if (bHasBounds)
				m_rcCachedDragHandlesBounds = rcOutBounds;
			return bHasBounds;
		}
		#endregion

		#region Arrange
		/// <summary>
		/// Gets the selected shapes that can be moved: not locked, with one shared parent.
		/// </summary>
		private List<IShape> GetArrangeableShapesInternal()
		{
			List<IShape> objShapes = this.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.All).Where(objShape => objShape.Locked == false).ToList();
			if (objShapes.Count > 1)
			{
				ICanvasElement objParent = objShapes[0].Parent;
				if (objShapes.Any(objShape => ReferenceEquals(objShape.Parent, objParent) == false))
					objShapes.Clear();
			}
			return objShapes;
		}

		private static RectangleF GetArrangeBoundsInternal(IShape objShape)
		{
			return objShape.GetBounds(EElementBoundType2D.TransformedPathBounds);
		}

		private static void MoveByInternal(IShape objShape, float fltDeltaX, float fltDeltaY)
		{
			if (fltDeltaX != 0f || fltDeltaY != 0f)
			{
				// Set through its property descriptor, so the undo engine and the property grid hear of it.
				PointF pntLocation = objShape.Location;
				PropertyDescriptorUtility.SetPropertyValue(objShape, "Location", new PointF(pntLocation.X + fltDeltaX, pntLocation.Y + fltDeltaY));
			}
		}

		/// <summary>
		/// Gets a value indicating whether at least two movable shapes of one parent are selected.
		/// </summary>
		public bool CanAlign
		{
			get { return this.GetArrangeableShapesInternal().Count >= 2; }
		}

		/// <summary>
		/// Aligns the selected shapes to the side (or centre) of their common bounds.
		/// </summary>
		public void Align(EItemAlignment intAlignment)
		{
			List<IShape> objShapes = this.GetArrangeableShapesInternal();
			if (objShapes.Count < 2)
				return;

			RectangleF rcAll = objShapes.Select(GetArrangeBoundsInternal).Aggregate(RectangleF.Union);
			using (UITransaction objTransaction = UIManagerUtility.GetRequiredUIManager(m_objPageView).CreateTransaction("Align"))
			{
				foreach (IShape objShape in objShapes)
				{
					RectangleF rcShape = GetArrangeBoundsInternal(objShape);
					float fltDeltaX = 0f, fltDeltaY = 0f;

					EItemAlignment intHorizontal = intAlignment & EItemAlignment.CenterHorizontally;
					if (intHorizontal == EItemAlignment.Left)
						fltDeltaX = rcAll.Left - rcShape.Left;
					else if (intHorizontal == EItemAlignment.Right)
						fltDeltaX = rcAll.Right - rcShape.Right;
					else if (intHorizontal == EItemAlignment.CenterHorizontally)
						fltDeltaX = (rcAll.Left + rcAll.Width / 2f) - (rcShape.Left + rcShape.Width / 2f);

					EItemAlignment intVertical = intAlignment & EItemAlignment.CenterVertically;
					if (intVertical == EItemAlignment.Top)
						fltDeltaY = rcAll.Top - rcShape.Top;
					else if (intVertical == EItemAlignment.Bottom)
						fltDeltaY = rcAll.Bottom - rcShape.Bottom;
					else if (intVertical == EItemAlignment.CenterVertically)
						fltDeltaY = (rcAll.Top + rcAll.Height / 2f) - (rcShape.Top + rcShape.Height / 2f);

					MoveByInternal(objShape, fltDeltaX, fltDeltaY);
				}
				objTransaction.Commit();
			}
			this.ClearCachedDragHandlesBounds();
		}

		/// <summary>
		/// Gets a value indicating whether at least three movable shapes of one parent are selected.
		/// </summary>
		public bool CanDistribute
		{
			get { return this.GetArrangeableShapesInternal().Count >= 3; }
		}

		/// <summary>
		/// Spaces the selected shapes evenly between the first and the last along an axis: the
		/// gaps between neighbours become equal.
		/// </summary>
		public void Distribute(EShapeDistribute intDistribute)
		{
			List<IShape> objShapes = this.GetArrangeableShapesInternal();
			if (objShapes.Count < 3)
				return;

			bool bIsHorizontal = intDistribute == EShapeDistribute.Horizontally;
			List<IShape> objSorted = objShapes.OrderBy(objShape => bIsHorizontal ? GetArrangeBoundsInternal(objShape).Left : GetArrangeBoundsInternal(objShape).Top).ToList();
			RectangleF rcFirst = GetArrangeBoundsInternal(objSorted[0]);
			RectangleF rcLast = GetArrangeBoundsInternal(objSorted[objSorted.Count - 1]);
			float fltStart = bIsHorizontal ? rcFirst.Left : rcFirst.Top;
			float fltEnd = bIsHorizontal ? rcLast.Right : rcLast.Bottom;
			float fltTotal = objSorted.Sum(objShape => bIsHorizontal ? GetArrangeBoundsInternal(objShape).Width : GetArrangeBoundsInternal(objShape).Height);
			float fltGap = (fltEnd - fltStart - fltTotal) / (objSorted.Count - 1);

			using (UITransaction objTransaction = UIManagerUtility.GetRequiredUIManager(m_objPageView).CreateTransaction("Distribute"))
			{
				float fltPosition = fltStart;
				foreach (IShape objShape in objSorted)
				{
					RectangleF rcShape = GetArrangeBoundsInternal(objShape);
					if (bIsHorizontal)
					{
						MoveByInternal(objShape, fltPosition - rcShape.Left, 0f);
						fltPosition += rcShape.Width + fltGap;
					}
					else
					{
						MoveByInternal(objShape, 0f, fltPosition - rcShape.Top);
						fltPosition += rcShape.Height + fltGap;
					}
				}
				objTransaction.Commit();
			}
			this.ClearCachedDragHandlesBounds();
		}

		/// <summary>
		/// Gets a value indicating whether a shape with a parent is selected.
		/// </summary>
		public bool CanZOrder
		{
			get { return this.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.All).Any(objShape => objShape.Parent != null); }
		}

		/// <summary>
		/// Moves the selected shapes in the paint order of their parents, keeping their order
		/// among themselves.
		/// </summary>
		public void ZOrder(EArrangeZOrder intZOrder)
		{
			List<IShape> objShapes = this.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.All).Where(objShape => objShape.Parent != null).ToList();
			if (objShapes.Count == 0)
				return;

			// Moving up is done from the topmost shape down and moving down from the lowest up,
			// so the selected shapes keep their order among themselves.
			bool bIsUp = intZOrder == EArrangeZOrder.BringToFront || intZOrder == EArrangeZOrder.BringForward;
			objShapes = bIsUp ? objShapes.OrderByDescending(objShape => objShape.Index).ToList() : objShapes.OrderBy(objShape => objShape.Index).ToList();

			using (UITransaction objTransaction = UIManagerUtility.GetRequiredUIManager(m_objPageView).CreateTransaction("Order"))
			{
				int intPlaced = 0;
				foreach (IShape objShape in objShapes)
				{
					int intCount = objShape.Parent.Children.Count;
					int intIndex = objShape.Index;
					int intNewIndex;
					switch (intZOrder)
					{
						case EArrangeZOrder.BringToFront: intNewIndex = intCount - 1 - intPlaced; break;
						case EArrangeZOrder.SendToBack: intNewIndex = intPlaced; break;
						case EArrangeZOrder.BringForward: intNewIndex = Math.Min(intCount - 1 - intPlaced, intIndex + 1); break;
						default: intNewIndex = Math.Max(intPlaced, intIndex - 1); break;
					}
					if (intNewIndex != intIndex)
						using (UIObject.IChildCollectionView objView = objShape.Parent.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Move))
							objView.Move(intIndex, intNewIndex);
					intPlaced++;
				}
				objTransaction.Commit();
			}
		}
		#endregion

		#region Group
		/// <summary>
		/// Gets a value indicating whether at least intMinimum movable shapes of one parent are selected.
		/// </summary>
		public bool CanGroup(int intMinimum)
		{
			List<IShape> objShapes = this.GetArrangeableShapesInternal();
			return objShapes.Count >= Math.Max(1, intMinimum) && objShapes[0].Parent != null;
		}

		/// <summary>
		/// Puts the selected shapes into a new group of class TGroupShape, placed where they were,
		/// and selects the group.
		/// </summary>
		public TGroupShape Group<TGroupShape>(int intMinimum) where TGroupShape : GroupShape, new()
		{
			if (this.CanGroup(intMinimum) == false)
				return null;

			List<IShape> objShapes = this.GetArrangeableShapesInternal().OrderBy(objShape => objShape.Index).ToList();
			ICanvasElement objParent = objShapes[0].Parent;
			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(m_objPageView);
			RectangleF rcAll = objShapes.Select(GetArrangeBoundsInternal).Aggregate(RectangleF.Union);

			using (UITransaction objTransaction = objUIManager.CreateTransaction("Group"))
			{
				TGroupShape objGroup = new TGroupShape();
				objUIManager.InitializeObject(objGroup);
				objGroup.Bounds = rcAll;
				using (UIObject.IChildCollectionView objView = objParent.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Move))
					objView.Insert(objShapes[objShapes.Count - 1].Index + 1, objGroup);

				foreach (IShape objShape in objShapes)
				{
					new ShapeNewParentCommand(objUIManager, objShape, objGroup).Execute();
					MoveByInternal(objShape, -rcAll.X, -rcAll.Y);
				}

				this.Select(objUIManager, objGroup, false);
				objTransaction.Commit();
				return objGroup;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a group shape is selected.
		/// </summary>
		public bool CanUngroup
		{
			get { return this.GetSafeSelectedShapes<GroupShape>(EShapeSelectionMode.All).Any(objGroup => objGroup.Locked == false && objGroup.Parent != null); }
		}

		/// <summary>
		/// Moves the shapes of the selected groups to the groups' parents, where they were, and
		/// removes the groups; with bRecursive nested groups are dissolved too. The former members
		/// are selected.
		/// </summary>
		public void Ungroup(bool bRecursive)
		{
			List<GroupShape> objGroups = this.GetSafeSelectedShapes<GroupShape>(EShapeSelectionMode.All).Where(objGroup => objGroup.Locked == false && objGroup.Parent != null).ToList();
			if (objGroups.Count == 0)
				return;

			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(m_objPageView);
			List<IShape> objReleased = new List<IShape>();
			using (UITransaction objTransaction = objUIManager.CreateTransaction("Ungroup"))
			{
				Queue<GroupShape> objQueue = new Queue<GroupShape>(objGroups);
				while (objQueue.Count > 0)
				{
					GroupShape objGroup = objQueue.Dequeue();
					ICanvasElement objParent = objGroup.Parent;
					PointF pntOffset = objGroup.Location;
					int intIndex = objGroup.Index;

					foreach (IShape objShape in objGroup.Children.ToArray())
					{
						new ShapeNewParentCommand(objUIManager, objShape, objParent).Execute();
						using (UIObject.IChildCollectionView objView = objParent.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Move))
							objView.Move(objShape.Index, ++intIndex);
						MoveByInternal(objShape, pntOffset.X, pntOffset.Y);

						GroupShape objNested = objShape as GroupShape;
						if (bRecursive && objNested != null)
							objQueue.Enqueue(objNested);
						else
							objReleased.Add(objShape);
					}

					objReleased.Remove(objGroup);
					using (UIObject.IChildCollectionView objView = objParent.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Remove))
						objView.Remove(objGroup);
				}

				this.Select(objUIManager, objReleased, false);
				objTransaction.Commit();
			}
		}
		#endregion

		#region Delete
		/// <summary>
		/// Gets a value indicating whether a selected shape can be deleted.
		/// </summary>
		public bool CanDelete
		{
			get { return this.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.Delete).Any(); }
		}

		/// <summary>
		/// Gets a value indicating whether the selected shapes can be deleted with the options;
		/// a shape in use by another object is only deleted when the options allow it.
		/// </summary>
		public bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
		{
			List<IShape> objShapes = this.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.Delete).ToList();
			if (objShapes.Count == 0)
				return false;

			return (intOptions & ECanDeleteSpecialOptions.AllowInUse) == ECanDeleteSpecialOptions.AllowInUse ||
				objShapes.Any(objShape => objShape.IsInUseByAny) == false;
		}

		/// <summary>
		/// Deletes the selected shapes that are not locked, in one undoable transaction.
		/// </summary>
		public void Delete()
		{
			List<IShape> objShapes = this.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.Delete).ToList();
			if (objShapes.Count == 0)
				return;

			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(m_objPageView);
			using (UITransaction objTransaction = objUIManager.CreateTransaction("Delete"))
			{
				// The selection change is told once the shapes are gone, so that its listeners
				// count the page without them.
				m_objPageView.SuspendSelectedShapesChangedEvent();
				try
				{
					this.Select(objUIManager, this.Where(objShape => objShapes.Contains(objShape) == false).ToList(), false);
					foreach (IShape objShape in objShapes)
					{
						ICanvasElement objParent = objShape.Parent;
						if (objParent != null)
							using (UIObject.IChildCollectionView objView = objParent.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Remove))
								objView.Remove(objShape);
					}
				}
				finally
				{
					m_objPageView.ResumeSelectedShapesChangedEvent(true);
				}
				objTransaction.Commit();
			}
		}

		/// <summary>
		/// Gets a value indicating whether a selected shape is in use by another object.
		/// </summary>
		public bool IsInUse
		{
			get { return this.Any(objShape => objShape.IsInUseByAny); }
		}

		/// <summary>
		/// Gets the selected shapes that are in use by other objects.
		/// </summary>
		public IEnumerable<IUIObjectInUse> GetInUse()
		{
			return this.Where(objShape => objShape.IsInUseByAny).Cast<IUIObjectInUse>().ToArray();
		}
		#endregion

		#region Images
		public bool CanCorrectImage => ImageShapeUtility.CanCorrectImage(this);

		public void BeginImageCorrections() => ImageShapeUtility.BeginImageCorrections(m_objPageView, this);

		public bool CanResetImageCorrections => ImageShapeUtility.CanResetImageCorrections(this);

		public void ResetImageCorrections() => ImageShapeUtility.ResetImageCorrections(m_objPageView, this);

		public bool CanCropImage => ImageShapeUtility.CanCrop(this);

		public void BeginCropImage() => ImageShapeUtility.BeginCrop(m_objPageView, this);

		public bool CanResetCropImage => ImageShapeUtility.CanResetCrop(this);

		public void ResetCropImage() => ImageShapeUtility.ResetCrop(m_objPageView, this);

		public bool CanSetImageTransparentColor => ImageShapeUtility.CanSetTransparentColor(this);

		public bool CanResetImageSetTransparentColor => ImageShapeUtility.CanResetSetTransparentColor(this);

		public void ResetImageSetTransparentColor() => ImageShapeUtility.ResetSetTransparentColor(m_objPageView, this);
		#endregion

		#region Dispose
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing)
			{
				m_rcCachedDragHandlesBounds = null;
			}

			base.Dispose(bIsDisposing);

			if (bIsDisposing)
				m_objPageView = null;
		}
		#endregion
	}
}
