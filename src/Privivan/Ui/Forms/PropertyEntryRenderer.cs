using System;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Reflection;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Methods for rendering inline elements.
	/// </summary>
	public static class PropertyEntryRenderer
	{
		#region Constants

		public const int PAINT_VALUE_WIDTH = 20;
		public const int PAINT_VALUE_MARGIN = 5;

		#endregion

		#region Methods

		/// <summary>
		/// Gets the bounds of a control inside the property grid.
		/// </summary>
		public static Rectangle GetControlBounds(PropertyEntry objPropertyEntry, Graphics objGraphics, Rectangle rcClient, EDisplayControl intControl, Font objFont, bool bMultiline, ContentAlignment intCheckAlign, bool bShowPreviewControl)
		{
			// Indent 1px for ComboBox box height when not using custom drawing (Button control height too low).
			int nVisualStylesIndent = ComboBoxRenderer.IsSupported ? 1 : 2;
			// Skip border for non-combo types.
			int nIndent = objPropertyEntry.HasDropdownControl ? nVisualStylesIndent : 0;
			// Drop-down lists are inset on all sides, by 1 px with visual styles or 2 px without.
			rcClient.X += nIndent;
			rcClient.Y += nIndent;
			rcClient.Width -= 2 * nIndent;
			rcClient.Height -= 2 * nIndent;
			// Buttons take the width of a vertical scroll bar, so they follow the system metrics.
			int nButtonWidth = ButtonWidth;

			// Browse and drop-down buttons each take a button width from the right; each other
			// control is placed in the space left after them.
			if (objPropertyEntry.HasBrowseControl)
			{
				if (intControl == EDisplayControl.Browse)
				{
					// Select-Button (Url or File)
					return new Rectangle(rcClient.Right - nButtonWidth, rcClient.Y, nButtonWidth, rcClient.Height);
				}
				else
				{
					// Shrink for select button
					rcClient.Width -= nButtonWidth;
				}
			}
			if (objPropertyEntry.HasDropdownControl)
			{
				if (intControl == EDisplayControl.Dropdown)
				{
					// ComboBox does not use flat button
					return new Rectangle(rcClient.Right - nButtonWidth, rcClient.Y, nButtonWidth, rcClient.Height);
				}
				else
				{
					// Shrink for dropdown button
					rcClient.Width -= nButtonWidth;
				}
			}

			if (bShowPreviewControl && objPropertyEntry.HasPreviewControl)
			{
				if (intControl == EDisplayControl.Preview)
				{
					// Indent 1px on left border. We are right behind type descriptor with no margin or border!
					return new Rectangle(rcClient.X + 1, rcClient.Y + 1, PAINT_VALUE_WIDTH, rcClient.Height - 2);
				}
				else
				{
					// Preview column is 20 + 5 margin + 1 inset = 26 px.
					int intPreviewWidthPlusMargin = PreviewWidth;
					rcClient.X += intPreviewWidthPlusMargin;
					rcClient.Width -= intPreviewWidthPlusMargin;
				}
			}

			if (objPropertyEntry.HasTextboxControl && intControl == EDisplayControl.Textbox)
			{
				if (bMultiline)
				{
					// TextBox is not covered by border: we want it's border to overlap the property label.
					// Shrink it instead when setting to control!
					return new Rectangle(rcClient.X + 1, rcClient.Y + 1, rcClient.Width - 1, rcClient.Height - 1);
				}
				else
				{
					// Font height rounded, plus 2 for the borders, capped at row height, e.g. 13.3
					// → 13 + 2 = 15 px, centered vertically.
					int nTextBoxHeight = Math.Min((int)(objFont.GetHeight(objGraphics) + 0.5f) + 2, rcClient.Height); // Borders around TextBox are not covered by Font.GetHeight()
					// TextBox is not covered by border: we want it's border to overlap the property label.
					return new Rectangle(rcClient.X + 1, Math.Max(rcClient.Y + (rcClient.Height - nTextBoxHeight) / 2, 0), rcClient.Width - 1, nTextBoxHeight);
				}
			}

			if (objPropertyEntry.HasCheckboxControl && intControl == EDisplayControl.Checkbox)
			{
				Size szCheckBox = CheckBoxRendererUtility.GetGlyphSize(objGraphics, FlatStyle.Standard);
				return new Rectangle(
					PropertyEntry.GetControlLocation(rcClient, szCheckBox, intCheckAlign, true, true),
					szCheckBox
				);
			}

			// Reached when the requested control is not one the entry has.
			throw new NotSupportedException("Something went wrong!");
		}

		public static int ButtonWidth
		{
			get { return SystemInformation.VerticalScrollBarWidth; }
		}

		public static int PreviewWidth
		{
			get { return PAINT_VALUE_WIDTH + PAINT_VALUE_MARGIN + 1; }
		}

		#endregion
	}
}
