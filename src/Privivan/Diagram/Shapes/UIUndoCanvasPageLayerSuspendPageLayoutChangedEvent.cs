namespace Privivan.Diagram.Shapes
{
	using System;

	using Privivan.Ui;

	/// <summary>
	/// Indicates undo block for retreiving a suspended state of IShapePageLayout.SuspendPageLayoutChangedEvent method.
	/// EN: Indicates undo block for retreiving a suspended state of IShapePageLayout.SuspendPageLayoutChangedEvent method.
	/// </summary>
	public sealed class UIUndoCanvasPageLayerSuspendPageLayoutChangedEvent : ObjectUndoBlockBase<CanvasPageLayer>
	{
		/// <summary>
		/// Indicates the default value for IShapePageLayout.SuspendPageLayoutChangedEvent method.
		/// EN: Indicates the default value for IShapePageLayout.SuspendPageLayoutChangedEvent method.
		/// </summary>
		public const bool DefaultRaisePageLayoutChanged = false;

		private const string DefaultDescription = "Page Layout Changed Event Suspended";

		private bool m_bRaisePageLayoutChanged;

		/// <summary>
		/// The resume flag is stored here so AfterCallback can pass it on; Begin always uses the
		/// default, so the resume does not raise the event.
		/// </summary>
		private UIUndoCanvasPageLayerSuspendPageLayoutChangedEvent(IServiceProvider objServiceProvider, CanvasPageLayer objPageLayer, bool bRaisePageLayoutChanged = UIUndoCanvasPageLayerSuspendPageLayoutChangedEvent.DefaultRaisePageLayoutChanged)
			: base(objServiceProvider, objPageLayer, DefaultDescription)
		{
			m_bRaisePageLayoutChanged = bRaisePageLayoutChanged;
		}

		/// <summary>
		/// Runs when the block begins, suspending page-layout-changed notifications until
		/// AfterCallback resumes them.
		/// </summary>
		public override ObjectChangedCommand<CanvasPageLayer>.ObjectChangedCallback BeforeCallback
		{
			get
			{
				return ((objPageLayer) => objPageLayer.SuspendPageLayoutChangedEvent());
			}
		}

		public override ObjectChangedCommand<CanvasPageLayer>.ObjectChangedCallback AfterCallback
		{
			get
			{
				// Copied into a local so the lambda captures this value rather than the instance.
				bool bRaisePageLayoutChanged = m_bRaisePageLayoutChanged;

				return ((objPageLayer) => objPageLayer.ResumePageLayoutChangedEvent(bRaisePageLayoutChanged));
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="UIUndoCanvasPageLayerSuspendPageLayoutChangedEvent"/>.
		/// EN: Releases all resources used by this <see cref="UIUndoCanvasPageLayerSuspendPageLayoutChangedEvent"/>.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object is being disposed or not.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// The IsDisposed check keeps a second Dispose from running ExecuteEnd again, which
			// would resume the layer twice.
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Ending the block runs AfterCallback, so disposing the object returned by
					// Begin is what resumes the events.
					base.ExecuteEnd();
				}
			}

			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Begins a block of code that can be used for getting the old values of IShapePageLayout.SuspendPageLayoutChangedEvent method.
		/// EN: Begins a block of code that can be used for getting the old values of IShapePageLayout.SuspendPageLayoutChangedEvent method.
		/// </summary>
		/// <param name="objServiceProvider">Indicates the object that implements the service provider.</param>
		/// <param name="objPageLayer">Indicates the CanvasPageLayer object.</param>
		/// <returns>An object that serves as an undo block for specified object. Disposing the object will end the undo block.</returns>
		public static IDisposable Begin(IServiceProvider objServiceProvider, CanvasPageLayer objPageLayer)
		{
			return ObjectUndoBlockBase<CanvasPageLayer>.BeginCore(new UIUndoCanvasPageLayerSuspendPageLayoutChangedEvent(objServiceProvider, objPageLayer));
		}
	}
}
