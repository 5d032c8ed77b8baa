using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Data of the <see cref="TabControlBase"/> events raised before a page is selected or
	/// deselected; setting Cancel keeps the current selection.
	/// </summary>
	public class TabControlBaseCancelEventArgs : CancelEventArgs
	{
		private TabPageBase m_objTabPage;
		private int m_intTabPageIndex;
		private TabControlAction m_intAction;

		public TabControlBaseCancelEventArgs(TabPageBase objTabPage, int intTabPageIndex, bool bCancel, TabControlAction intAction)
			: base(bCancel)
		{
			m_objTabPage = objTabPage;
			m_intTabPageIndex = intTabPageIndex;
			m_intAction = intAction;
		}

		/// <summary>Gets the page the event is about; null when no page is concerned.</summary>
		public TabPageBase TabPage
		{
			get
			{
				return m_objTabPage;
			}
		}

		/// <summary>Gets the index of the page, -1 when no page is concerned.</summary>
		public int TabPageIndex
		{
			get
			{
				return m_intTabPageIndex;
			}
		}

		/// <summary>Gets whether the page is being selected or deselected.</summary>
		public TabControlAction Action
		{
			get
			{
				return m_intAction;
			}
		}
	}
}
