/*
 * Click event data for a canvas element: the mouse button, a PointF location and a handled flag,
 * all passed unchanged to VisualItemClickEventArgs.
 */
using System.Windows.Forms;
using System.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	public class CanvasElementClickEventArgs 
		: VisualItemClickEventArgs
	{
		#region Vars
		#endregion

		#region Prop
		#endregion
		
		#region Init
		public CanvasElementClickEventArgs(
			MouseButtons intButton, 
			PointF pntLocation,
			bool bIsHandled)
			: base(intButton, pntLocation, bIsHandled)
		{
		}
		#endregion
		#region Methods
		#endregion
	}
}
