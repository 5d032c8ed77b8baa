using System;
using System.Windows.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// While a scope is open, Windows Forms does not check for calls to a control from a thread
	/// other than the one that created it (<see cref="Control.CheckForIllegalCrossThreadCalls"/>):
	/// a calculation on a worker thread may read the state of the canvas. Scopes may be nested and
	/// may overlap on several threads; the check comes back, as it was before the first scope,
	/// when the last one is disposed. A scope made with bAllow false changes nothing.
	/// </summary>
	public sealed class AllowCrossThreadCallScope : IDisposable
	{
		#region Fields

		private static readonly object s_objLock = new object();
		private static int s_intOpenScopes;
		private static bool s_bPreviousCheck;

		private bool m_bIsOpen;

		#endregion Fields
		#region Constructor

		public AllowCrossThreadCallScope(bool bAllow = true)
		{
			if (bAllow)
			{
				lock (s_objLock)
				{
					if (s_intOpenScopes == 0)
					{
						s_bPreviousCheck = Control.CheckForIllegalCrossThreadCalls;
						Control.CheckForIllegalCrossThreadCalls = false;
					}
					s_intOpenScopes++;
				}
				m_bIsOpen = true;
			}
		}

		#endregion Constructor
		#region IDisposable

		public void Dispose()
		{
			if (m_bIsOpen)
			{
				m_bIsOpen = false;

				lock (s_objLock)
				{
					s_intOpenScopes--;
					if (s_intOpenScopes == 0)
					{
						Control.CheckForIllegalCrossThreadCalls = s_bPreviousCheck;
					}
				}
			}
		}

		#endregion IDisposable
	}
}
