namespace Privivan.Diagram.Shapes
{
	using System;

	using Privivan.Ui;

	/// <summary>
	/// Indicates undo block for retreiving a suspended state of IConnectorShape.SuspendUpdateLocation method.
	/// EN: Indicates undo block for retreiving a suspended state of IConnectorShape.SuspendUpdateLocation method.
	/// </summary>
	public sealed class UIUndoConnectorShapeSuspendUpdateLocation : ObjectUndoBlockBase<IConnectorShape>
	{
		private const string DefaultDescription = "Update Location Suspended";

		/// <summary>
		/// The only constructor is private; instances are created only through Begin, which starts
		/// the block at once.
		/// </summary>
		private UIUndoConnectorShapeSuspendUpdateLocation(IServiceProvider objServiceProvider, IConnectorShape objConnectorShape)
			: base(objServiceProvider, objConnectorShape, DefaultDescription)
		{
		}

		/// <summary>
		/// SuspendUpdateLocation and ResumeUpdateLocation must stay paired; AfterCallback resumes
		/// what this suspends.
		/// </summary>
		public override ObjectChangedCommand<IConnectorShape>.ObjectChangedCallback BeforeCallback
		{
			get
			{
				return ((objConnectorShape) => objConnectorShape.SuspendUpdateLocation());
			}
		}

		public override ObjectChangedCommand<IConnectorShape>.ObjectChangedCallback AfterCallback
		{
			get
			{
				return ((objConnectorShape) => objConnectorShape.ResumeUpdateLocation());
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="UIUndoConnectorShapeSuspendUpdateLocation"/>.
		/// EN: Releases all resources used by this <see cref="UIUndoConnectorShapeSuspendUpdateLocation"/>.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object is being disposed or not.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// ExecuteEnd runs only on the first explicit Dispose, so the connector is resumed
			// exactly once per Begin.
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
		/// Begins a block of code that can be used for getting the old values of IConnectorShape.SuspendUpdateLocation method.
		/// EN: Begins a block of code that can be used for getting the old values of IConnectorShape.SuspendUpdateLocation method.
		/// </summary>
		/// <param name="objServiceProvider">Indicates the object that implements the service provider.</param>
		/// <param name="objConnectorShape">Indicates the IConnectorShape object.</param>
		/// <returns>An object that serves as an undo block for specified object. Disposing the object will end the undo block.</returns>
		public static IDisposable Begin(IServiceProvider objServiceProvider, IConnectorShape objConnectorShape)
		{
			// Wrap the returned object in a using statement; if it is never disposed, location
			// updates stay suspended.
			return ObjectUndoBlockBase<IConnectorShape>.BeginCore(new UIUndoConnectorShapeSuspendUpdateLocation(objServiceProvider, objConnectorShape));
		}
	}
}
