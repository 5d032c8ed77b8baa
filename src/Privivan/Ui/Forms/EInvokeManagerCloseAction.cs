namespace Privivan.Ui.Forms
{
	/// <summary>
	/// What closed an invoke manager; passed to <see cref="InvokeManager"/>'s OnClose.
	/// </summary>
	public enum EInvokeManagerCloseAction
	{
		/// <summary>The parent control's window was destroyed (not for a handle recreation).</summary>
		HandleDestroyed,
		/// <summary>The parent control was disposed.</summary>
		ParentDisposed,
		/// <summary>The invoke manager itself was disposed.</summary>
		Disposed,
		/// <summary>The invoke manager was cancelled by its owner.</summary>
		Cancelled
	}
}
