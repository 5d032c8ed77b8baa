using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The load context of an <see cref="AsyncLoadManager"/>: the version the manager had when the
	/// load started.
	/// </summary>
	public class AsyncLoadContext : IAsyncLoadContext
	{
		private readonly AsyncLoadManager m_objManager;
		private readonly int m_intVersion;

		public AsyncLoadContext(AsyncLoadManager objManager, int intVersion)
		{
			m_objManager = objManager;
			m_intVersion = intVersion;
		}

		/// <summary>
		/// Valid while the manager is alive and still on the version this context was created with.
		/// </summary>
		public bool IsValidVersion
		{
			get { return m_objManager.IsDisposed == false && m_objManager.Version == m_intVersion; }
		}

		/// <summary>
		/// Whether loaded data may still be bound to the control: it exists and is neither disposing
		/// nor disposed.
		/// </summary>
		public static bool IsValidControl(Control objControl)
		{
			return objControl != null && objControl.IsDisposed == false && objControl.Disposing == false;
		}
	}
}
