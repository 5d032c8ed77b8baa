using System;
using System.ComponentModel;
using Privivan.ComponentModel;
using Privivan.Diagram.Design;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Base class for shape in place editors.
	/// </summary>
	[UIObjectName(typeof(ShapeInPlaceEditor), "DisplayName", Default = true)]
	[UIObjectName(typeof(ShapeInPlaceEditor), "DisplayNamePlural", Plural = true)]
	public abstract class ShapeInPlaceEditor : UIFlattenObject
	{
		#region Fields

		private IInPlaceEditableShape m_objShape;
		private ShapePageView m_objPageView;

		#endregion

		#region Methods

		/// <summary>
		/// When implemented in a derived class, shows in place editor in specified <see cref="ShapePageView"/>.
		/// </summary>
		/// <param name="objPageView"><see cref="ShapePageView"/> where to show previous in place editor.</param>
		protected abstract void ShowCore(ShapePageView objPageView);

		/// <summary>
		/// When implemented in a derived class, determines whether specified <see cref="ShapePageView"/>
		/// contains previously shown in place editor.
		/// </summary>
		/// <param name="objPageView"><see cref="ShapePageView"/> where to check previous in place editor.</param>
		/// <returns>true if objPageView contains previous in place editor, otherwise false.</returns>
		protected abstract bool IsEditing(ShapePageView objPageView);

		/// <summary>
		/// When implemented in a derived class, closes previously shown in place editor in specified <see cref="ShapePageView"/>.
		/// </summary>
		/// <param name="objPageView"><see cref="ShapePageView"/> where to close previous in place editor.</param>
		/// <param name="bCommit">true if changes should be commited, otherwise false.</param>
		protected abstract void CloseCore(ShapePageView objPageView, bool bCommit);

		#endregion

		#region Construction

		/// <summary>
		/// Inititalizes a new instance of the <see cref="ShapeInPlaceEditor"/> class.
		/// </summary>
		/// <param name="objShape"><see cref="IInPlaceEditableShape"/> object that will show in place editor.</param>
		/// <exception cref="ArgumentNullException"><c>objShape</c> is null.</exception>
		protected ShapeInPlaceEditor(IInPlaceEditableShape objShape)
		{
			m_objShape = objShape;
			UISiteManagerUtility.InitializeObject(UIManagerUtility.GetRequiredUIManager(objShape), this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets target <see cref="IInPlaceEditableShape"/> object.
		/// </summary>
		[Browsable(false)]
		protected IInPlaceEditableShape Shape
		{
			get { return m_objShape; }
		}

		/// <summary>
		/// Gets <see cref="ShapePageView"/> object that contains this instance.
		/// </summary>
		[Browsable(false)]
		protected ShapePageView PageView
		{
			get { return m_objPageView; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows in place editor in specified <see cref="ShapePageView"/>.
		/// </summary>
		/// <param name="objPageView">Target <see cref="ShapePageView"/>.</param>
		/// <exception cref="ArgumentNullException"><c>objPageView</c> is null.</exception>
		public virtual void Show(ShapePageView objPageView)
		{
			// Closing first means an editor that is already open, in this or another view, is
			// committed and torn down before the new view is stored, so one instance never edits
			// two views at once.
			Close(true);
			m_objPageView = objPageView;

			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(objPageView);
			ShapePage objPage = objPageView.Page;
			ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;
			// Everything below runs in one transaction, so a single undo reverts the whole start
			// of editing, including the shape and page edit flags and the selection.
			using (UITransaction objUITransaction = objUIManager.CreateTransaction("Begin Crop"))
			{
				using (UIUndoControlSuspendLayout.Begin(objUIManager, objCanvasControl))
				using (UIUndoPropertyGridSuspendValueUpdate.Begin(objUIManager, objCanvasControl))
				using (UIUndoPropertyGridSelectedObjects.Begin(objPageView, objCanvasControl))
				{
					// The selection and path finding are wrapped so that selection changes made by
					// ShowCore are recorded for undo and routing is not recalculated while
					// temporary shapes are added.
					using (UIUndoSelectedShapes.Begin(objUIManager, objPageView))
					using (PathFinder.Suspend(objUITransaction, objPage))
					{
						// The shape is flagged before the page view, and Close clears them in
						// reverse order, so each undo step restores the state the other step
						// expects.
						new ObjectChangedCommand<IInPlaceEditableShape>(objUIManager, m_objShape,
							delegate(IInPlaceEditableShape objShape) { objShape.BeginInPlaceEdit(this); },
							objShape => objShape.EndInPlaceEdit(this),
							"Begin Edit Shape").Execute();

						new ObjectChangedCommand<ShapePageView>(objUIManager, objPageView,
							delegate(ShapePageView objPageView2) { objPageView2.BeginInPlaceEditInternal(this); },
							objPageView2 => objPageView2.EndInPlaceEditInternal(this),
							"Begin Edit Page").Execute();

						ShowCore(objPageView);
					}

					// The property grid shows this editor rather than the selected shapes, so crop
					// properties are edited through GetTargetObjects of the derived editor.
					if (objPageView.TryGetService(out IUIPropertyGridService objPropertyGridService))
					{
						objPropertyGridService.SelectedObject = this;
					}
				}

				// Selection add and remove is suspended only after ShowCore has selected the crop
				// shapes, so the user cannot add or remove selected shapes while the editor is
				// open. Close resumes it first.
				new ObjectChangedCommand<ShapePageView>(objUIManager, objPageView,
					objPageView2 => objPageView2.SelectedShapes.SuspendAddRemove(),
					objPageView2 => objPageView2.SelectedShapes.ResumeAddRemove(),
					"Suspend SelectedShapes AddRemove").Execute();

				// Commit transaction.
				objUITransaction.Commit();
			}
		}

		/// <summary>
		/// Closes current in place editor.
		/// </summary>
		/// <param name="bCommit">true if changes should be commited, otherwise false.</param>
		public void Close(bool bCommit)
		{
			ShapePageView objPageView = m_objPageView;
			// Close does nothing when the editor was never shown or its layer was already removed,
			// so it can be called repeatedly and from Show without a check.
			if (objPageView != null && IsEditing(objPageView))
			{
				ShapePage objPage = objPageView.Page;
				UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(objPageView);
				ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;
				using (UITransaction objUITransaction = objUIManager.CreateTransaction("End Crop"))
				{
					// Add and remove must be resumed before CloseCore and the reselect below, or
					// selecting the target shape would be blocked.
					new ObjectChangedCommand<ShapePageView>(objUIManager, objPageView,
						objPageView2 => objPageView2.SelectedShapes.ResumeAddRemove(),
						objPageView2 => objPageView2.SelectedShapes.SuspendAddRemove(),
						"Resume SelectedShapes AddRemove").Execute();

					using (UIUndoControlSuspendLayout.Begin(objUIManager, objCanvasControl))
					using (UIUndoPropertyGridSuspendValueUpdate.Begin(objUIManager, objCanvasControl))
					using (UIUndoPropertyGridSelectedObjects.Begin(objPageView, objCanvasControl))
					using (UIUndoSelectedShapes.Begin(objUIManager, objPageView))
					using (PathFinder.Suspend(objUITransaction, objPage))
					{
						CloseCore(objPageView, bCommit);

						// The undo label repeats the one used in Show, but this command ends page
						// editing, and its undo restarts it.
						new ObjectChangedCommand<ShapePageView>(objUIManager, objPageView,
							objPageView2 => objPageView2.EndInPlaceEditInternal(this),
							objPageView2 => objPageView2.BeginInPlaceEditInternal(this),
							"Begin Edit Page").Execute();

						new ObjectChangedCommand<IInPlaceEditableShape>(objUIManager, m_objShape,
							objShape => objShape.EndInPlaceEdit(this),
							objShape => objShape.BeginInPlaceEdit(this),
							"End Edit").Execute();

						// Select target shape.
						objPageView.SelectedShapes.Select(objUIManager, m_objShape, false);
					}

					// When bCommit is false the crop shapes are discarded without writing back,
					// but the close itself is still one undoable step.
					objUITransaction.Commit();
				}
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Releases the resources used by this instance.
		/// </summary>
		/// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// Protect from being called multiple times.
			if (IsDisposed == false)
			{
				// References are only dropped here and never disposed, because the shape and page
				// view belong to the page, not to the editor.
				if (bIsDisposing)
				{
					m_objShape = null;
					m_objPageView = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
