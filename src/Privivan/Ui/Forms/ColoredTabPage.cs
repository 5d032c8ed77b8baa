/*
 * ColoredTabPage is a tab page holding the header background and text colors that
 * ColoredTabControl reads when it paints. Each color setter calls InvalidateTabControl so the
 * owning control can repaint.
 */
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public class ColoredTabPage : TabPageBase
	{
		private System.Drawing.Color m_intTabBackColor = System.Drawing.Color.Green;
		private System.Drawing.Color m_intTabForeColor = System.Drawing.Color.White;

		public ColoredTabPage ()
		{
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// A transparent BackColor gets a white wash at alpha 100 out of 255, the same tone the
			// control uses for inactive headers.
			if ( ColorUtility.IsTransparent(this.BackColor) )
			{
				System.Drawing.Brush objBackgroundBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, System.Drawing.Color.White));
				e.Graphics.FillRectangle(objBackgroundBrush, this.ClientRectangle);
				objBackgroundBrush.Dispose();
			}
		}

		public System.Drawing.Color TabBackColor
		{
			get
			{
				return m_intTabBackColor;
			}
			set
			{
				m_intTabBackColor = value;
				InvalidateTabControl();
			}
		}

		public System.Drawing.Color TabForeColor
		{
			get
			{
				return m_intTabForeColor;
			}
			set
			{
				m_intTabForeColor = value;
				InvalidateTabControl();
			}
		}
	}

}
