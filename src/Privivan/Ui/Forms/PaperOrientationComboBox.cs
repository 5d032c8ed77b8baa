/*
 * A combo box listing paper orientations, each drawn as a page icon followed by its localized
 * name. The selection can be read and set as an item, as an EPaperOrientation value or as a
 * Landscape flag, all through SelectedItem. Items are two text lines tall. OnDrawItem sizes the
 * icon from the item height and reserves the same column for portrait and landscape entries, so
 * their text stays aligned.
 */
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Resource;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public sealed class PaperOrientationComboBox : CustomComboBox
    {
		public PaperOrientationComboBox()
        {
			
        }

		protected override int GetItemHeight()
		{
			// Two text lines plus vertical padding; for example, font height 13 and 4 total
			// padding give 30.
			return Font.Height * 2 + Padding.Vertical;
		}

	
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PaperOrientation SelectedOrientation
        {
			// Null when nothing is selected or the selected item is not a PaperOrientation.
			get { return SelectedItem as PaperOrientation; }
			set { SelectedItem = value; }
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EPaperOrientation SelectedOrientationValue
		{
			// Portrait is passed to the helper as the fallback value.
			get { return ComboBoxUtility.GetSelectedValue(this, EPaperOrientation.Portrait); }
			set { ComboBoxUtility.SetSelectedValue(this, value); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Landscape
		{
			get { return SelectedOrientationValue == EPaperOrientation.Landscape; }
			// Setting false selects Portrait.
			set { SelectedOrientationValue = value ? EPaperOrientation.Landscape : EPaperOrientation.Portrait; }
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			var g = e.Graphics;
			var intIndex = e.Index;
			e.DrawBackground();
			// The index can fall outside Items, for example -1 when the box shows no selection; in
			// that case only the background is drawn.
			if (CollectionUtility.IsIndexInBounds(Items, intIndex))
			{
				var objPaperOrientation = Items[intIndex] as PaperOrientation;
				if (objPaperOrientation != null)
				{
					var rcBounds = e.Bounds;
					var state = e.State;
					var previousSmoothingMode = g.SmoothingMode;
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					var padding = Padding;
					var fIconSize = rcBounds.Height - padding.Vertical;
					var czIcon = new SizeF(fIconSize * PageUtility.DefaultIconWidthOverHeightRatio, fIconSize);
					// Both orientations reserve a column as wide as the larger icon side, so text
					// starts at the same x; a landscape icon is transposed and then centred in
					// that column and vertically within the item.
					var fAllocatedWidth = Math.Max(czIcon.Width, czIcon.Height);
					if (objPaperOrientation.IsLandscape)
					{
						SizeUtility.TransposeF(ref czIcon);
					}
					objPaperOrientation.Draw(g, rcBounds.Left + padding.Left + (fAllocatedWidth - czIcon.Width) / 2, rcBounds.Top + (rcBounds.Height - czIcon.Height) / 2, czIcon.Width, czIcon.Height);
					var strText = objPaperOrientation.ToString(CurrentUICulture);
					if (!string.IsNullOrEmpty(strText))
					{
						using (var objStringFormat = StringFormatUtility.CreateTypographic())
						{
							objStringFormat.Alignment = StringAlignment.Near;
							objStringFormat.LineAlignment = StringAlignment.Center;
							objStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
							objStringFormat.Trimming = StringTrimming.EllipsisCharacter;
							Brush objBrush = SystemBrushes.ControlText;
							// The disabled colour takes precedence over the selected colour.
							if ((state & DrawItemState.Disabled) == DrawItemState.Disabled)
							{
								objBrush = SystemBrushes.GrayText;
							}
							else if ((state & DrawItemState.Selected) == DrawItemState.Selected)
							{
								objBrush = SystemBrushes.HighlightText;
							}
							// The text starts after the icon column with Padding.Left on both
							// sides of it, stays on one line and is trimmed with an ellipsis.
							g.DrawString(strText, Font, objBrush, new System.Drawing.RectangleF(rcBounds.Left + (fAllocatedWidth + padding.Left * 2), rcBounds.Top + padding.Top, rcBounds.Width - (fAllocatedWidth + padding.Left * 2 + padding.Right), rcBounds.Height - padding.Vertical), objStringFormat);
						}
					}
					if ((state & DrawItemState.Focus) == DrawItemState.Focus)
					{
						e.DrawFocusRectangle();
					}
					// Restores the caller's smoothing mode; this and the focus rectangle apply
					// only when the item is a PaperOrientation.
					g.SmoothingMode = previousSmoothingMode;
				}
			}
		}
    }
}
