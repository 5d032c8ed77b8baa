/*
 * ColoredTabControl draws a tab control whose headers sit in a row of equal ItemSize cells,
 * shifted right by TabOffset and down by ShadowSize. Below the headers runs a strip TOP_BORDER
 * high, filled with the selected page's TabBackColor, and under that is the page area. A soft
 * shadow is painted around the page area and the headers. GetTabRect and DisplayRectangle both
 * work from ItemSize, TOP_BORDER and ShadowSize, so the header cells, the strip and the page area
 * meet without gaps. Painting runs from OnPaintBackground to DrawControl and then to DrawTab for
 * each page. Every drawing call uses one RectangleShadow that is built lazily from the four shadow
 * properties; changing any of those properties disposes the shadow, so the next paint rebuilds it.
 */
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	[
	System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.TabControl))
	]
	public sealed class ColoredTabControl : TabControlBase
	{
		/// <summary>
		/// This is the height of the colored strip between the headers and the page area; inactive
		/// headers are also shortened from the top by this amount.
		/// </summary>
		private const int TOP_BORDER = 10;
		private const int SIDE_BORDER = 0;
		private const int SHADOW_SIZE = 15;

		private static readonly System.Drawing.Size DEFAULT_ITEM_SIZE = new System.Drawing.Size(150, 50);

		private int m_intTabOffset = 0;

		private RectangleShadow m_objShadow = null;
		private int m_intShadowFromOpacity = 0;
		private int m_intShadowSize = SHADOW_SIZE;
		private System.Drawing.Color m_crShadowColor = System.Drawing.Color.Black;
		private int m_intShadowToOpacity = 100;

		public ColoredTabControl ()
		{
			this.ItemSize = this.DefaultItemSize;
		}

		[
		System.ComponentModel.DefaultValue(SHADOW_SIZE)
		]
		public int ShadowSize
		{
			get
			{
				return m_intShadowSize;
			}
			set
			{
				if ( m_intShadowSize != value )
				{
					m_intShadowSize = value;
					CreateShadow();
				}
			}
		}

		public System.Drawing.Color ShadowColor
		{
			get
			{
				return m_crShadowColor;
			}
			set
			{
				if ( m_crShadowColor != value )
				{
					m_crShadowColor = value;
					CreateShadow();
				}
			}
		}

		public int ShadowFromOpacity
		{
			get
			{
				return m_intShadowFromOpacity;
			}
			set
			{
				if ( m_intShadowFromOpacity != value )
				{
					m_intShadowFromOpacity = value;
					CreateShadow();
				}
			}
		}

		public int ShadowToOpacity
		{
			get
			{
				return m_intShadowToOpacity;
			}
			set
			{
				if ( m_intShadowToOpacity != value )
				{
					m_intShadowToOpacity = value;
					CreateShadow();
				}
			}
		}

		/// <summary>
		/// The old shadow is disposed here, and the Shadow getter builds the new one from the
		/// current values. Layout is redone because ShadowSize feeds DisplayRectangle and
		/// GetTabRect.
		/// </summary>
		private void CreateShadow ()
		{
			if ( m_objShadow != null )
			{
				m_objShadow.Dispose();
				m_objShadow = null;
			}
			PerformLayout();
			Invalidate();
		}

		private RectangleShadow Shadow
		{
			get
			{
				if ( m_objShadow == null )
				{
					m_objShadow = new RectangleShadow(ShadowSize, ShadowColor, ShadowFromOpacity, ShadowToOpacity);
				}
				return m_objShadow;
			}
		}

		public int TabOffset
		{
			get
			{
				return m_intTabOffset;
			}
			// Negative offsets are clamped to 0. ItemSize is read before OnResize and assigned
			// again after it, so the item size ends up as it was, whatever the resize does.
			set
			{
				if ( value < 0 )
				{
					value = 0;
				}

				System.Drawing.Size tagItemSize = this.ItemSize;
				
				m_intTabOffset = value;
				OnResize(System.EventArgs.Empty);
				
				this.ItemSize = tagItemSize;
			}
		}
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			System.Drawing.Graphics objGraphics = e.Graphics;

			PrepareGraphics(objGraphics);
			DrawControl(objGraphics);
		}

		public override System.Drawing.Size DefaultItemSize
		{
			get
			{
				return DEFAULT_ITEM_SIZE;
			}
		}

		public override System.Type TabPageType
		{
			get
			{
				return typeof(ColoredTabPage);
			}
		}

		/// <summary>
		/// The page area starts below the headers plus the strip and is inset by ShadowSize on
		/// every side. For example, with a 400x300 client area, ItemSize 150x50 and ShadowSize 15:
		/// Y = 60 + 15 = 75, X = 15, Width = 400 - 30 = 370 and Height = 300 - 60 - 30 = 210.
		/// </summary>
		public override System.Drawing.Rectangle DisplayRectangle
		{
			get
			{
				System.Drawing.Rectangle drTab = this.ClientRectangle;
				System.Drawing.Size sizeTab = this.ItemSize;
				int intTopTabHeight = sizeTab.Height + TOP_BORDER;
				int intShadowSize = ShadowSize;
				drTab.Y += intTopTabHeight;
				drTab.Height -= intTopTabHeight;
				drTab.Width -= intShadowSize * 2;
				drTab.Height -= intShadowSize * 2;
				drTab.Y += intShadowSize;
				drTab.X += intShadowSize;
				return drTab;
			}
		}

		/// <summary>
		/// Every tab has the same size, so tab i starts i widths to the right. With ShadowSize 15,
		/// TabOffset 0 and a width of 150, tab 2 is at (315, 15) with size 150x50. SIDE_BORDER adds
		/// nothing while it is 0.
		/// </summary>
		public override System.Drawing.Rectangle GetTabRect(int intTab)
		{
			System.Drawing.Size sizeTab = this.ItemSize;
			int intOffsetShadow = ShadowSize;
			int intX = SIDE_BORDER;
			return new System.Drawing.Rectangle(intOffsetShadow + intX + TabOffset + intTab * sizeTab.Width, intOffsetShadow, sizeTab.Width, sizeTab.Height);
		}

		private void DrawControl(System.Drawing.Graphics objGraphics)
		{
			if ( objGraphics == null )
			{
				throw new System.ArgumentNullException("objGraphics");
			}

			System.Drawing.Rectangle drTabControl = this.ClientRectangle;
			int intOffsetShadow = ShadowSize;
			// This is the strip rectangle: it runs from just below the headers (15 + 50 = 65 in
			// the example above) for TOP_BORDER pixels, ending where DisplayRectangle begins.
			System.Drawing.Rectangle drSelectedTabPage = new System.Drawing.Rectangle(intOffsetShadow, intOffsetShadow + this.ItemSize.Height, drTabControl.Width - (intOffsetShadow * 2), TOP_BORDER);

			if ( this.TabPages.Count > 0 )
			{
				ColoredTabPage objSelectedTab = this.SelectedTab as ColoredTabPage;
				// HotPink is the fill used when the selected page is not a ColoredTabPage.
				System.Drawing.Brush objSelectedTabBrush = new System.Drawing.SolidBrush(objSelectedTab != null ? objSelectedTab.TabBackColor : System.Drawing.Color.HotPink);
				objGraphics.FillRectangle(objSelectedTabBrush, drSelectedTabPage);
				objSelectedTabBrush.Dispose();
			}

			// This shadow covers the strip and the page area down to the bottom edge. The XOR
			// removes only the top edge, where the headers attach.
			Shadow.Paint(objGraphics, new System.Drawing.RectangleF(0, drSelectedTabPage.Top, drTabControl.Width, drTabControl.Height - drSelectedTabPage.Top), (EPaintShadowOptions.All ^ EPaintShadowOptions.Top));

			//draw the tags
			System.Drawing.Rectangle drTotalTabs = new System.Drawing.Rectangle();
			// The union is only used for its Right edge, which is where the header row ends.
			for ( int intTab = 0 ; intTab < this.TabPages.Count ; ++intTab )
			{
				DrawTab(objGraphics, intTab);
				drTotalTabs = System.Drawing.Rectangle.Union(drTotalTabs, GetTabRect(intTab));
			}

			// This shadow fills the empty space from the right end of the last header to the
			// control's right edge, just above the strip, with its left and bottom edges shaded.
			Shadow.Paint(objGraphics, new System.Drawing.RectangleF(drTotalTabs.Right, (drSelectedTabPage.Top - intOffsetShadow), (drTabControl.Width - drTotalTabs.Right), intOffsetShadow), (EPaintShadowOptions.Left | EPaintShadowOptions.Bottom));
		}

		private void DrawTab(System.Drawing.Graphics objGraphics, int intIndex)
		{
			if ( objGraphics == null )
			{
				throw new System.ArgumentNullException("objGraphics");
			}

			// The header rectangle is fetched twice: drTab is changed by the drawing code, and
			// drLabel keeps a float copy for placing the text.
			TabPageBase currentTabPage = this.TabPages[intIndex];
			System.Drawing.Rectangle drTab = this.GetTabRect(intIndex);
			System.Drawing.RectangleF drLabel = (System.Drawing.RectangleF)this.GetTabRect(intIndex);
			bool bSelected = (intIndex == this.SelectedIndex);

			//adjust for the shadow
			int intOffsetShadow = ShadowSize;

			ColoredTabPage objColoredTage = currentTabPage as ColoredTabPage;
			// The selected header is filled solid and gets a shadow on its top, top-left and
			// top-right. The shadow rectangle is widened by ShadowSize on both sides and raised by
			// ShadowSize.
			if ( bSelected )
			{
				if ( objColoredTage != null )
				{
					System.Drawing.Brush objActiveTabBrush = new System.Drawing.SolidBrush(objColoredTage.TabBackColor);
					objGraphics.FillRectangle(objActiveTabBrush, drTab);
					objActiveTabBrush.Dispose();
				}
				Shadow.Paint(objGraphics, new System.Drawing.Rectangle(drTab.Left - intOffsetShadow, drTab.Top - intOffsetShadow, drTab.Width += intOffsetShadow * 2, drTab.Height += intOffsetShadow), (EPaintShadowOptions.TopLeft | EPaintShadowOptions.Top | EPaintShadowOptions.TopRight));
			}
			else
			{
				System.Drawing.Rectangle drTabShade = drTab;
				System.Drawing.Rectangle drInactiveTabBackBounds;
				System.Drawing.Brush objInactiveTabBrush;

				// Inactive headers are drawn as a slightly smaller shade. For tab 1 at (165, 15,
				// 150, 50), the shade becomes (166, 25, 149, 39), and it is one pixel narrower
				// again if the tab sits directly left of the selected one.
				--drTabShade.Height;
				if ( intIndex > 0 )
				{
					++drTabShade.X;
					--drTabShade.Width;
				}

				//move forward if it is the last in the chain before the selected one
				if ( (intIndex + 1) == this.SelectedIndex )
				{
					--drTabShade.Width;
				}

				drTabShade.Height -= TOP_BORDER;
				drTabShade.Y += TOP_BORDER;
				drLabel.Height -= TOP_BORDER;
				drLabel.Y += TOP_BORDER;

				//draw the tab (label/button header)
				objInactiveTabBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, System.Drawing.Color.White));
				objGraphics.FillRectangle(objInactiveTabBrush, drTabShade);
				objInactiveTabBrush.Dispose();
				drInactiveTabBackBounds = new System.Drawing.Rectangle(drTab.Left, (drTab.Bottom - intOffsetShadow), drTab.Width, intOffsetShadow);
				// Only the first tab gets the extra corner shadow, painted from x 0 in the
				// ShadowSize margin left of the header row.
				if ( intIndex == 0 )
				{
					Shadow.Paint(objGraphics, new System.Drawing.Rectangle(0, drTab.Bottom - intOffsetShadow, intOffsetShadow, intOffsetShadow), EPaintShadowOptions.BottomRight);
				}
				Shadow.Paint(objGraphics, drInactiveTabBackBounds, EPaintShadowOptions.Bottom);
			}

			using ( System.Drawing.StringFormat objSP = StringFormatUtility.CreateTypographic() )
			{
				System.Drawing.Color clrTabText;
				System.Drawing.FontStyle eFontStyle;
				System.Drawing.Brush objTextBrush;

				objSP.Alignment = System.Drawing.StringAlignment.Center;
				objSP.LineAlignment = System.Drawing.StringAlignment.Center;

				// Only a selected ColoredTabPage uses its TabForeColor. Every other header is
				// drawn in black, and only the selected one is bold.
				clrTabText = (bSelected && objColoredTage != null) ? objColoredTage.TabForeColor : System.Drawing.Color.Black;
				eFontStyle = bSelected ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;

				objTextBrush = new System.Drawing.SolidBrush(clrTabText);
				using ( System.Drawing.Font objNewFont = new System.Drawing.Font(this.Font, eFontStyle) )
				{
					objGraphics.DrawString(currentTabPage.Text, objNewFont, objTextBrush, drLabel, objSP);
				}
				objTextBrush.Dispose();
			}
		}

		/// <summary>
		/// Only the cached shadow is owned here; it is released before the base control is
		/// disposed.
		/// </summary>
		protected override void Dispose (bool bIsDisposing)
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					if ( m_objShadow != null )
					{
						m_objShadow.Dispose();
						m_objShadow = null;
					}
				}
			}
			base.Dispose (bIsDisposing);
		}

	}

}
