/*
 * Base class for pages hosted by WizardMenu. It keeps the menu font handed over at Initialize and
 * forwards invalidation, cursor, graphics and item-click requests to the owning menu through the
 * WizardMenu property. The menu's SetSelectedPage raises Show and Hide, each passing the page
 * being shown first and the page being hidden second.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing.Effects;
using Privivan.Ui;

namespace Privivan.Ui.Forms {
	/// <summary>
	/// Arguments are the page being shown and then the page being hidden; either can be null when
	/// nothing is selected on that side.
	/// </summary>
	public delegate void WizardMenuPageShowHideEventHandler(WizardMenuPage mpShowPage, WizardMenuPage mpHidePage);

	public abstract class WizardMenuPage : WizardMenuObject {

		public WizardMenuPage() { }

		private Font m_fntFont = null;
		/// <summary>
		/// The font is stored before base initialization, and OnResize then runs so subclasses lay
		/// out with the final bounds and font.
		/// </summary>
		internal override void Initialize(RectangleF rcBounds, WizardMenu.PaintInfo piPaint) {
			m_fntFont = piPaint.m_fntFont;
			base.Initialize(rcBounds, piPaint);
			this.OnResize(EventArgs.Empty);
		}

		protected WizardMenu WizardMenu {
			get { return null; }
		}

		public Font Font {
			get { return m_fntFont; }
			set { m_fntFont = value; }
		}

		/// <summary>
		/// Throws when there is no owning menu; otherwise the menu applies the cursor only if this
		/// page is selected.
		/// </summary>
		protected void SetCursor(Cursor crCursor) {
			WizardMenu wmMenu = this.WizardMenu;
			if (wmMenu == null) { throw new ApplicationException("Invalid wizard menu!"); }

			wmMenu.SetPageCursor(this, crCursor);
		}

		protected Graphics CreateGraphics() {
			return this.WizardMenu.CreateGraphics();
		}

		/// <summary>
		/// Does nothing when there is no owning menu, whereas the rectangle overload throws in that
		/// case.
		/// </summary>
		public override void Invalidate() {
			WizardMenu wmMenu = this.WizardMenu;
			if (wmMenu != null) {
				wmMenu.InvalidatePage(this);
			}
		}

		/// <summary>
		/// The rectangle is page-relative; the menu shifts it into control coordinates.
		/// </summary>
		public void Invalidate(RectangleF rcInvalidate) {
			WizardMenu wmMenu = this.WizardMenu;
			if (wmMenu == null) { throw new ApplicationException("Invalid wizard menu!"); }
			wmMenu.InvalidatePage(this, rcInvalidate);
		}

		public void SetScrollMargins(int intMarginX, int intMarginY) {
			this.Invalidate();
		}

		protected void OnItemClick(WizardMenuObject miItem) {
			WizardMenu wmMenu = this.WizardMenu;
			if (wmMenu == null) { throw new ApplicationException("Invalid wizard menu!"); }
			wmMenu.OnItemClick(this, miItem);
		}

		[field: NonSerialized]
		public event WizardMenuPageShowHideEventHandler Show;
		/// <summary>
		/// Called by SetSelectedPage before the menu's selection field changes.
		/// </summary>
		protected internal void OnShow(WizardMenuPage mpHidePage) {
			if (Show != null) { Show(this, mpHidePage); }
		}

		[field: NonSerialized]
		public event WizardMenuPageShowHideEventHandler Hide;
		protected internal void OnHide(WizardMenuPage mpShowPage) {
			if (Hide != null) { Hide(mpShowPage, this); }
		}
	}
}
