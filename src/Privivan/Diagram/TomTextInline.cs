/*
 * Inline that carries a plain text string and releases it on disposal.
 */
using Privivan.Ui;

namespace Privivan.Diagram
{
	public class TomTextInline : TomInline
	{
		private string m_strText = null;

		public TomTextInline()
		{
		}

		public string Text
		{
			get { return m_strText; }
			set
			{
				if (m_strText != value)
				{
					m_strText = value;
				}
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			// The text is cleared only on an explicit dispose of an object not yet disposed; the
			// base disposal always runs.
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_strText = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
