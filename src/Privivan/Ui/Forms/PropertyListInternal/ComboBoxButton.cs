/*
 * Paints a combo-box style drop-down button. Two flags, pressed and hot, are updated from mouse
 * events, and each change calls Invalidate. OnPaint picks the state in the order disabled,
 * pressed, hot, normal, and draws it with the visual-style renderer when that is supported, or
 * with the classic ControlPaint button otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Ui.Forms.PropertyListInternal
{
	/// <summary>
	/// The drop-down arrow button of the property editors, drawn like the button of a combo box:
	/// pressed while the left button is held on it, hot while the mouse is over it.
	/// </summary>
	public class ComboBoxButton : Control
	{
		private bool m_bIsPressed;
		private bool m_bIsHot;

		public ComboBoxButton()
		{
			// The control paints all of itself in a double buffer without a separate background
			// erase, and it repaints on every resize because the drawing fills the whole client
			// area.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			// Clicking the button never takes the keyboard focus.
			SetStyle(ControlStyles.Selectable, false);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				SetPressed(true);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing any mouse button clears the pressed state, not just the left one.
			SetPressed(false);
			base.OnMouseUp(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			m_bIsHot = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			m_bIsHot = false;
			// Leaving while the button is still held drops the pressed look; coming back does not
			// restore it until the next press.
			SetPressed(false);
			base.OnMouseLeave(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			Invalidate();
			base.OnEnabledChanged(e);
		}

		private void SetPressed(bool bIsPressed)
		{
			// Repaints only when the state actually changes.
			if (bIsPressed != m_bIsPressed)
			{
				m_bIsPressed = bIsPressed;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle rcClient = ClientRectangle;
			// A zero-sized client area has nothing to draw.
			if (rcClient.Width <= 0 || rcClient.Height <= 0)
			{
				return;
			}
			ComboBoxState intState = !Enabled ? ComboBoxState.Disabled
				: m_bIsPressed ? ComboBoxState.Pressed
				: m_bIsHot ? ComboBoxState.Hot
				: ComboBoxState.Normal;
			if (ComboBoxRenderer.IsSupported)
			{
				ComboBoxRenderer.DrawDropDownButton(e.Graphics, rcClient, intState);
			}
			else
			{
				// The classic button has no hot state, so hovering looks the same as normal.
				ControlPaint.DrawComboButton(e.Graphics, rcClient,
					!Enabled ? ButtonState.Inactive : m_bIsPressed ? ButtonState.Pushed : ButtonState.Normal);
			}
		}
	}
}
