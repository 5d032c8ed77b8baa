/*
 * Draws a tab control whose tabs are stacked in a left-hand column, with the page area to their
 * right. OnLayout rebuilds a cached outline path and a matching clip region from ClientRectangle,
 * DisplayRectangle and ItemSize. OnPaintBackground then paints through DrawControl using those
 * cached objects, so only the base background appears until a layout has built them.
 * DisplayRectangle and GetTabRect share the same column geometry: the column is ItemSize.Width
 * wide, and tabs start 5 pixels down, one ItemSize.Height apart. The control owns the path and
 * region and releases them on each rebuild and in Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Privivan.Collections;
using System.Drawing.Drawing2D;

namespace Privivan.Ui.Forms
{
	public class VSTabControl : TabControlBase
	{
		/// <summary>
		/// Gap between the outline's left edge below the tabs and the page area; BuildGraphicsPath
		/// puts that edge at DisplayRectangle.Left - BORDER - 1.
		/// </summary>
		private const int BORDER = 5;

		/// <summary>
		/// Outline that DrawControl fills and strokes; it stays null until a layout runs with a
		/// non-empty client area.
		/// </summary>
		private GraphicsPath m_objPath;

		/// <summary>
		/// Region built from m_objPath and used as the clip while the tab column and tabs are
		/// drawn.
		/// </summary>
		private Region m_objRegion;

		public VSTabControl()
		{
		}

		public override Size DefaultItemSize
		{
			get
			{
				return new Size(110, 30);
			}
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				// The page area sits right of the tab column with a 6-pixel margin on the top,
				// right and bottom: a 400x300 client with ItemSize 110x30 gives (110, 6, 284,
				// 288).
				Rectangle rcRect = base.ClientRectangle;
				Size sz = this.ItemSize;
				rcRect.Offset(sz.Width, 6);
				rcRect.Width -= sz.Width + 6;
				rcRect.Height -= 12;
				return rcRect;
			}
		}

		public override Rectangle GetTabRect(int intTab)
		{
			Size sz = this.ItemSize;
			// Tabs stack from y = 5 in ItemSize.Height steps, so with 110x30 items tab 2 is (1,
			// 65, 110, 30); intTab is not range-checked.
			return new Rectangle(1, 5 + intTab * sz.Height, sz.Width, sz.Height);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// The outline depends on the size, DisplayRectangle and the tab count, so it is
			// rebuilt on every layout rather than on each paint.
			this.BuildGraphicsPath();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Graphics objGraphics = e.Graphics;
			this.PrepareGraphics(objGraphics);
			this.DrawControl(objGraphics, e.ClipRectangle);
		}

		/// <summary>
		/// Builds a closed outline that runs down the right edge, left along the bottom, and up the
		/// page area's left edge to below the tabs. It then crosses to x = 1 along an S-curve of
		/// two arcs of radius 10, rounds the top-left corner, and closes back to the top-right.
		/// </summary>
		private void BuildGraphicsPath()
		{
			Rectangle rcClient = base.ClientRectangle;
			// Shrinks the rectangle by one pixel so the right and bottom lines fall inside the
			// client area.
			rcClient.Width -= 1;
			rcClient.Height -= 1;
			// Old objects are released first, so an empty client area leaves both fields null and
			// DrawControl draws nothing.
			if (this.m_objRegion != null)
			{
				this.m_objRegion.Dispose();
				this.m_objRegion = null;
			}
			if (this.m_objPath != null)
			{
				this.m_objPath.Dispose();
				this.m_objPath = null;
			}
			if (rcClient.Width > 0 && rcClient.Height > 0)
			{
				Rectangle rcDisplay = this.DisplayRectangle;
				Size sz = this.ItemSize;
				// Y where the curve reaches the left side: 10 pixels below the last tab's bottom,
				// or 20 with no tabs. For example, three 30-pixel tabs give 5 + 90 + 10 = 105.
				int intPathYOffest = this.TabPages.Count > 0 ? 5 + this.TabPages.Count * sz.Height + 5 + 5 : 20;
				int intItemHalfWidth = sz.Width / 2;
				GraphicsPath objPath = new GraphicsPath();
				objPath.AddLine(rcClient.Right, rcClient.Top, rcClient.Right, rcClient.Bottom);
				objPath.AddLine(rcClient.Right, rcClient.Bottom, rcDisplay.Left - BORDER - 1, rcClient.Bottom);
				objPath.AddLine(rcDisplay.Left - BORDER - 1, rcClient.Bottom, rcDisplay.Left - BORDER - 1, intPathYOffest + intItemHalfWidth);
				// Centres of the two arcs: the first is 10 pixels left of and 10 above where the
				// left-edge line stops, and the second is at x = 11, 10 pixels above
				// intPathYOffest.
				double dblX1 = rcDisplay.Left - BORDER - 1 - 10;
				double dblY1 = intPathYOffest + intItemHalfWidth - 10;
				double dblX2 = 11;
				double dblY2 = intPathYOffest - 10;
				// dblL is the distance between the centres, asin(20 / dblL) is the angle of the
				// crossing tangent between two circles whose radii sum to 20, and adding the
				// direction angle dblB gives each arc's turn. With ItemSize 110x30, three tabs and
				// DisplayRectangle.Left 110, the centres are (94, 150) and (11, 95), dblL is about
				// 99.6 and the turn is about 68 degrees.
				double dblL = Math.Pow(dblX2 - dblX1, 2) + Math.Pow(dblY2 - dblY1, 2);
				dblL = Math.Sqrt(dblL);
				// Coincident centres or a zero vertical offset would divide by zero, so that term
				// falls back to 0.
				double dblA = dblL != 0 ? Math.Asin(20 / dblL) : 0;
				double dblB = dblY2 - dblY1 != 0 ? Math.Atan((dblX2 - dblX1) / (dblY2 - dblY1)) : 0;
				dblA = dblA + dblB;
				dblA = MathUtility.ConvertRadiansToDegrees(dblA);
				// The first arc turns up and left from the left edge. The second sweeps the same
				// angle and ends at its leftmost point, so the two join along the tangent and the
				// path continues up at x = 1.
				objPath.AddArc((int)dblX1 - 10, (int)dblY1 - 10, 20, 20, 0, (float)-dblA);
				objPath.AddArc((int)dblX2 - 10, (int)dblY2 - 10, 20, 20, (float)(180 - dblA), (float)dblA);
				// Rounded top-left corner; CloseFigure then adds the top edge back to the starting
				// top-right point.
				objPath.AddArc(rcClient.Left + 1, rcClient.Top, 20, 20, 180, 90);
				objPath.CloseFigure();
				this.m_objPath = objPath;
				this.m_objRegion = new Region(this.m_objPath);
			}
		}

		/// <summary>
		/// Paints the fill, the tab-column gradient, the page border, tab texts and markers, then
		/// the outline. It draws nothing unless BuildGraphicsPath has produced both the path and
		/// the region.
		/// </summary>
		private void DrawControl(Graphics objGraphics, Rectangle rcClip)
		{
			if (base.ClientSize.Width <= 0 || base.ClientSize.Height <= 0)
			{
				return;
			}
			if (this.m_objPath != null && this.m_objRegion != null)
			{
				// The caller's smoothing mode is saved here and put back after drawing.
				SmoothingMode enmOldSmoothingMode = objGraphics.SmoothingMode;
				objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				using (Brush objBrush = new SolidBrush(System.Drawing.SystemColors.ControlLight))
				{
					objGraphics.FillPath(objBrush, this.m_objPath);
				}
				Rectangle rcClient = base.ClientRectangle;
				rcClient.Width -= 1;
				rcClient.Height -= 1;
				if (rcClient.Width > 0 && rcClient.Height > 0)
				{
					Rectangle rcDisplay = this.DisplayRectangle;
					Region objClipRegion = this.m_objRegion;
					// Tab drawing is clipped to the outline region. The previous clip is restored
					// before the outline is stroked, so the outline itself is not clipped.
					using (Region objOldClipRegion = objGraphics.Clip)
					{
						objGraphics.Clip = objClipRegion;
						// Gradient strip behind the tab column, from just inside the left edge
						// across to the page area's left side.
						Rectangle rcLeftBorder = new Rectangle(rcClient.Left + 1, rcClient.Top, rcDisplay.Left, rcClient.Height);
						if (rcLeftBorder.Width > 0 && rcLeftBorder.Height > 0)
						{
							using (Brush objBrush = new LinearGradientBrush(rcLeftBorder, Color.White, System.Drawing.SystemColors.ControlLight, LinearGradientMode.Horizontal))
							{
								objGraphics.FillRectangle(objBrush, rcLeftBorder);
							}
						}
						using (Pen objPen = new Pen(System.Drawing.SystemColors.ControlDark))
						{
							// Grows the border one pixel up and left so it lies just outside
							// DisplayRectangle.
							rcDisplay.Offset(-1, -1);
							rcDisplay.Width += 1;
							rcDisplay.Height += 1;
							objGraphics.DrawRectangle(objPen, rcDisplay);
							using (StringFormat objFormat = Drawing.StringFormatUtility.CreateTypographic())
							{
								objFormat.LineAlignment = StringAlignment.Center;
								objFormat.Trimming = StringTrimming.EllipsisCharacter;
								objFormat.FormatFlags = StringFormatFlags.NoWrap;
								int intSelectedIndex = this.SelectedIndex;
								int intHoveredIndex = this.HoverIndex;
								for (int intIndex = 0; intIndex < this.TabPages.Count; intIndex++)
								{
									TabPageBase objTabPage = this.TabPages[intIndex];
									Rectangle rcItem = this.GetTabRect(intIndex);
									bool blnIsSelected = intSelectedIndex == intIndex;
									bool blnIsHovered = intHoveredIndex == intIndex;
									rcItem.Width -= 1;
									rcItem.Height -= 1;
									Rectangle rcFill = rcItem;
									if (!blnIsSelected)
									{
										rcFill.Width -= 1;
										rcFill.Height += 1;
									}
									if (blnIsSelected)
									{
										using (Brush objFillBrush = new SolidBrush(Color.White))
										{
											objGraphics.FillRectangle(objFillBrush, rcFill);
										}
									}
									// Text is inset 13 pixels to clear the 5-pixel selection
									// marker; ellipsis trimming and NoWrap keep long titles on one
									// line.
									RectangleF rcString = new RectangleF(rcItem.X + 13, rcItem.Y + 1, rcItem.Width - 13 - 1, rcItem.Height - 2);
									// Selected or hovered tabs use ActiveCaption; all other tabs
									// use their page's own ForeColor.
									using (Brush objFillBrush = new SolidBrush(blnIsSelected || blnIsHovered ? System.Drawing.SystemColors.ActiveCaption : objTabPage.ForeColor))
									{
										objGraphics.DrawString(objTabPage.Text, this.Font, objFillBrush, rcString, objFormat);
									}
									if (blnIsSelected)
									{
										// A selected tab gets solid top and bottom lines and a
										// half-transparent right edge.
										objGraphics.DrawLine(objPen, rcItem.Left, rcItem.Top, rcItem.Right - 1, rcItem.Top);
										objGraphics.DrawLine(objPen, rcItem.Left, rcItem.Bottom, rcItem.Right - 1, rcItem.Bottom);
										using (Pen objSelectionPen = new Pen(Color.FromArgb(128, System.Drawing.SystemColors.ControlDark)))
										{
											objGraphics.DrawLine(objSelectionPen, rcItem.Right - 1, rcItem.Top, rcItem.Right - 1, rcItem.Bottom);
										}
										// The marker colour follows the visual style's hot
										// highlight where tab rendering is supported, and is
										// orange otherwise.
										Color clrSelectedBack = TabRenderer.IsSupported ? System.Windows.Forms.VisualStyles.VisualStyleInformation.ControlHighlightHot : Color.Orange;
										Rectangle rcSelectedMarker = new Rectangle(rcItem.Left, rcItem.Top + 1, 5, rcItem.Height - 1);
										using (Brush objMarkerBrush = new LinearGradientBrush(rcSelectedMarker, clrSelectedBack, clrSelectedBack, LinearGradientMode.Horizontal))
										{
											objGraphics.FillRectangle(objMarkerBrush, rcSelectedMarker);
										}
									}
									else
									{
										// The separator under an unselected tab is skipped when
										// the next tab is selected, because that tab draws its own
										// top line directly beneath.
										if (intSelectedIndex != intIndex + 1)
										{
											using (Pen objSelectionPen = new Pen(Color.FromArgb(128, System.Drawing.SystemColors.ControlDark)))
											{
												objGraphics.DrawLine(objSelectionPen, rcItem.Left + 6, rcItem.Bottom, rcItem.Right - 6 - 1, rcItem.Bottom);
											}
										}
									}
								}
							}
							objGraphics.Clip = objOldClipRegion;
							objGraphics.DrawPath(objPen, this.m_objPath);
						}
					}
				}
				objGraphics.SmoothingMode = enmOldSmoothingMode;
			}
		}

		/// <summary>
		/// Releases the path and region only on an explicit dispose of a control not yet disposed;
		/// the base call runs in every case.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (this.m_objRegion != null)
					{
						this.m_objRegion.Dispose();
						this.m_objRegion = null;
					}
					if (this.m_objPath != null)
					{
						this.m_objPath.Dispose();
						this.m_objPath = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
