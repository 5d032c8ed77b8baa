namespace Privivan.Diagram.Shapes
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Privivan.Collections;

	using Privivan.Ui;

	/// <summary>
	/// Indicates undo block for retreiving a suspended state of ShapePageView.SelectedShapes method.
	/// EN: Indicates undo block for retreiving a suspended state of ShapePageView.SelectedShapes method.
	/// </summary>
	public sealed class UIUndoSelectedShapes : ObjectUndoBlockBase<ShapePageView>
	{
		private const string DefaultDescription = "Selection changed";

		private IShape[] m_arrSelectedShapes;

		/// <summary>
		/// Captures the selection at Begin, so undoing the block can restore what was selected
		/// before.
		/// </summary>
		private UIUndoSelectedShapes(IServiceProvider objServiceProvider, ShapePageView objPageView, string strDescription)
			: base(objServiceProvider, objPageView, strDescription)
		{
			// The elements need to be copied as this collection will be cleared while adding new elements.
			m_arrSelectedShapes = objPageView.SelectedShapes.ToArray();
		}

		private UIUndoSelectedShapes(IServiceProvider objServiceProvider, ShapePageView objPageView, string strDescription, IList<IShape> objOldSelectedShapes)
			: base(objServiceProvider, objPageView, strDescription)
		{
			// Lets a caller supply the selection to record instead of reading the current one, for
			// example when the view has already changed it.
			m_arrSelectedShapes = CollectionUtility.ToArray<IShape>(objOldSelectedShapes);
		}

		/// <summary>
		/// Indicates the page view for which the selected shapes are saved.
		/// EN: Indicates the page view for which the selected shapes are saved.
		/// </summary>
		public ShapePageView PageView
		{
			get
			{
				return base.Component;
			}
		}

		public override ObjectChangedCommand<ShapePageView>.ObjectChangedCallback BeforeCallback
		{
			get
			{
				// Holds back selection-changed notifications while the block is open;
				// AfterCallback resumes them.
				return ((objPageView) => objPageView.SuspendSelectedShapesChangedEvent());
			}
		}

		public override ObjectChangedCommand<ShapePageView>.ObjectChangedCallback AfterCallback
		{
			get
			{
				// Captured now because Dispose nulls the field right after ExecuteEnd; on undo or
				// redo the lambda still holds this array.
				IShape[] arrNewSelectedShapes = m_arrSelectedShapes;

				return (
					(objPageView) =>
					{
						// The selection is replaced only when it differs, so an unchanged
						// selection is not cleared and refilled.
						if (
							(ListUtility.EqualItems<IShape>(objPageView.SelectedShapes, arrNewSelectedShapes) == false)
							)
						{
							// Suspended a second time because the matching resume in the finally
							// block releases one level; the outer resume below releases the level
							// taken in BeforeCallback.
							objPageView.SuspendSelectedShapesChangedEvent();

							try
							{
								objPageView.SelectedShapes.Clear();
								objPageView.SelectedShapes.AddRange(arrNewSelectedShapes);
							}
							finally
							{
								// The finally block keeps the suspend count balanced even if Clear
								// or AddRange throws.
								objPageView.ResumeSelectedShapesChangedEvent(true);
							}
						}

						objPageView.ResumeSelectedShapesChangedEvent(true);
					}
					);
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="UIUndoSelectedShapes"/>.
		/// EN: Releases all resources used by this <see cref="UIUndoSelectedShapes"/>.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object is being disposed or not.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Records the selection as it is when the block ends, so AfterCallback
					// reapplies this final selection on redo.
					m_arrSelectedShapes = this.PageView.SelectedShapes.ToArray();

					base.ExecuteEnd();

					m_arrSelectedShapes = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Begins a block of code that can be used for getting the old values of ShapePageView.SelectedShapes method.
		/// EN: Begins a block of code that can be used for getting the old values of ShapePageView.SelectedShapes method.
		/// </summary>
		/// <param name="objServiceProvider">Indicates the object that implements the service provider.</param>
		/// <param name="objPageView">Indicates the ShapePageView object.</param>
		/// <returns>An object that serves as an undo block for specified object. Disposing the object will end the undo block.</returns>
		public static IDisposable Begin(IServiceProvider objServiceProvider, ShapePageView objPageView)
		{
			return ObjectUndoBlockBase<ShapePageView>.BeginCore(new UIUndoSelectedShapes(objServiceProvider, objPageView, DefaultDescription));
		}

		/// <summary>
		/// Begins a block of code that can be used for getting the old values of ShapePageView.SelectedShapes method.
		/// EN: Begins a block of code that can be used for getting the old values of ShapePageView.SelectedShapes method.
		/// </summary>
		/// <param name="objServiceProvider">Indicates the object that implements the service provider.</param>
		/// <param name="objPageView">Indicates the ShapePageView object.</param>
		/// <returns>An object that serves as an undo block for specified object. Disposing the object will end the undo block.</returns>
		public static IDisposable Begin(IServiceProvider objServiceProvider, ShapePageView objPageView, IList<IShape> objSelectedShapes)
		{
			return ObjectUndoBlockBase<ShapePageView>.BeginCore(new UIUndoSelectedShapes(objServiceProvider, objPageView, DefaultDescription, objSelectedShapes));
		}
	}
}
