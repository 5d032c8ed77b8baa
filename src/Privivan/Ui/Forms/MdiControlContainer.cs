/*
 * An MdiControl that acts as a container. In the designer it accepts child controls and draws a
 * dashed outline so its bounds stay visible.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;

namespace Privivan.Ui.Forms
{
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class MdiControlContainer : MdiControl
	{
		#region Constructor / Destructor

        public MdiControlContainer()
		{
			SetStyle(ControlStyles.ContainerControl, true);
		}

		#endregion

		#region Public members

		#region OnPaintBackground

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);

			if( ControlUtility.IsParentDesignMode(this) )
			{
                Rectangle objRectangle;

				objRectangle = ClientRectangle;
				// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the
				// border inside the client area: a 200x100 client gives a 199x99 rectangle that
				// ends at pixels 199 and 99.
				objRectangle.Width -= 1;
				objRectangle.Height -= 1;
				
				using(Pen objPen = new Pen(SystemColors.ControlDark))
				{
				    objPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    e.Graphics.DrawRectangle(objPen, objRectangle);
				}
			}
		}

		#endregion

		#endregion
	
        #region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MdiControlContainer
			// 
			this.Name = "MdiControlContainer";
			this.ResumeLayout(false);
		}

		#endregion
    }
}
