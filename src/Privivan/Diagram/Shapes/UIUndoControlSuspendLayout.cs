namespace Privivan.Diagram.Shapes
{
	using System;
	using System.Windows.Forms;

	using Privivan.Ui;
	using Privivan.Ui.Forms;

	/// <summary>
	/// Indicates undo block for retreiving a suspended state of Control.SuspendLayout method.
	/// EN: Indicates undo block for retreiving a suspended state of Control.SuspendLayout method.
	/// </summary>
	public sealed class UIUndoControlSuspendLayout : ObjectUndoBlockBase<DisposableUserControl>
	{
		private const string DefaultDescription = "Suspend Layout";

		private UIUndoControlSuspendLayout(IServiceProvider objServiceProvider, DisposableUserControl objControl, string strDescription)
			: base(objServiceProvider, objControl, strDescription)
		{
		}

		public override ObjectChangedCommand<DisposableUserControl>.ObjectChangedCallback BeforeCallback
		{
			get
			{
				// Layout is suspended before the update begins, and AfterCallback unwinds them in
				// reverse order (EndUpdate, then ResumeLayout) so the pairs nest.
				return (objControl) => { objControl.SuspendLayout(); objControl.BeginUpdate(); };
			}
		}

		public override ObjectChangedCommand<DisposableUserControl>.ObjectChangedCallback AfterCallback
		{
			get
			{
				// ResumeLayout(true) comes last so the layout pass sees the control after its
				// update has ended.
				return (objControl) => { objControl.EndUpdate(); objControl.ResumeLayout(true); };
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="UIUndoControlSuspendLayout"/>.
		/// EN: Releases all resources used by this <see cref="UIUndoControlSuspendLayout"/>.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object is being disposed or not.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Ending the block here is what runs EndUpdate and ResumeLayout; without
					// Dispose the control stays frozen.
					base.ExecuteEnd();
				}
			}

			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Begins a block of code that can be used for getting the old values of Control.SuspendLayout method.
		/// EN: Begins a block of code that can be used for getting the old values of Control.SuspendLayout method.
		/// </summary>
		/// <param name="objServiceProvider">Indicates the object that implements the service provider.</param>
		/// <param name="objControl">Indicates the Control object.</param>
		/// <returns>An object that serves as an undo block for specified object. Disposing the object will end the undo block.</returns>
		public static IDisposable Begin(IServiceProvider objServiceProvider, DisposableUserControl objControl)
		{
			return ObjectUndoBlockBase<DisposableUserControl>.BeginCore(new UIUndoControlSuspendLayout(objServiceProvider, objControl, DefaultDescription));
		}
	}
}
