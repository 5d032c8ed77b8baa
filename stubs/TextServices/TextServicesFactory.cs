// Stand-in for the Windows text services (the windowless rich edit engine of msftedit.dll, its
// CreateTextServices and ShutdownTextServices), a host that cannot be had here. It creates no
// engine: asking for text services fails with PlatformNotSupportedException, so no TextServices,
// and no engine pointer to shut down, ever exists.
using System;

namespace Privivan.Drawing.RichText
{
	/// <summary>
	/// Creates the text services of a host and shuts them down.
	/// </summary>
	public static class TextServicesFactory
	{
		private const string NotAvailableMessage = "The Windows text services (msftedit.dll) are not available.";

		public static TextServices CreateTextServices(ITextHost objTextHost)
		{
			throw new PlatformNotSupportedException(NotAvailableMessage);
		}

		public static void ShutdownTextServices(IntPtr pTextServices)
		{
			throw new PlatformNotSupportedException(NotAvailableMessage);
		}
	}
}
