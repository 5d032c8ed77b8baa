/*
 * Draws a vertical list of text items and lets the user pick one with the mouse; each item is 40
 * pixels tall, below a 10 pixel top margin. Mouse moves are hit-tested into a hover index, and
 * mouse-ups into SelectedIndex, which raises SelectedIndexChanged. Both of these only trigger
 * repaints, and OnPaint redraws every row from the current selection and hover state. After each
 * change, the item collection calls ItemInserted or ItemRemoved so the selection keeps pointing at
 * the same item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing;



namespace Privivan.Ui.Forms
{
	public class TogglePanel : DisposableUserControl
	{
		private static readonly Color
			RED_COLOR = Color.FromArgb(0x99, 0x00, 0x00),
			GRAY_COLOR = Color.FromArgb(0x8E, 0x90, 0x9C);
		
		private const Int32 ITEM_HEIGHT = 40;
		private const Int32 ITEM_BORDER_WIDTH = 10;
		
		private const Int32 ITEM_ARROW_WIDTH = 5;
		private const Int32 ITEM_ARROW_HEIGHT = 10;
		
		private const Int32 INVALID_ITEM = -1;
		
		
		
		/// <summary>
		/// m_intSelectedIndex starts at 0, not INVALID_ITEM, so an empty panel reports 0 and the
		/// first inserted item is selected without a change event.
		/// </summary>
		private Int32
			m_intSelectedIndex,
			m_intHover = INVALID_ITEM;
		
		private Boolean
			m_bShowTopBorder;
		
		private TogglePanelItemCollection
			m_objItems;
		
		[field: NonSerialized]
		public event EventHandler
			SelectedIndexChanged;
		
		
		
		public TogglePanel()
		{
			// All drawing happens in OnPaintBackground and OnPaint into a double buffer.
			// ResizeRedraw repaints the whole control on resize, which the right-aligned text and
			// the full-height edge line rely on.
			SetStyle(	ControlStyles.UserPaint |
						ControlStyles.ResizeRedraw |
						ControlStyles.StandardClick |
						ControlStyles.UserMouse |
						ControlStyles.SupportsTransparentBackColor |
						ControlStyles.StandardDoubleClick |
						ControlStyles.AllPaintingInWmPaint |
						ControlStyles.OptimizedDoubleBuffer,
						true);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if ( !IsDisposed )
			{
				if ( bIsDisposing )
				{
					if ( m_objItems != null )
					{
						m_objItems.Dispose();
						m_objItems = null;
					}
				}
			}
			
			base.Dispose (bIsDisposing);
		}


		
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public TogglePanelItemCollection Items
		{
			get
			{
				// Created on first access and bound to this panel.
				if ( m_objItems == null )
				{
					m_objItems = new TogglePanelItemCollection(this);
				}
				
				return m_objItems;
			}
		}
		
		
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Int32 SelectedIndex
		{
			get
			{
				return m_intSelectedIndex;
			}
			// Any value is accepted without a range check, and INVALID_ITEM (-1) clears the
			// selection. The old and new rows are repainted, and the event fires only when the
			// value actually changes.
			set
			{
				if ( m_intSelectedIndex != value )
				{
					if ( m_intSelectedIndex != INVALID_ITEM )
					{
						Invalidate(m_intSelectedIndex);
					}
					
					m_intSelectedIndex = value;
					
					if ( m_intSelectedIndex != INVALID_ITEM )
					{
						Invalidate(m_intSelectedIndex);
					}
					
					OnSelectedIndexChanged(EventArgs.Empty);
				}
			}
		}
		
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if ( SelectedIndexChanged != null )
			{
				SelectedIndexChanged(this, e);
			}
		}
		
		private Int32 Hover
		{
			get
			{
				return m_intHover;
			}
			set
			{
				m_intHover = value;
			}
		}
		
		public Boolean ShowTopBorder
		{
			get
			{
				return m_bShowTopBorder;
			}
			set
			{
				if ( value != ShowTopBorder )
				{
					m_bShowTopBorder = value;
					
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// A transparent BackColor falls back to standard background painting. Otherwise the client
		/// area gets a horizontal gradient from a lighter shade of BackColor on the left to
		/// BackColor itself on the right.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if ( ColorUtility.IsTransparent(BackColor) )
			{
				base.OnPaintBackground (e);
				return;
			}
			
			Color
				objBGColor = this.BackColor,
				objFGColor = ControlPaint.Light(objBGColor);
			
			Rectangle
				objClientRect = ClientRectangle;
			
			// A LinearGradientBrush cannot be built from an empty rectangle, which is what a
			// zero-size control has.
			if ( objClientRect.Width > 0 && objClientRect.Height > 0 )
			{
				using ( LinearGradientBrush objGradientBrush = new LinearGradientBrush(objClientRect, objFGColor, objBGColor, LinearGradientMode.Horizontal) )
				{
					e.Graphics.FillRectangle(objGradientBrush, objClientRect);
				}
			}
		}
		
		/// <summary>
		/// Far alignment right-aligns each label, centred vertically, on a single line, with an
		/// ellipsis when the text does not fit.
		/// </summary>
		private StringFormat CreateDefaultFormat()
		{
			StringFormat objFormat = StringFormatUtility.CreateTypographic();
			
			objFormat.Alignment = StringAlignment.Far;
			objFormat.LineAlignment = StringAlignment.Center;
			objFormat.Trimming = StringTrimming.EllipsisCharacter;
			
			objFormat.FormatFlags = StringFormatFlags.NoWrap;
			
			return objFormat;
		}
		
		/// <summary>
		/// Repaints the whole control rather than one row. INVALID_ITEM is rejected with an
		/// exception, so callers check for it first.
		/// </summary>
		private void Invalidate(Int32 intItem)
		{
			if ( intItem == INVALID_ITEM )
			{
				throw new ArgumentNullException("intItem");
			}
			
			Invalidate();
		}
		
		/// <summary>
		/// Runs on every mouse move, even when the row is unchanged. The cursor becomes a hand only
		/// while it is over an item.
		/// </summary>
		private void DoHover(Int32 intItem)
		{
			if ( Hover != INVALID_ITEM )
			{
				Invalidate(Hover);
			}
			
			Hover = intItem;
			
			if ( Hover != INVALID_ITEM )
			{
				Invalidate(Hover);
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Default;
			}
		}
		
		/// <summary>
		/// Example: Y = 95 becomes 85 after the margin, and 85 / 40 gives row 2. Integer division
		/// truncates toward zero, so points inside the top margin also give row 0. Rows past the
		/// last item give INVALID_ITEM.
		/// </summary>
		private Int32 HitTest(Point pntLocation)
		{
			pntLocation.Y -= ITEM_BORDER_WIDTH;
			
			if ( Items.Count > 0 )
			{
				Int32 intHover = pntLocation.Y / ITEM_HEIGHT;
				
				if ( intHover >= 0 && intHover < Items.Count )
				{
					return intHover;
				}
			}
			
			return INVALID_ITEM;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			
			Int32 intHover = HitTest(e.Location);
			DoHover(intHover);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			
			Int32 intHover = HitTest(e.Location);
			
			if ( intHover != INVALID_ITEM )
			{
				// Releasing any mouse button over a row selects it; releasing it elsewhere leaves
				// the selection unchanged.
				SelectedIndex = intHover;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			
			// Clears the hover highlight and restores the default cursor.
			DoHover(INVALID_ITEM);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			
			Graphics objToggleGraphics = e.Graphics;
			
			objToggleGraphics.TextRenderingHint = TextRenderingHint.SystemDefault;
			
			Rectangle objClientRect = ClientRectangle;
			
			Font objTextFont = this.Font;
			
			using ( StringFormat objTextFormat = CreateDefaultFormat() )
			using ( Brush objTextBrush = new SolidBrush(this.ForeColor) )
			using ( Brush objHotTextBrush = new SolidBrush(RED_COLOR) )
			{
				// y is the top of the current row. Rows stack downward from the 10 pixel margin,
				// one ITEM_HEIGHT each.
				Int32 y = ITEM_BORDER_WIDTH;
				
				for ( Int32 i = 0; i < Items.Count; ++i )
				{
					String strText = Items[i].Text;
					
					Boolean
						bSelected = (i == SelectedIndex),
						bHot = (i == Hover);
					
					
					if ( bSelected )
					{
						// The highlight starts past the left margin and leaves one pixel at top
						// and bottom for the border lines drawn at y and y + ITEM_HEIGHT.
						RectangleF objHighlightRect = new RectangleF(
							objClientRect.Left + ITEM_BORDER_WIDTH,
							y + 1,
							objClientRect.Width - ITEM_BORDER_WIDTH,
							ITEM_HEIGHT - 2);
						
						using ( LinearGradientBrush objHighlightBrush = new LinearGradientBrush(objHighlightRect, Color.Transparent, Color.White, LinearGradientMode.Horizontal) )
						{
							objHighlightBrush.WrapMode = WrapMode.TileFlipX;
							
							objToggleGraphics.FillRectangle(objHighlightBrush, objHighlightRect);
						}
						
						using ( LinearGradientBrush objHighlightBorderBrush = new LinearGradientBrush(objHighlightRect, Color.Transparent, RED_COLOR, LinearGradientMode.Horizontal) )
						{
							objHighlightBorderBrush.WrapMode = WrapMode.TileFlipX;
							
							RectangleF objTopBorder = new RectangleF(
								objClientRect.Left + ITEM_BORDER_WIDTH,
								y,
								objClientRect.Width - ITEM_BORDER_WIDTH,
								1);
							
							objToggleGraphics.FillRectangle(objHighlightBorderBrush, objTopBorder);
							
							RectangleF objBottomBorder = new RectangleF(
								objTopBorder.Left,
								y + ITEM_HEIGHT,
								objTopBorder.Width,
								objTopBorder.Height);
							
							objToggleGraphics.FillRectangle(objHighlightBorderBrush, objBottomBorder);
						}
					}
					
					if ( bSelected || bHot )
					{
						// The arrow is 5 by 10 pixels, ends 10 pixels from the right edge and is
						// centred in the row: its top is y + 20 - 5 = y + 15.
						Rectangle objPointerRect = new Rectangle(
							objClientRect.Right - ITEM_ARROW_WIDTH - ITEM_BORDER_WIDTH,
							y + ( ITEM_HEIGHT / 2 - ITEM_ARROW_HEIGHT / 2 ),
							ITEM_ARROW_WIDTH,
							ITEM_ARROW_HEIGHT);
						
						TriangleUtility.PaintTriangle(
							objToggleGraphics,
							objPointerRect,
							ETriangleDirection.Left,
							objHotTextBrush,
							null,
							null,
							null);
					}
					
					
					// The text box ends 20 pixels before the right edge, so right-aligned text
					// stays clear of the arrow.
					RectangleF objTextRect = new RectangleF(
						objClientRect.Left,
						y,
						objClientRect.Right - ITEM_BORDER_WIDTH * 2,
						ITEM_HEIGHT);
					
					Brush objBrush = ( bSelected || bHot ) ? objHotTextBrush : objTextBrush;
					
					objToggleGraphics.DrawString(strText, objTextFont, objBrush, objTextRect, objTextFormat);
					
					y += ITEM_HEIGHT;
				}
			}
			
			if ( ShowTopBorder )
			{
				Rectangle objBorderRect = new Rectangle(
					objClientRect.Left + ITEM_BORDER_WIDTH,
					0,
					objClientRect.Width - ITEM_BORDER_WIDTH,
					1);
				
				using ( LinearGradientBrush objBorderBrush = new LinearGradientBrush(objBorderRect, Color.Transparent, RED_COLOR, LinearGradientMode.Horizontal) )
				using ( Pen objBorderPen = new Pen(objBorderBrush) )
				{
					objToggleGraphics.DrawLine(objBorderPen, objBorderRect.Location, new Point(objBorderRect.Right, objBorderRect.Top));
				}
			}
			
			
			using ( Pen objPen = new Pen(RED_COLOR, 1.0F) )
			{
				Int32 intRight = objClientRect.Right - 1;
				
				// The right edge line leaves a gap beside the selected row. Example: SelectedIndex
				// 2 gives intSelectedTop = 10 + 2 * 40 = 90, so the line is drawn from 0 to 90 and
				// from 130 to the bottom. With no selection or no items, it runs the full height.
				if ( SelectedIndex >= 0 && Items.Count > 0 )
				{
					Int32 intSelectedTop = ITEM_BORDER_WIDTH + SelectedIndex * ITEM_HEIGHT;
			
					objToggleGraphics.DrawLine(objPen, new Point(intRight, 0), new Point(intRight, intSelectedTop));
					objToggleGraphics.DrawLine(objPen, new Point(intRight, intSelectedTop + ITEM_HEIGHT), new Point(intRight, objClientRect.Bottom));
				}
				else
				{
					objToggleGraphics.DrawLine(objPen, new Point(intRight, 0), new Point(intRight, objClientRect.Bottom));
				}
			}
		}

		/// <summary>
		/// The item is already in Items when this runs. An unselected panel selects item 0.
		/// Inserting at or before the selection moves the selection up by one so the same item
		/// stays selected: with item 0 selected, inserting at 0 to make two items gives
		/// SelectedIndex 1. The Count check keeps the first item of an empty panel at index 0.
		/// </summary>
		internal void ItemInserted(Int32 intIndex, TogglePanelItem objItem)
		{
			Invalidate();
			
			if ( SelectedIndex == INVALID_ITEM )
			{
				SelectedIndex = 0;
			}
			else if ( intIndex <= SelectedIndex && Items.Count > 1 )
			{
				++SelectedIndex;
			}
		}

		internal void ItemRemoved(Int32 intIndex)
		{
			// Items before the selection shift it down so the same item stays selected; removing
			// the selected item itself keeps the index, which then names the next item, or the
			// new last item when it was the last.
			if ( intIndex < SelectedIndex )
			{
				--SelectedIndex;
			}
			else if ( SelectedIndex >= Items.Count )
			{
				// On a panel that has just been emptied, this gives INVALID_ITEM (-1).
				SelectedIndex = Items.Count - 1;
			}
			
			Invalidate();
		}
	}
}
