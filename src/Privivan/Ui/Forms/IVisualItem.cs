using System;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// An item drawn by a control that passes the mouse on to it; the locations of the mouse
	/// events are relative to the item.
	/// </summary>
	public interface IVisualItem
	{
		/// <summary>The mouse entered the item.</summary>
		void OnMouseEnter(EventArgs e);

		/// <summary>The mouse left the item.</summary>
		void OnMouseLeave(EventArgs e);

		/// <summary>A button was pressed over the item; setting Handled stops the control's own handling.</summary>
		void OnMouseDown(VisualItemMouseEventArgs e);

		/// <summary>A button was released over the item.</summary>
		void OnMouseUp(VisualItemMouseEventArgs e);

		/// <summary>The mouse moved over the item.</summary>
		void OnMouseMove(VisualItemMouseEventArgs e);

		/// <summary>The item was double clicked.</summary>
		void OnDblClick(VisualItemClickEventArgs e);
	}
}
