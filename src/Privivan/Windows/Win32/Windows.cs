namespace Privivan.Windows.Win32
{
	/// <summary>
	/// Window messages of the Windows controls, as their headers declare them.
	/// </summary>
	public static class Windows
	{
		/// <summary>WM_USER, the first message number a window class may define.</summary>
		public const int WM_USER = 0x0400;

		/// <summary>EM_FORMATRANGE: formats (wParam nonzero: and renders) a range of a rich edit control for a device.</summary>
		public const int EM_FORMATRANGE = WM_USER + 57;
	}
}
