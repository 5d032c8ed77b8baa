using System;
using System.Drawing;

namespace Privivan.Windows.Win32
{
	/// <summary>
	/// Holds the device context of a Graphics (Graphics.GetHdc) for the time of a using block and
	/// gives it back (Graphics.ReleaseHdc) when disposed. While the context is held the Graphics
	/// itself must not be drawn on.
	/// </summary>
	public sealed class GraphicsHdc : IDisposable
	{
		private Graphics m_objGraphics;
		private IntPtr m_hDC;

		public GraphicsHdc(Graphics objGraphics)
		{
			m_objGraphics = objGraphics ?? throw new ArgumentNullException(nameof(objGraphics));
			m_hDC = objGraphics.GetHdc();
		}

		/// <summary>The device context; IntPtr.Zero once disposed.</summary>
		public IntPtr Value => m_hDC;

		public void Dispose()
		{
			if (m_hDC != IntPtr.Zero)
			{
				m_objGraphics.ReleaseHdc(m_hDC);
				m_hDC = IntPtr.Zero;
				m_objGraphics = null;
			}
		}
	}
}
