/*
 * Holds the label text of one TogglePanel row. The Text setter goes through the virtual SetText,
 * which a subclass can override to react to text changes.
 */
using System.ComponentModel;
using System;


namespace Privivan.Ui.Forms
{
	public class TogglePanelItem
	{
		private String m_strText;
		
		public TogglePanelItem()
		{
		}
		
		public TogglePanelItem(String strText)
		{
			m_strText = strText;
		}

		[Localizable(true)]
		public String Text
		{
			get
			{
				return m_strText;
			}
			set
			{
				SetText(value);
			}
		}
		
		protected virtual void SetText(String value)
		{
			m_strText = value;
		}
	}
}
