namespace Privivan.Diagram.Shapes
{
	using System;

	using Privivan.Ui;

	/// <summary>
	/// Indicates undo block for retreiving a suspended state of ICanvasElement.SuspendLayout method.
	/// EN: Indicates undo block for retreiving a suspended state of ICanvasElement.SuspendLayout method.
	/// </summary>
	public sealed class UIUndoCanvasElementSuspendLayout : ObjectUndoBlockBase<ICanvasElement>
	{
		private const string DefaultDescription = "Layout Suspended";

		private UIUndoCanvasElementSuspendLayout(IServiceProvider objServiceProvider, ICanvasElement objElement)
			: base(objServiceProvider, objElement, DefaultDescription)
		{
		}

		/// <summary>
		/// Suspends layout of the element while the block is open so several changes produce one
		/// layout pass.
		/// </summary>
		public override ObjectChangedCommand<ICanvasElement>.ObjectChangedCallback BeforeCallback
		{
			get
			{
				return ((objElement) => objElement.SuspendLayout());
			}
		}

		public override ObjectChangedCommand<ICanvasElement>.ObjectChangedCallback AfterCallback
		{
			get
			{
				// Passing true performs the pending layout at once when the block ends.
				return ((objElement) => objElement.ResumeLayout(true));
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="UIUndoCanvasElementSuspendLayout"/>.
		/// EN: Releases all resources used by this <see cref="UIUndoCanvasElementSuspendLayout"/>.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object is being disposed or not.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// The guard makes repeated Dispose calls harmless; only the first one ends the block
			// and resumes layout.
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					base.ExecuteEnd();
				}
			}

			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Begins a block of code that can be used for getting the old values of ICanvasElement.SuspendLayout method.
		/// EN: Begins a block of code that can be used for getting the old values of ICanvasElement.SuspendLayout method.
		/// </summary>
		/// <param name="objServiceProvider">Indicates the object that implements the service provider.</param>
		/// <param name="objElement">Indicates the ICanvasElement object.</param>
		/// <returns>An object that serves as an undo block for specified object. Disposing the object will end the undo block.</returns>
		public static IDisposable Begin(IServiceProvider objServiceProvider, ICanvasElement objElement)
		{
			return ObjectUndoBlockBase<ICanvasElement>.BeginCore(new UIUndoCanvasElementSuspendLayout(objServiceProvider, objElement));
		}
	}
}
