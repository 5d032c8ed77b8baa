namespace Privivan.Ui.Forms
{
	/// <summary>Defines the working state of the <see cref="WebCamera"/>.</summary>
	public enum EWebCameraState : byte
	{
		/// <summary>The <see cref="WebCamera"/> is stopped.</summary>
		Stopped,

		/// <summary>The <see cref="WebCamera"/> is stopping.</summary>
		Stopping,

		/// <summary>The web camera is starting.</summary>
		Starting,

		/// <summary>The <see cref="WebCamera"/> is started.</summary>
		Started,

		/// <summary>The webc amera is pausing.</summary>
		Pausing,

		/// <summary>The <see cref="WebCamera"/> is paused.</summary>
		Paused,
	}
}
