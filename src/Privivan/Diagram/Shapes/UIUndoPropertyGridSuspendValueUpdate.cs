namespace Privivan.Diagram.Shapes
{
	using System;

	using Privivan.Ui;

	/// <summary>
	/// Undo block that holds back the selected shapes changed notice of a canvas's selected page
	/// (which the property grid follows) while shapes are added or changed in bulk; at the end the
	/// notice goes out once. Undo and redo replay the same pairing.
	/// </summary>
	public sealed class UIUndoPropertyGridSuspendValueUpdate : ObjectUndoBlockBase<ShapeCanvasControl>
	{
		private const string DefaultDescription = "Suspend Property Grid Value Update";

		private UIUndoPropertyGridSuspendValueUpdate(IServiceProvider objServiceProvider, ShapeCanvasControl objControl, string strDescription)
			: base(objServiceProvider, objControl, strDescription)
		{
		}

		public override ObjectChangedCommand<ShapeCanvasControl>.ObjectChangedCallback BeforeCallback
		{
			get
			{
				return (objControl) =>
				{
					ShapePageView objPageView = objControl.SelectedPageView;
					if (objPageView != null)
						objPageView.SuspendSelectedShapesChangedEvent();
				};
			}
		}

		public override ObjectChangedCommand<ShapeCanvasControl>.ObjectChangedCallback AfterCallback
		{
			get
			{
				return (objControl) =>
				{
					ShapePageView objPageView = objControl.SelectedPageView;
					if (objPageView != null)
						objPageView.ResumeSelectedShapesChangedEvent(true);
				};
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Ending the block resumes the notice.
					base.ExecuteEnd();
				}
			}

			base.Dispose(bIsDisposing);
		}

		public static IDisposable Begin(IServiceProvider objServiceProvider, ShapeCanvasControl objControl)
		{
			return ObjectUndoBlockBase<ShapeCanvasControl>.BeginCore(new UIUndoPropertyGridSuspendValueUpdate(objServiceProvider, objControl, DefaultDescription));
		}
	}
}
