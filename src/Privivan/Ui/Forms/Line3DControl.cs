/*
 * Draws an etched horizontal separator: a dark line on the top row and a light line directly below
 * it. The height is forced back to two pixels after every resize, and nothing is drawn when the
 * client area is empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public class Line3DControl : DisposableUserControl
	{
		private const int CONTROL_HEIGHT = 2;

		public Line3DControl()
			: base()
		{
		}

        protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			Rectangle rc = this.ClientRectangle;

			if (rc.Width > 0 && rc.Height > 0)
			{
				g.DrawLine(SystemPens.ControlDark, rc.X, rc.Y, rc.Right, rc.Y);
				g.DrawLine(SystemPens.ControlLightLight, rc.X, rc.Y + 1, rc.Right, rc.Y + 1);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.Height = CONTROL_HEIGHT;
		}
	}
}
