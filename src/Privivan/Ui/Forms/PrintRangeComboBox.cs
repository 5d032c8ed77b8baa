/*
 * A combo box listing print ranges, each drawn as an icon and its localized name into an
 * off-screen buffer that is copied to the screen at the end. An all-pages item shows three stacked
 * portrait pages, and a some-pages item shows a three-by-three grid of cells; other ranges get no
 * icon. Icon placement starts from the square returned by the base GetIconBounds, and the text
 * begins at the icon's right edge.
 */
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Resource;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public sealed class PrintRangeComboBox : CustomComboBox
    {
		public PrintRangeComboBox()
        {
			
        }

		protected override int GetItemHeight()
		{
			return Font.Height * 2 + Padding.Vertical;
		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PrintRange SelectedPrintRange
        {
			get { return SelectedItem as PrintRange; }
			set { SelectedItem = value; }
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EPrintRange SelectedPrintRangeValue
		{
			get { return ComboBoxUtility.GetSelectedValue(this, EPrintRange.AllPages); }
			set { ComboBoxUtility.SetSelectedValue(this, value); }
		}

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
			var bounds = e.Bounds;
			// Drawing goes into a buffer covering the item bounds and is copied to e.Graphics by
			// Render, so the background is filled by hand rather than with DrawBackground.
			using (var objBufferedGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, bounds))
			{
				var g = objBufferedGraphics.Graphics;
				var intIndex = e.Index;
				using (Brush objBackBrush = new SolidBrush(e.BackColor))
				{
					g.FillRectangle(objBackBrush, bounds);
				}
				if (CollectionUtility.IsIndexInBounds(Items, intIndex))
				{
					var objPrintRange = Items[intIndex] as PrintRange;
					if (objPrintRange != null)
					{
						var state = e.State;
						var previousSmoothingMode = g.SmoothingMode;
						g.SmoothingMode = SmoothingMode.AntiAlias;
						var padding = Padding;
						var objIconBounds = GetIconBounds(e);
						switch (objPrintRange.Range)
						{
							case EPrintRange.AllPages:
								{
									// Shrinks the square by 6 so three pages offset by 3 pixels
									// each still fit: a 30-pixel square gives 24-pixel pages at
									// offsets 0, 3 and 6, and the last one ends at 30.
									objIconBounds.Width -= 6;
									objIconBounds.Height -= 6;
									// The height uses Width, which equals Height because the icon
									// bounds are square.
									var czIcon = new System.Drawing.SizeF(objIconBounds.Width * PageUtility.DefaultIconWidthOverHeightRatio, objIconBounds.Width);
									for (var i = 0; i < 3; i++)
									{
										PageUtility.DrawIcon(g, new System.Drawing.RectangleF(objIconBounds.Location, czIcon), EPaperOrientation.Portrait, EPageDrawIconFillType.White);
										// After the loop X has moved 9 while Width lost 6, so
										// Right ends 3 pixels past the original square, and the
										// text below starts from that edge.
										objIconBounds.X += 3;
										objIconBounds.Y += 3;
									}
								}
								break;
							case EPrintRange.SomePages:
								{
									// Three cells and two 3-pixel gaps fill the width: a width of
									// 30 gives cells of 8, spanning 3·8 + 2·3 = 30.
									var fThumbnailRectSize = (objIconBounds.Width - 6) / 3;
									// Centres the grid vertically; the offset is zero for the
									// square bounds GetIconBounds returns.
									objIconBounds.Y += (objIconBounds.Height - objIconBounds.Width) / 2;
									var previousSmoothingMode2 = g.SmoothingMode;
									// Antialiasing is off while the grid cells are filled and
									// outlined, and the earlier mode is restored after the loops.
									g.SmoothingMode = SmoothingMode.None;
									for (var i = 0; i < 3; i++)
									{
										for (var j = 0; j < 3; j++)
										{
											var rcThumbnail = new System.Drawing.RectangleF(objIconBounds.X + j * (fThumbnailRectSize + 3), objIconBounds.Y + i * (fThumbnailRectSize + 3), fThumbnailRectSize, fThumbnailRectSize);
											g.FillRectangle(Brushes.White, rcThumbnail);
											Drawing.GraphicsExtension.DrawRectangle(g, Pens.Black, rcThumbnail);
										}
									}
									g.SmoothingMode = previousSmoothingMode2;
								}
								break;
                        }
						var strText = objPrintRange.ToString(CurrentUICulture);
						if (!string.IsNullOrEmpty(strText))
						{
							using (var objStringFormat = StringFormatUtility.CreateTypographic())
							{
								objStringFormat.Alignment = StringAlignment.Near;
								objStringFormat.LineAlignment = StringAlignment.Center;
								objStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
								objStringFormat.Trimming = StringTrimming.EllipsisCharacter;
								Brush objBrush = SystemBrushes.ControlText;
								if ((state & DrawItemState.Disabled) == DrawItemState.Disabled)
								{
									objBrush = SystemBrushes.GrayText;
								}
								else if ((state & DrawItemState.Selected) == DrawItemState.Selected)
								{
									objBrush = SystemBrushes.HighlightText;
								}
								// The text begins after the icon's right edge plus Padding.Left,
								// stays on one line and is trimmed with an ellipsis.
								g.DrawString(strText, Font, objBrush, new System.Drawing.RectangleF(objIconBounds.Right + padding.Left, bounds.Top + padding.Top, bounds.Width - objIconBounds.Right - padding.Left - padding.Right, bounds.Height - padding.Vertical), objStringFormat);
							}
						}
						if ((state & DrawItemState.Focus) == DrawItemState.Focus)
						{
							e.DrawFocusRectangle();
						}
						g.SmoothingMode = previousSmoothingMode;

					}

				}

				// Copies the finished buffer to the item's area on e.Graphics.
				objBufferedGraphics.Render();
			}
        }
    }
}
