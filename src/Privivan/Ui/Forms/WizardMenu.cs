/*
 * A custom-drawn control that hosts a document of wizard pages. It paints a header band, a
 * gradient body and a footer band behind the pages, and sends mouse and key input to the selected
 * page. Pages arrive through the document, which is created on first use. Its ChildAdded handler
 * initializes each page with the body rectangle and a paint snapshot and selects the first page
 * added. Its ChildRemoved handler clears the selection when the selected page goes. OnLayout keeps
 * every page's bounds equal to the area between the header and footer, and OnPaint clips and
 * translates the Graphics so each page draws in its own coordinates; pages call back through
 * InvalidatePage, SetPageCursor and OnItemClick to turn page-relative requests into control
 * repaints, cursor changes and the ItemClick event.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Drawing.Effects;
using Privivan.Windows;

namespace Privivan.Ui.Forms {
	/// <summary>
	/// Signature of ItemClick: the menu raising it, the page that holds the item, and the clicked
	/// item.
	/// </summary>
	public delegate void WizardMenuItemClickHandler(WizardMenu wmMenu, WizardMenuPage mpPage, WizardMenuObject miItem);

	[DefaultEvent("ItemClick")]
	public class WizardMenu : DisposableUserControl {

		/// <summary>
		/// Pixel heights reserved at the top and bottom; both the page area and the background
		/// layout subtract them, so a 447-high control leaves 347 for pages.
		/// </summary>
		private const int HEADER_HEIGHT = 50;
		private const int FOOTER_HEIGHT = 50;

		/// <summary>
		/// Default body colors: light is the centre of the radial highlight and middle is the base
		/// fill in FillGradientRect; the header and footer use COLOR_DARK directly rather than the
		/// ColorDark property.
		/// </summary>
		private static readonly Color COLOR_LIGHT = Color.FromArgb(0xc4, 0xda, 0xfa);
		private static readonly Color COLOR_MIDDLE = Color.FromArgb(0x9e, 0xbe, 0xf5);
		private static readonly Color COLOR_DARK = Color.FromArgb(0x52, 0x7f, 0xd0);

		public WizardMenu() {
			InitializeComponent();

			// UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer routes all drawing
			// through OnPaintBackground and OnPaint into an off-screen buffer. Selectable lets the
			// control take focus so key input can reach the selected page. UpdateStyles applies
			// the new styles immediately.
			this.SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.StandardClick |
				ControlStyles.Selectable |
				ControlStyles.UserMouse |
				ControlStyles.StandardDoubleClick |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer,
			true);
			this.UpdateStyles();
		}

		/// <summary>
		/// When true, OnPaintBackground skips the header, body and footer drawing and paints either
		/// what lies behind the control or the plain default background.
		/// </summary>
		private bool m_bTransparentBackground = false;
		public bool TransparentBackground {
			get { return this.m_bTransparentBackground; }
			set { this.SetTransparentBackground(value); }
		}
		private void SetTransparentBackground(bool value) {
			this.m_bTransparentBackground = value;
			this.Invalidate();
		}

		private Color m_crLight = COLOR_LIGHT;
		private Color m_crMiddle = COLOR_MIDDLE;
		private Color m_crDark = COLOR_DARK;

		/// <summary>
		/// Created on first read; assigning a different instance triggers a repaint, while
		/// assigning the same one does nothing.
		/// </summary>
		private ProfessionalColorTable m_objColorTable = null;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ProfessionalColorTable ColorTable {
			get {
				if (this.m_objColorTable == null) {
					this.m_objColorTable = new ProfessionalColorTable();
				}
				return this.m_objColorTable;
			}
			set {
				if (this.m_objColorTable != value) {
					this.m_objColorTable = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Each setter repaints the whole control; pages see the new values because OnPaint builds
		/// a fresh PaintInfo on every paint.
		/// </summary>
		public Color ColorLight { get { return this.m_crLight; } set { this.m_crLight = value; this.Invalidate(); } }
		public Color ColorMiddle { get { return this.m_crMiddle; } set { this.m_crMiddle = value; this.Invalidate(); } }
		public Color ColorDark { get { return this.m_crDark; } set { this.m_crDark = value; this.Invalidate(); } }

		private WizardMenuDocument m_objDocument = null;

		/// <summary>
		/// Throws InvalidCastException if a removed child is not a WizardMenuPage. Removing the
		/// selected page calls its OnHide with a null successor; removing any other page leaves the
		/// selection unchanged.
		/// </summary>
		private void Document_ChildRemoved(object sender, UIElement.ChildRemovedEventArgs e) {
			if ((WizardMenuPage)e.Child == this.SelectedPage) {
				this.SelectedPage = null;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Initialize gives the page the current body rectangle and paint info before it is ever
		/// painted. The first page added while nothing is selected becomes the selected page.
		/// </summary>
		private void Document_ChildAdded(object sender, UIElement.ChildAddedEventArgs e) {
			WizardMenuPage mpPage = (WizardMenuPage)e.Child;
			mpPage.Initialize(this.GetPageBounds(), this.GetPaintInfo());
			if (this.SelectedPage == null) {
				this.SelectedPage = mpPage;
				this.Invalidate();
			}
		}

		private WizardMenuPage m_pSelectedPage = null;

		/// ------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the selected page.
		/// </summary>
		/// <value>The selected page.</value>
		/// ------------------------------------------------------------------------
		public WizardMenuPage SelectedPage {
			get { return this.m_pSelectedPage; }
			set { this.SetSelectedPage(value); }
		}

		[field: NonSerialized]
		public event EventHandler SelectedPageChanged;

		/// <summary>
		/// Fires only after m_pSelectedPage already holds the new page.
		/// </summary>
		public void OnSelectedPageChanged() {
			if (SelectedPageChanged != null) { SelectedPageChanged(this, EventArgs.Empty); }
		}

		/// <summary>
		/// The old page gets OnHide with its successor, then the new page gets OnShow with its
		/// predecessor, and both are invalidated before the field changes, so Show and Hide
		/// handlers still see the old page in SelectedPage. Assigning the page that is already
		/// selected does nothing and raises no event.
		/// </summary>
		public void SetSelectedPage(WizardMenuPage mpPage) {
			if (m_pSelectedPage != mpPage) {
				if (m_pSelectedPage != null) {
					m_pSelectedPage.OnHide(mpPage);
					this.InvalidatePage(m_pSelectedPage);
				}
				if (mpPage != null) {
					mpPage.OnShow(m_pSelectedPage);
					this.InvalidatePage(mpPage);
				}
				m_pSelectedPage = mpPage;
				this.OnSelectedPageChanged();
			}
		}

		public void AnimateSelectPage(WizardMenuPage mpSelectedPage, WizardMenuObject miClickedItem) {
		}

		public WizardMenuDocument Document {
			get { return GetDocument(); }
		}

		/// <summary>
		/// Lazy creation subscribes the add and remove handlers once per document instance; Dispose
		/// unsubscribes them. Reading Pages from OnPaint or OnLayout creates an empty document if
		/// none exists yet.
		/// </summary>
		private WizardMenuDocument GetDocument() {
			if (this.m_objDocument == null) {
				this.m_objDocument = new WizardMenuDocument();
				this.m_objDocument.ChildAdded += new UIElement.ChildAddedEventHandler(Document_ChildAdded);
				this.m_objDocument.ChildRemoved += new UIElement.ChildRemovedEventHandler(Document_ChildRemoved);
			}
			return this.m_objDocument;
		}

		private EffectManager m_objEffects = null;

		internal EffectManager EffectManager {
			get { return this.GetEffectManager(); }
		}

		private EffectManager GetEffectManager() {
			if (m_objEffects == null) {
				m_objEffects = new EffectManager();
			}
			return m_objEffects;
		}

		private void actrl_MainMenu_Load(object sender, EventArgs e) {

		}


		/// <summary>
		/// Fills the rectangle with the middle color, then lays a radial gradient over it from the
		/// light color at its centre to transparent at its edge. The circle is centred on the
		/// rectangle's top-left corner with a diameter of width / 1.2; for a width of 776 the
		/// diameter is 646, so the circle spans 323 pixels either side of the corner and only its
		/// lower-right quarter shows. Degenerate rectangles, such as a body with negative height
		/// when the control is under 100 pixels tall, draw nothing.
		/// </summary>
		private void FillGradientRect(Graphics gDraw, Rectangle rcDraw) {
			if (rcDraw.Width <= 0 || rcDraw.Height <= 0) { return; }

			Color crColor1 = this.m_crLight;
			Color crColor2 = this.m_crMiddle;

			using (GraphicsPath gpCircleGraph = new GraphicsPath()) {
				int intSize = (int)((float)rcDraw.Width / (float)1.2);

				gpCircleGraph.AddEllipse(new Rectangle(rcDraw.X - intSize / 2, rcDraw.Y - intSize / 2, intSize, intSize));
				using (PathGradientBrush pgbCircleBrush = new PathGradientBrush(gpCircleGraph)) {
					pgbCircleBrush.SurroundColors = new Color[] { Color.Transparent };
					pgbCircleBrush.CenterColor = crColor1;
					using (Brush bsScreen = new SolidBrush(crColor2)) {
						gDraw.FillRectangle(bsScreen, rcDraw);
					}

					gDraw.FillRectangle(pgbCircleBrush, rcDraw);
				}
			}

		}

		/// <summary>
		/// Builds a symmetric three-stop blend with crMain at both ends and crCenter at the
		/// midpoint. InterpolationColors overrides the two colors passed to the constructor. Empty
		/// rectangles return early because LinearGradientBrush rejects them.
		/// </summary>
		internal static void FillLinearGradientRect(Graphics gDraw, Rectangle rcDraw, LinearGradientMode intGradientMode, Color crMain, Color crCenter) {
			if (rcDraw.Width <= 0 || rcDraw.Height <= 0) { return; }
			using (LinearGradientBrush lgbBackground = new LinearGradientBrush(rcDraw, crMain, crMain, intGradientMode)) {

				Color[] laBackground = new Color[] {
					crMain,
					crCenter,
					crMain
				};

				float[] lfBackground = new float[] {
					0.0F, 0.5F, 1.0F
				};

				ColorBlend cbBackground = new ColorBlend();
				cbBackground.Colors = laBackground;
				cbBackground.Positions = lfBackground;
				lgbBackground.InterpolationColors = cbBackground;
				gDraw.FillRectangle(lgbBackground, rcDraw);
			}
		}

		/// <summary>
		/// Splits the band into a solid box and a 2-pixel gradient line on the edge that faces the
		/// page area: the bottom edge for the header and the top edge for the footer. For a header
		/// spanning y 0 to 50, the box is 48 high and the line sits at y 48.
		/// </summary>
		private void DrawHeaderFooter(Graphics gDraw, Rectangle rcDraw, DrawType intDrawType, Color crMain, Color crCenter) {
			Rectangle rcBox = new Rectangle();
			Rectangle rcLine = new Rectangle();

			if (intDrawType == DrawType.Header) {
				rcBox = new Rectangle(rcDraw.X, rcDraw.Y, rcDraw.Width, rcDraw.Height - 2);
				rcLine = new Rectangle(rcDraw.X, rcDraw.Bottom - 2, rcDraw.Width, 2);
			} else {
				rcBox = new Rectangle(rcDraw.X, rcDraw.Y + 2, rcDraw.Width, rcDraw.Height - 2);
				rcLine = new Rectangle(rcDraw.X, rcDraw.Y + 0, rcDraw.Width, 2);
			}

			using (Brush brDark = new SolidBrush(crMain)) { gDraw.FillRectangle(brDark, rcBox); }

			FillLinearGradientRect(gDraw, rcLine, LinearGradientMode.Horizontal, crMain, crCenter);
		}

		private enum DrawType {
			Header,
			Footer
		}

		/// <summary>
		/// A new snapshot is built on each call, so later color or font changes reach pages only at
		/// their next Initialize or paint.
		/// </summary>
		private WizardMenu.PaintInfo GetPaintInfo() {
			return new WizardMenu.PaintInfo() {
				m_fntFont = this.Font,
				m_crLight = m_crLight,
				m_crMiddle = m_crMiddle,
				m_crDark = m_crDark
			};
		}

		internal class PaintInfo {
			public Font m_fntFont = null;
			public Color m_crLight = Color.Black;
			public Color m_crMiddle = Color.Black;
			public Color m_crDark = Color.Black;
		}

		/// <summary>
		/// For each page this saves the clip, narrows it to the page bounds, moves the origin to
		/// the page's top-left corner, paints the page, then undoes the translation and restores
		/// the clip. Restoring both is needed so the next page is neither clipped to, nor offset
		/// by, the previous one. Every page in the document is painted, not only the selected one.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {

			Graphics gDraw = e.Graphics;

			using (StringFormatUtility.CreateTypographic()) {
				WizardMenuItem.PrepareGraphics(gDraw);

				WizardMenu.PaintInfo piPaint = GetPaintInfo();

				foreach (WizardMenuPage mpPage in this.Document.Pages) {
					RectangleF rcBounds = mpPage.Bounds;

					using (Region rgClip = gDraw.Clip) {
						gDraw.IntersectClip(rcBounds);
						gDraw.TranslateTransform(rcBounds.X, rcBounds.Y);
						mpPage.OnPaint(gDraw, piPaint);
						gDraw.TranslateTransform(-rcBounds.X, -rcBounds.Y);
						gDraw.Clip = rgClip;
					}
				}
			}
		}

		/// <summary>
		/// In transparent mode, a transparent BackColor paints the parent and sibling controls
		/// behind this one, and any other color uses the default background. Otherwise the header,
		/// body and footer are drawn, with a WhiteSmoke centre on the header line and an Orange
		/// centre on the footer line.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			if (m_bTransparentBackground) {
				if (this.BackColor.IsTransparent()) {
					GraphicsFactory.PaintTransparentBackgroundWithChildren(this, e);
				} else {
					base.OnPaintBackground(e);
				}
			} else {
				Color crOrange = COLOR_DARK;

				Rectangle rcHeader = this.ClientRectangle;
				rcHeader.Height = HEADER_HEIGHT;
				this.DrawHeaderFooter(e.Graphics, rcHeader, DrawType.Header, crOrange, Color.WhiteSmoke);

				Rectangle rcScreen = this.ClientRectangle;
				rcScreen.Y = HEADER_HEIGHT;
				rcScreen.Height = rcScreen.Height - (HEADER_HEIGHT + FOOTER_HEIGHT);
				this.FillGradientRect(e.Graphics, rcScreen);

				Rectangle rcFooter = this.ClientRectangle;
				rcFooter.Y = rcFooter.Bottom - FOOTER_HEIGHT;
				rcFooter.Height = FOOTER_HEIGHT;
				this.DrawHeaderFooter(e.Graphics, rcFooter, DrawType.Footer, crOrange, Color.Orange);
			}
		}

		/// <summary>
		/// All pages share one body rectangle, which is recomputed on every layout so that resizing
		/// moves them together.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e) {
			base.OnLayout(e);

			RectangleF rcPages = this.GetPageBounds();

			foreach (WizardMenuPage mpPage in this.Document.Pages) {
				mpPage.Bounds = rcPages;
			}
		}

		/// <summary>
		/// A 776 × 447 client gives (0, 50, 776, 347); the height turns negative when the client is
		/// under 100 pixels tall.
		/// </summary>
		private RectangleF GetPageBounds() {
			return new RectangleF(0, HEADER_HEIGHT, this.ClientSize.Width, this.ClientSize.Height - HEADER_HEIGHT - FOOTER_HEIGHT);
		}

		/// <summary>
		/// Only the selected page receives mouse input, with coordinates shifted into page space.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			if (m_pSelectedPage != null) {
				m_pSelectedPage.OnMouseMove(this.GetPageMouseEventArgs(m_pSelectedPage, e));
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// A new KeyEventArgs is passed, so Handled or SuppressKeyPress set by the page do not
		/// affect this control's own event.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if (m_pSelectedPage != null) {
				m_pSelectedPage.OnKeyDown(new KeyEventArgs(e.KeyData));
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Dialog keys such as Tab and Return that normal dialog handling consumes are sent to the
		/// page through OnKeyDown; other keys reach it when the key-down message is dispatched.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			KeyEventArgs objKeyArgs = new KeyEventArgs(keyData);
			bool bProcessed = base.ProcessDialogKey(keyData);
			if (bProcessed) {
				this.OnKeyDown(objKeyArgs);
			}

			return bProcessed;
		}

		[field: NonSerialized]
		public event WizardMenuItemClickHandler ItemClick;
		/// <summary>
		/// Pages raise ItemClick through this method, passing themselves so handlers know which
		/// page the item belongs to.
		/// </summary>
		protected internal void OnItemClick(WizardMenuPage mpPage, WizardMenuObject miItem) {
			if (this.ItemClick != null) { this.ItemClick(this, mpPage, miItem); }
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			if (m_pSelectedPage != null) {
				m_pSelectedPage.OnMouseDown(GetPageMouseEventArgs(m_pSelectedPage, e));
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// A point at (120, 80) with the page at (0, 50) becomes (120, 30); fractional bounds are
		/// truncated by the int casts.
		/// </summary>
		private MouseEventArgs GetPageMouseEventArgs(WizardMenuPage mpPage, MouseEventArgs e) {
			if (mpPage == null) { throw new ArgumentNullException("mpPage"); }
			if (e == null) { throw new ArgumentNullException("e"); }

			RectangleF rcPageBounds = mpPage.Bounds;

			MouseEventArgs objArgs = new MouseEventArgs(
				e.Button,
				e.Clicks,
				e.X - (int)rcPageBounds.X,
				e.Y - (int)rcPageBounds.Y,
				e.Delta
			);

			if (objArgs == null) { throw new ApplicationException("Unable to allocate mouse objArgs!"); }

			return objArgs;
		}

		protected override void OnMouseLeave(EventArgs e) {
			if (m_pSelectedPage != null) {
				m_pSelectedPage.OnMouseLeave(e);
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Requests from pages that are not selected are ignored, so a hidden page cannot change
		/// the cursor.
		/// </summary>
		internal void SetPageCursor(WizardMenuPage mpPage, Cursor curCursor) {
			if (mpPage == null) { throw new ArgumentNullException("mpPage"); }
			if (curCursor == null) { throw new ArgumentNullException("curCursor"); }

			if (mpPage == m_pSelectedPage) {
				this.Cursor = curCursor;
			}
		}


		internal void InvalidatePage(WizardMenuPage mpPage) {
			if (mpPage == null) { throw new ArgumentNullException("mpPage"); }
			RectangleF rcBounds = mpPage.Bounds;
			this.Invalidate(rcBounds);
		}

		/// <summary>
		/// rcInvalidate is page-relative; offsetting it by the page location turns it into control
		/// coordinates.
		/// </summary>
		internal void InvalidatePage(WizardMenuPage mpPage, RectangleF rcInvalidate) {
			if (mpPage == null) { throw new ArgumentNullException("mpPage"); }
			rcInvalidate.Offset(mpPage.Bounds.Location);
			this.Invalidate(rcInvalidate);
		}

		/// <summary>
		/// Rectangle.Round rounds each coordinate and size of the float rectangle to the nearest
		/// integer.
		/// </summary>
		internal void Invalidate(RectangleF rcInvalidate) {
			base.Invalidate(Rectangle.Round(rcInvalidate));
		}

		#region Dispose
		private IContainer components = null;

		/// <summary>
		/// The IsDisposed check keeps a second call from doing the cleanup again. The document
		/// handlers are removed before the document is disposed, so its events no longer call into
		/// this control.
		/// </summary>
		protected override void Dispose(bool bIsDisposing) {
			if (!this.IsDisposed) {
				if (bIsDisposing) {
					if (components != null) {
						components.Dispose();
						components = null;
					}
					if (this.m_objDocument != null) {
						this.m_objDocument.ChildAdded -= new UIElement.ChildAddedEventHandler(Document_ChildAdded);
						this.m_objDocument.ChildRemoved -= new UIElement.ChildRemovedEventHandler(Document_ChildRemoved);
						this.m_objDocument.Dispose();
						this.m_objDocument = null;
					}
					m_objEffects = null;
					this.m_pSelectedPage = null;
					this.m_objColorTable = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			this.SuspendLayout();
			// 
			// actrl_MainMenu
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.DoubleBuffered = true;
			this.Name = "actrl_MainMenu";
			this.Size = new System.Drawing.Size(776, 447);
			this.ResumeLayout(false);

		}
	}
}
