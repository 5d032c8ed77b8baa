/*
 * Tells the forms designer how a ZoomSliderControl may be resized. Every edge starts out sizeable.
 * When the control sizes itself, the edges across its thickness are locked: a horizontal slider
 * keeps a fixed height and a vertical one a fixed width. Orientations other than these two keep
 * all edges.
 */
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
	public class ZoomSliderControlDesigner : System.Windows.Forms.Design.ControlDesigner
	{
		public ZoomSliderControlDesigner()
		{
			this.AutoResizeHandles = true;
		}
		
		public override SelectionRules SelectionRules
		{
			get 
			{
				SelectionRules intResult = base.SelectionRules;

				ZoomSliderControl objControl = (ZoomSliderControl)this.Component;

				intResult |= SelectionRules.AllSizeable;

				if( objControl.AutoSize ) 
				{
					switch( objControl.Orientation ) 
					{
						case System.Windows.Forms.Orientation.Horizontal:
							intResult &= ~( SelectionRules.BottomSizeable | SelectionRules.TopSizeable );
							break;
						case System.Windows.Forms.Orientation.Vertical:
							intResult &= ~( SelectionRules.LeftSizeable | SelectionRules.RightSizeable );
							break;
					}
				}

				return intResult;
			}
		}
		
		#region Dispose
		protected override void Dispose( bool bIsDisposing ) 
		{
			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
