/*
 * A page that stacks its items in one column in the left half and scales an optional logo into the
 * right half, with a vertical gradient separator down the middle. Recalculate does the layout; it
 * runs on initialization, resize, child changes and property changes, and it measures each item
 * and centres the stack vertically. A HoverManager created in Initialize tracks the hovered and
 * selected items. Mouse movement updates it and the cursor, a left click or Return raises the
 * menu's ItemClick, and Tab, Down and Up cycle the selection.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Drawing.Effects;
using Privivan.Windows;
using Privivan.Ui;

namespace Privivan.Ui.Forms {
	public class WizardMenuMainPage : WizardMenuPage {

		public WizardMenuMainPage() {
			if (this.WizardMenu == null) { }
			// The base Font is not set until Initialize, so the title font stays null here and
			// Initialize derives a bold one from the menu font.
			if (this.m_fntTitle == null) { this.m_fntTitle = this.Font; }
		}

		/// <summary>
		/// A change in item count changes the stack height, so the layout is redone.
		/// </summary>
		protected override void OnChildAdded(UIElement.ChildAddedEventArgs e) {
			base.OnChildAdded(e);
			this.Recalculate();
			this.Invalidate();
		}
		protected override void OnChildRemoved(UIElement.ChildRemovedEventArgs e) {
			base.OnChildRemoved(e);
			this.Recalculate();
			this.Invalidate();
		}

		private HoverManager m_objHoverManager = null;
		/// <summary>
		/// A bold title font is created only when none was assigned. base.Initialize calls
		/// OnResize, and therefore Recalculate, before the HoverManager exists; this works because
		/// Recalculate does not use it. Re-initializing replaces the HoverManager and drops its
		/// selection.
		/// </summary>
		internal override void Initialize(RectangleF rcBounds, WizardMenu.PaintInfo piPaint) {
			if (m_fntTitle == null) {
				m_fntTitle = new Font(piPaint.m_fntFont, FontStyle.Bold);
			}

			base.Initialize(rcBounds, piPaint);

			m_objHoverManager = new HoverManager(this.GetEffectManager(), WizardMenuItem.ITEM_MIN_ALPHA, WizardMenuItem.ITEM_MAX_ALPHA, WizardMenuItem.ITEM_STEP_OUT_ALPHA, WizardMenuItem.ITEM_STEP_IN_ALPHA, 20);
		}

		private Font m_fntTitle = null;

		#region ImageList
		/// <summary>
		/// These setters call Refresh because the image size and the logo change the measured
		/// layout.
		/// </summary>
		private ImageList m_ilImageList = null;
		public ImageList ImageList {
			get { return m_ilImageList; }
			set { m_ilImageList = value; this.Refresh(); }
		}
		#endregion

		#region Logo
		private Image m_imgLogo = null;
		public Image Logo {
			get { return m_imgLogo; }
			set { m_imgLogo = value; this.Refresh(); }
		}
		#endregion

		#region TitleFont
		public Font TitleFont {
			get { return m_fntTitle; }
			set { m_fntTitle = value; this.Refresh(); }
		}
		#endregion

		/// <summary>
		/// Recalculate runs before Invalidate so the repaint uses the new item bounds.
		/// </summary>
		public override void Refresh() {
			this.Recalculate();
			this.Invalidate();
			base.Refresh();
		}

		/// <summary>
		/// The separator is 2 pixels wide and centred, so a width of 776 puts it at x 387, fading
		/// from transparent at both ends to WhiteSmoke in the middle. Each item is drawn at its own
		/// origin, highlighted when it is the hover manager's selected item, and the logo is drawn
		/// after the items.
		/// </summary>
		internal override void OnPaint(Graphics gDraw, WizardMenu.PaintInfo piPaint) {

			StringFormat sfFormat = StringFormatUtility.CreateTypographic();

			WizardMenuItem.PrepareGraphics(gDraw);

			Rectangle rcSeparator = new Rectangle((int)(this.ClientRectangle.Width / 2f - 1), 0, 2, (int)this.ClientRectangle.Height);
			WizardMenu.FillLinearGradientRect(gDraw, rcSeparator, LinearGradientMode.Vertical, Color.Transparent, Color.WhiteSmoke);

			foreach (WizardMenuItem miItem in this.Items) {
				RectangleF rcBounds = miItem.Bounds;

				// Translate for simpler painting
				gDraw.TranslateTransform(rcBounds.X, rcBounds.Y);

				miItem.OnPaint(gDraw, (miItem == this.m_objHoverManager.SelectedItem), piPaint.m_crDark, m_fntTitle, this.Font, sfFormat, this.m_ilImageList);

				// Retranslate
				gDraw.TranslateTransform(-rcBounds.X, -rcBounds.Y);
			}

			if (this.m_imgLogo != null) {
				gDraw.DrawImage(this.m_imgLogo, this.m_rcLogoRect);
			}

			base.OnPaint(gDraw, piPaint);
		}


		protected internal override void OnResize(EventArgs e) {
			base.OnResize(e);
			this.Recalculate();
		}

		private Rectangle m_rcLogoRect = Rectangle.Empty;
		/// <summary>
		/// Returns early until the page is initialized and has items. Items are measured against a
		/// zone of half the width minus 101, which is 287 for a width of 776. The logo keeps its
		/// natural size when the scale factor from ScaleToMaximumF is at least 1 and is shrunk by
		/// that factor otherwise, then centred in the right-hand zone that starts 10 pixels past
		/// the middle.
		/// </summary>
		private void Recalculate() {
			if (!this.IsInitialized) { return; }
			if (this.Items.Count == 0) { return; }

			SizeF sfZoneSize = new SizeF(ClientSize.Width / 2f - 100f - 1, ClientSize.Height);

			if (this.m_imgLogo != null) {

				SizeF sfLogoZone = new SizeF(ClientSize.Width / 2f - 20f, ClientSize.Height - 20f);

				float fltLogoScale = ScaleUtility.ScaleToMaximumF(this.m_imgLogo.Size, ref sfLogoZone);
				if (fltLogoScale >= 1) {
					this.m_rcLogoRect = new Rectangle(new Point(0, 0), this.m_imgLogo.Size);
				} else {
					this.m_rcLogoRect = new Rectangle(0, 0, (int)(this.m_imgLogo.Width * fltLogoScale), (int)(this.m_imgLogo.Height * fltLogoScale));
				}

				this.m_rcLogoRect.Offset((int)(ClientSize.Width / 2f + 10 + (sfLogoZone.Width - this.m_rcLogoRect.Width) / 2), (int)(10 + (sfLogoZone.Height - this.m_rcLogoRect.Height) / 2));
			}

			// Total height is the sum of the item heights plus 20 between items, with the trailing
			// gap removed; three 60-high items give 220. In a 347-high client that leaves 127
			// free, so the stack starts at y 63.5. When the items overflow, the stack starts at 0
			// and the overflow is passed as the vertical scroll margin.
			int intTotalHeight = 0;
			using (StringFormat sfFormat = StringFormatUtility.CreateTypographic()) {
				using (Graphics gMeasure = this.CreateGraphics()) {
					WizardMenuItem.PrepareGraphics(gMeasure);

					SizeF sfImageSize = (this.m_ilImageList != null) ? new SizeF(this.m_ilImageList.ImageSize.Width, this.m_ilImageList.ImageSize.Height) : new SizeF();
					foreach (WizardMenuItem miItem in this.Items) {
						SizeF sfMenuItemSize = miItem.Measure(gMeasure, m_fntTitle, this.Font, sfFormat, sfZoneSize, m_ilImageList, sfImageSize);
						intTotalHeight += (int)sfMenuItemSize.Height + 20;
					}
					intTotalHeight -= 20;

					int intFreeHeight = (int)(ClientSize.Height - intTotalHeight);
					float fltOffsetX = 100f;
					float fltOffsetY = intFreeHeight / 2f;
					if (fltOffsetY < 0) { fltOffsetY = 0; }

					this.SetScrollMargins(0, Math.Max(-intFreeHeight, 0));

					// The offset is added to whatever location each item's bounds hold after
					// Measure, and each following item starts 20 pixels below the previous one.
					foreach (WizardMenuItem miItem in this.Items) {
						RectangleF rcBounds = miItem.Bounds;
						rcBounds.Offset(fltOffsetX, fltOffsetY);
						miItem.SetBounds(rcBounds, false);
						fltOffsetY += rcBounds.Height + 20;
					}
				}
			}
		}

		/// <summary>
		/// Shows the hand cursor when the hover manager returns true for the item under the
		/// pointer, and the default cursor otherwise.
		/// </summary>
		protected internal override void OnMouseMove(MouseEventArgs e) {
			WizardMenuItem miHoverItem = HitTestItems(e.Location);
			if (this.m_objHoverManager.OnMouseMove(miHoverItem)) {
				this.SetCursor(Cursors.Hand);
			} else {
				this.SetCursor(Cursors.Default);
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Only a left-button press on an item raises ItemClick.
		/// </summary>
		protected internal override void OnMouseDown(MouseEventArgs e) {
			WizardMenuObject miClickedItem = HitTestItems(e.Location);
			if ((miClickedItem != null) && (e.Button == MouseButtons.Left)) {
				this.OnItemClick(miClickedItem);
			}
			base.OnMouseDown(e);
		}

		protected internal override void OnMouseLeave(EventArgs e) {
			this.m_objHoverManager.OnMouseLeave();
			this.SetCursor(Cursors.Default);
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Return activates the selected item, or the hovered item if none is selected. Tab and
		/// Down move forward and wrap, so with no selection (-1) they go to 0, and with three items
		/// they go from 2 to 0. Up does nothing without a selection and wraps from 0 to Count - 1.
		/// </summary>
		protected internal override void OnKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.Return:
					if (this.m_objHoverManager.SelectedItem != null) {
						this.OnItemClick((WizardMenuItem)this.m_objHoverManager.SelectedItem);
					} else if (this.m_objHoverManager.HoverItem != null) {
						this.OnItemClick((WizardMenuItem)this.m_objHoverManager.HoverItem);
					}
					break;
				case Keys.Tab:
				case Keys.Down:
					int intNextIndex = this.SelectedIndex;
					if (intNextIndex >= -1) {
						if (intNextIndex + 1 < this.Items.Count) {
							this.SelectedIndex = intNextIndex + 1;
						} else {
							this.SelectedIndex = 0;
						}
					}
					this.Invalidate();
					break;
				case Keys.Up:
					int intPrevIndex = this.SelectedIndex;
					if (intPrevIndex >= 0) {
						if (intPrevIndex - 1 >= 0) {
							this.SelectedIndex = intPrevIndex - 1;
						} else {
							this.SelectedIndex = this.Items.Count - 1;
						}
					}
					break;
			}
			base.OnKeyDown(e);
		}

		public int SelectedIndex {
			get { return this.GetSelectedIndex(); }
			set { this.SetSelectedIndex(value); }
		}

		/// <summary>
		/// Returns -1 when the hover manager has no selected item.
		/// </summary>
		private int GetSelectedIndex() {
			if (this.m_objHoverManager.SelectedItem != null) {
				return this.Items.IndexOf((WizardMenuItem)this.m_objHoverManager.SelectedItem);
			} else {
				return -1;
			}
		}

		/// <summary>
		/// Throws for any index outside 0 to Count - 1, so callers must check the range first.
		/// </summary>
		private void SetSelectedIndex(int index) {
			if ((index < 0) || (index >= this.Items.Count)) { throw new ArgumentOutOfRangeException("index"); }
			WizardMenuItem miSelectedItem = (WizardMenuItem)this.Items[index];
			this.m_objHoverManager.SetSelectedItem(miSelectedItem);
		}
	}
}
