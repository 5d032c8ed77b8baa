using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;


namespace Privivan.Ui.Forms
{
	/// <summary>Designer class for <see cref="TabPageBase"/> control.</summary>
	/// <remarks>The designer class extends
	///   <see cref="System.Windows.Forms.Design.ScrollableControlDesigner" />
	///   and provides design-time functionality for <see cref="TabPageBase" />
	///   objects hosted in a <see cref="TabControlBase" />.</remarks>
	internal class TabPageBaseDesigner : ScrollableControlDesigner
	{
		/// <summary>Default constructor.</summary>
		public TabPageBaseDesigner() {
			AutoResizeHandles = true;
		}

		/// <summary>Draws the control's border.</summary>
		/// <remarks>This method will only get called if the tab page does not have
		///   a normal border as per its <see cref="TabPageBase.BorderStyle"/>.</remarks>
		/// <param name="objGraphics"><see cref="Graphics"/> object to draw on</param>
		protected virtual void DrawBorder(Graphics objGraphics)
		{
			// Draw border if the tab page is visible
			TabPageBase objTabPageBase = (TabPageBase) Control;
			if (objTabPageBase != null && objTabPageBase.Visible)
			{
				// Get the rectangle borders
				Rectangle rectClient = objTabPageBase.ClientRectangle;
				// Width and height are reduced by one because DrawRectangle draws one pixel past
				// the rectangle's right and bottom; a 100 by 50 client area yields a 99 by 49
				// outline that stays inside.
				rectClient.Width--;
				rectClient.Height--;

				// Create a border pen, and draw the border
				using (Pen objBorderPen = CreateBorderPen())
				{
					objGraphics.DrawRectangle(objBorderPen, rectClient);
				}
			}
		}

		/// <summary>Runs when the control paints its adornments to draw the border.</summary>
		/// <param name="pe"><see cref="PaintEventArgs"/> object to paint on</param>
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			// Draw border only if the tab page does not have a nice BorderStyle
			if (((TabPageBase) Control).BorderStyle == BorderStyle.None)
			{
				DrawBorder(pe.Graphics);
			}

			// Continue
			base.OnPaintAdornments(pe);
		}

		/// <summary>Creates a border pen to use when drawing the control's border.</summary>
		/// <returns>The <see cref="Pen"/> object created</returns>
		protected Pen CreateBorderPen()
		{
			// Determine whether to lighten or darken border
			Color clrPen = Control.BackColor.GetBrightness() < 0.5 ? ControlPaint.Light(Control.BackColor) : ControlPaint.Dark(Control.BackColor);

			// Return a newly created pen
			return new Pen(clrPen) {DashStyle = DashStyle.Dash};
		}

		/// <summary>Query whether the component can be parented to the designer passed in on the specified control.</summary>
		/// <param name="objParentDesigner">Designer whose contol is being queried to parent to</param>
		/// <returns><i>True</i> if the designer provided exposes <see cref="TabControlBase"/>; <i>false</i> <i>Otherwise</i>.</returns>
		public override bool CanBeParentedTo(IDesigner objParentDesigner)
		{
			// A page may only be dropped into a tab control, never into another container.
			return (objParentDesigner != null && objParentDesigner.Component is TabControlBase);
		}

		/// <summary>Creates a new <see cref="ControlBodyGlyph"/>.</summary>
		/// <param name="intSelectionType">Selection type this glyph is set with</param>
		/// <returns>The <see cref="ControlBodyGlyph"/> object created</returns>
		protected override ControlBodyGlyph GetControlGlyph(GlyphSelectionType intSelectionType)
		{
			OnSetCursor();
			// An empty glyph rectangle means the page body is not captured as a glyph, leaving
			// clicks on the page to its child controls and the designer.
			return new ControlBodyGlyph(Rectangle.Empty, Cursor.Current, Control, this);
		}

		/// <summary>Represents a call to the protected
		/// <see cref="System.Windows.Forms.Design.ParentControlDesigner.OnDragDrop(System.Windows.Forms.DragEventArgs)" />
		/// method.
		/// </summary>
		/// <param name="de">Data associated with the event</param>
		internal void FireOnDragDrop(DragEventArgs de) {
			OnDragDrop(de);
		}

		/// <summary>Represents a call to the protected
		/// <see cref="System.Windows.Forms.Design.ParentControlDesigner.OnDragEnter(System.Windows.Forms.DragEventArgs)" />
		/// method.
		/// </summary>
		/// <param name="de">Data associated with the event</param>
		internal void FireOnDragEnter(DragEventArgs de) {
			OnDragEnter(de);
		}

		/// <summary>Represents a call to the protected
		/// <see cref="System.Windows.Forms.Design.ParentControlDesigner.OnDragLeave(System.EventArgs)" />
		/// method.
		/// </summary>
		/// <param name="e">Data associated with the event</param>
		internal void FireOnDragLeave(EventArgs e) {
			OnDragLeave(e);
		}

		/// <summary>Represents a call to the protected
		/// <see cref="System.Windows.Forms.Design.ParentControlDesigner.OnDragOver(System.Windows.Forms.DragEventArgs)" />
		/// method.
		/// </summary>
		/// <param name="e">Data associated with the event</param>
		internal void FireOnDragOver(DragEventArgs e) {
			OnDragOver(e);
		}

		/// <summary>Represents a call to the protected
		/// <see cref="System.Windows.Forms.Design.ParentControlDesigner.OnGiveFeedback(System.Windows.Forms.GiveFeedbackEventArgs)" />
		/// method.
		/// </summary>
		/// <param name="e">Data associated with the event</param>
		internal void FireOnGiveFeedback(GiveFeedbackEventArgs e) {
			OnGiveFeedback(e);
		}

		/// <summary>Gets the selection rules associated with this control.</summary>
		/// <remarks>The <see cref="SelectionRules" /> object has no sizing rules when the parent is a <see cref="TabControlBase" />.</remarks>
		/// <value>A bitwise combination of the <see cref="SelectionRules" />
		///   values.</value>
		public override SelectionRules SelectionRules
		{
			get
			{
				// Suppress sizing rules if parent is a tab control
				SelectionRules intRules = base.SelectionRules;
				// A page's size follows its tab control, so all four sizing edges are removed
				// while it sits in one.
				if (Control.Parent is TabControlBase)
				{
					// Remove the sizing rules on all four edges
					intRules &= ~(SelectionRules.LeftSizeable | SelectionRules.TopSizeable | SelectionRules.RightSizeable | SelectionRules.BottomSizeable);
				}
				return intRules;
			}
		}
	}
}
