/*
 * A custom-drawn, vertically scrolling list of ApplicationItem rows, with one selected row, and a
 * reusable set of paint settings that is handed to each row. The control does not lay out or draw
 * row contents itself: it calls each item's OnPaint, and reads ItemHeight back to find totals, hit
 * tests and visibility. Selection, scrolling and the scrollbar are tied together: SetSelectedIndex
 * re-measures the rows through EnsureScrollBars, scrolls the selected row into view with
 * EnsureVisible, then repaints and raises SelectedIndexChanged. Layout changes re-run the same
 * measuring and then place the scrollbar inside the frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Privivan.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// State is the item collection, the selected index, the pixel scroll offset and whether the
    /// scrollbar is in use; the colour fields are static and shared by every instance.
    /// </summary>
    public class ApplicationListView : DisposableUserControl
	{
		//================================================================================
		// static stuff
		//================================================================================

        static ApplicationListView()
        {
            // The selection palette is taken once per process from the themed explorer-bar header
            // gradient when that element can be drawn, so rows match the system theme.
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.ExplorerBar.HeaderBackground.Normal))
            {
                VisualStyleRenderer objRenderer = VisualStyleRendererUtility.GetRenderer(VisualStyleElement.ExplorerBar.HeaderBackground.Normal);
                // The gradient colours are lightened so that text drawn in
                // SystemColors.ControlText stays readable on the selection background.
                m_crSelectColor = ControlPaint.LightLight(objRenderer.GetColor(ColorProperty.GradientColor1));
                m_crFocusColor = ControlPaint.LightLight(objRenderer.GetColor(ColorProperty.GradientColor2));
                m_crInactiveColor = SystemColors.Control;
                m_crSelectBorderColor = ControlPaint.Light(objRenderer.GetColor(ColorProperty.GradientColor2));
                m_crInactiveBorderColor = ControlPaint.Dark(m_crInactiveColor);
                m_crSelectTextColor = SystemColors.ControlText;
            }
            else
            {
                // Without that theme element the classic Highlight/HighlightText pair is used, and
                // the borders are darker shades of the fill colours.
                m_crSelectColor = SystemColors.Highlight;
                m_crFocusColor = SystemColors.Control;
                m_crInactiveColor = SystemColors.Control;
                m_crSelectBorderColor = ControlPaint.Dark(m_crSelectColor);
                m_crInactiveBorderColor = ControlPaint.Dark(m_crInactiveColor);
                m_crSelectTextColor = SystemColors.HighlightText;
            }
        }

        //================================================================================
		// fields
		//================================================================================

        [field: NonSerialized]
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Created in the constructor and disposed in Dispose; after Dispose it is null, so members
        /// that touch it must not be called then.
        /// </summary>
        private ApplicationItemCollection m_colItems;

		/// <summary>
		/// Stays 0 when the list is empty; it is moved by SetSelectedIndex, which ignores calls
		/// while there are no items, and set back to 0 when the last item is removed.
		/// </summary>
		private int m_intSelectedIndex;

		/// <summary>
		/// Number of content pixels scrolled above the top of the inner client rect;
		/// EnsureScrollBars resets it to 0 whenever the content fits without a scrollbar.
		/// </summary>
		private int m_intScrollY;
		/// <summary>
		/// Set only by EnsureScrollBars; while true, GetControlClientRect(true) takes the scrollbar
		/// width off the drawing area.
		/// </summary>
		private bool m_bVScroll;

		/// <summary>
		/// Static, so every list in the process shares these colours; PreparePaintArgs copies them
		/// into the paint args on each pass.
		/// </summary>
		private static Color m_crSelectColor;
		private static Color m_crFocusColor;
		private static Color m_crInactiveColor;
		private static Color m_crInactiveBorderColor;
		private static Color m_crSelectBorderColor;
		private static Color m_crSelectTextColor;

		//================================================================================
        // constants
		//================================================================================

        private const int INVALID_ITEM = -1;

		/// <summary>
		/// One-pixel gap used when placing the scrollbar and added to the measured content height.
		/// </summary>
		private const int BORDER = 1;

		/// <summary>
		/// Pixels moved by one scrollbar arrow click.
		/// </summary>
		private const int SMALL_CHANGE = 10;

		//================================================================================
		// constructors
		//================================================================================

        public ApplicationListView()
		{
			InitializeComponent();

			// The control paints everything itself, double-buffered, and can take focus so arrow
			// keys reach ProcessDialogKey.
			SetStyle(ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.StandardClick
				| ControlStyles.Selectable
				| ControlStyles.UserMouse
				| ControlStyles.StandardDoubleClick
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);

            // The collection gets this control as its owner.
            m_colItems = new ApplicationItemCollection(this);
            if (m_colItems == null)
            {
                throw new OutOfMemoryException("Unable to allocate collection of items!");
            }
            // Only removals are handled here, because a removal can leave the selected index past
            // the end of the list.
            m_colItems.ListChanged += (objSender, e) =>
            {
                if (e.ListChangedType == Privivan.Collections.EListBaseChangedType.Remove)
                {
                    Items_AfterRemoveItem((ApplicationItem)e.Item);
                }
            };
        }

        private void Items_AfterUpdateItem(ApplicationItem objItem)
        {
            Invalidate();
        }

        private void Items_AfterRemoveItem(ApplicationItem objItem)
        {
            // Keeps the selection in range after a removal. For example, with 3 items and index 2
            // selected, removing any item leaves Count 2, so the selection moves to index 1.
            if (m_intSelectedIndex >= m_colItems.Count)
            {
                if (m_colItems.Count == 0)
                {
                    // The field is set directly because SetSelectedIndex ignores calls while the
                    // list is empty.
                    m_intSelectedIndex = 0;
                }
                else
                {
                    // Going through the setter also scrolls the new last row into view and raises
                    // SelectedIndexChanged.
                    SelectedIndex = (m_colItems.Count - 1);
                }
            }
            Invalidate();
        }

        private void Items_AfterInsertItem(ApplicationItem objItem)
        {
            Invalidate();
        }

        //================================================================================
		// properties
		//================================================================================

		public ApplicationItemCollection Items
		{
			get
			{
				return m_colItems;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ApplicationItem SelectedItem
		{
			get
			{
                return GetSelectedItem();
			}
			set
			{
                SetSelectedItem(value);
			}
        }

        private ApplicationItem GetSelectedItem()
        {
            // Returns null for an empty list, because the index stays 0 rather than going negative
            // when there are no items.
            if ((m_intSelectedIndex >= 0) && (m_colItems.Count > 0))
            {
                return m_colItems[m_intSelectedIndex];
            }
            return null;
        }

        private void SetSelectedItem(ApplicationItem aiItem)
        {
            if (aiItem != null)
            {
                // Items are matched by reference. A null item, or one that is not in the list,
                // leaves the selection unchanged.
                for (int i = 0; i < m_colItems.Count; i++)
                {
                    if (m_colItems[i] == aiItem)
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
            }
        }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get
			{
				return m_intSelectedIndex;
			}
			set
			{
				SetSelectedIndex(value);
			}
		}

		private void SetSelectedIndex(int intItem)
		{
			// With no items the call does nothing, so the index cannot be moved while the list is
			// empty. An index outside 0..Count-1 reaches GetItemRect through EnsureVisible, which
			// throws ArgumentOutOfRangeException.
			if (m_colItems.Count > 0)
			{
				m_intSelectedIndex = intItem;
					
                // The rows are measured first so that m_bVScroll and the scrollbar range are
                // current before EnsureVisible reads the client rect and sets sbVScroll.Value.
                EnsureScrollBars(false);
				EnsureVisible(m_intSelectedIndex, true);
				Invalidate();

				// The event is raised on every call while items exist, even when the index is
				// unchanged.
				OnSelectedIndexChanged();
			}
		}

		//================================================================================
		// events
		//================================================================================

		protected virtual void OnSelectedIndexChanged()
		{
			// The delegate is read twice, so a handler removed between the test and the call would
			// be a problem; the shown code only clears handlers in Dispose.
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		//================================================================================
		// methods
		//================================================================================

		private void EnsureVisible(int intItem, bool bInvalidate)
		{
			// Unscrolled rect, so rcItem is in content coordinates and compares directly with
			// m_intScrollY.
			Rectangle rcItem = GetItemRect(intItem, false);
			Rectangle rcClient = GetControlClientRect();

			// Last visible content pixel. For example, with a client height of 100 and a scroll of
			// 0 it is 99; a row spanning 90..120 then fails the test, and the new scroll is 0 +
			// (120 − 99) + 1 = 22.
			int intItemBottom = (m_intScrollY + rcClient.Height) - 1;
			if ((m_intScrollY > rcItem.Top) || (intItemBottom <= rcItem.Bottom))
			{
				int intNewScrollY = 0;
				// A row above the view is aligned to the top; otherwise the view moves down just
				// far enough to show the row's bottom.
				if (rcItem.Top < m_intScrollY)
				{
					intNewScrollY = rcItem.Top;
				}
				else
				{
					intNewScrollY = (m_intScrollY + (rcItem.Bottom - intItemBottom)) + 1;
				}
				if (intNewScrollY < 0)
				{
					intNewScrollY = 0;
				}

				// The scrollbar thumb is moved as well as the offset, so that both stay in step.
				sbVScroll.Value = intNewScrollY;
				Scroll(intNewScrollY, bInvalidate);
			}
		}

		private void InvalidateItem(int intItem)
		{
			Rectangle rcItem = GetItemRect(m_intSelectedIndex, true);
			Invalidate(rcItem);
		}

		private Rectangle GetItemRect(int intItem, bool bScrolled)
		{
			// Valid range is 0..Count-1; an empty list always throws.
			if ((intItem < 0) || (intItem >= m_colItems.Count))
			{
				throw new ArgumentOutOfRangeException("intItem");
			}
			int intTop = 0;
			// A row's top is the sum of the heights of all rows before it, so the cost grows with
			// the index. For example, heights 20, 30 and 25 put row 2 at top 50.
			for (int i = 0; i < intItem; i++)
			{
				intTop += m_colItems[i].ItemHeight;
			}
			Rectangle rcClient = GetControlClientRect();
			// When scrolled is false the rect is in content coordinates, and when true it is
			// relative to the current view.
			int intScrollY = bScrolled ? m_intScrollY : 0;
			return new Rectangle(rcClient.Left
				, intTop - intScrollY
				, rcClient.Width, m_colItems[intItem].ItemHeight);
		}

		private Rectangle GetControlClientRect()
		{
            return GetControlClientRect(true);
		}

		private Rectangle GetControlClientRect(bool bIncludeScrollBars)
		{
			// The rect is inset for the frame: 1 pixel per side when themed, 2 when not, then 1
			// more per side for padding. A themed 200×150 control gives (2,2,196,146), or width
			// 179 with a 17-pixel scrollbar shown.
			Rectangle rcClient = ClientRectangle;
            if (VisualStyleRendererUtility.IsSupported)
            {
                rcClient.X += 1;
                rcClient.Y += 1;
                rcClient.Width -= 2;
                rcClient.Height -= 2;
            }
            else
            {
                rcClient.X += 2;
                rcClient.Y += 2;
                rcClient.Width -= 4;
                rcClient.Height -= 4;
            }
            // The scrollbar width is taken off only when asked, so EnsureScrollBars can first
            // measure at full width.
            if (bIncludeScrollBars && m_bVScroll)
            {
                rcClient.Width -= sbVScroll.Width;
            }
            rcClient.X += 1;
            rcClient.Y += 1;
            rcClient.Width -= 2;
            rcClient.Height -= 2;
            return rcClient;
        }

        private bool UseThemes
        {
            get
            {
                return VisualStyleRendererUtility.IsSupported;
            }
        }

        //================================================================================
		// paint methods
		//================================================================================

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Draws across the whole ClientRectangle, including the frame area that
            // GetControlClientRect insets.
            Rectangle rcClient = ClientRectangle;
            Graphics gPaint = e.Graphics;

            if (UseThemes)
            {
                TextBoxRenderer.DrawTextBox(gPaint, rcClient, TextBoxState.Normal);
            }
            else
            {
                gPaint.FillRectangle(SystemBrushes.Window, rcClient);
                ControlPaint.DrawBorder3D(gPaint, rcClient, Border3DStyle.Sunken);
            }
        }

        private void PrepareGraphics(Graphics gDraw, bool bScroll)
        {
            // Anti-aliasing is set here for the real paint and the measuring pass alike, so both
            // render the same way.
            gDraw.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (bScroll)
            {
                // A negative translation moves the content up by the scroll offset.
                gDraw.TranslateTransform(0, -m_intScrollY);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
		{
			Graphics gDraw = e.Graphics;
            Rectangle rcClient = GetControlClientRect();
			// The clip is set while the transform is still the identity, so it stays on the inner
			// rect in device pixels and keeps rows off the frame and the scrollbar.
			gDraw.SetClip(rcClient);

            ApplicationPaintArgs appPaintArgs = PreparePaintArgs(rcClient);

            PrepareGraphics(gDraw, true);
			// The two translations add up: drawing origin 0,0 lands at (rcClient.X, rcClient.Y −
			// m_intScrollY).
			gDraw.TranslateTransform(rcClient.X, rcClient.Y);

			// Content height still to be filled, counted from the top of the content. For example,
			// with height 100, scroll 20 and 50-pixel rows: 120 → 70 → 20, and the third row is
			// painted before the break because it crosses the bottom edge.
			int intRemainingItemsHeight = rcClient.Height + m_intScrollY;
			for (int i = 0; i < m_colItems.Count; i++)
			{
                ApplicationItem aiItem = m_colItems[i];

                bool bIsSelected = (i == m_intSelectedIndex);
                // A single args object is reused for every row, so the per-row fields are reset
                // before each call.
                appPaintArgs.SetSelected(bIsSelected);
                appPaintArgs.SetItemIndex(i);

                aiItem.OnPaint(gDraw, appPaintArgs);

                int intItemHeight = aiItem.ItemHeight;
				if (intItemHeight > intRemainingItemsHeight)
				{
					break;
				}
				intRemainingItemsHeight -= intItemHeight;
			}
            // Disposing the args also disposes the bold font made in PreparePaintArgs.
            appPaintArgs.Dispose();
		}

        private ApplicationPaintArgs PreparePaintArgs(Rectangle rcClient)
        {
            ApplicationPaintArgs appPaintArgs = new ApplicationPaintArgs();

            // There are four columns: 16 pixels, a flexible one, then two of 50. For example, a
            // width of 300 gives 16, 184, 50 and 50, which adds up to the row width.
            appPaintArgs.SetColumnWidths(new int[] { 16, (rcClient.Width - 16 - 50 - 50), 50, 50 });
            appPaintArgs.SetRowWidth(rcClient.Width);

            appPaintArgs.SetFocus(Focused);
            // The bold font is new on each call and owned by the args, which dispose it; the
            // normal font is the control's own Font and is not disposed there.
            Font fntHighlight = new Font(Font, FontStyle.Bold);
            appPaintArgs.SetNormalFont(Font);
            appPaintArgs.SetHighlightFont(fntHighlight);
            appPaintArgs.SetSelectColor(m_crSelectColor);
            appPaintArgs.SetSelectBorderColor(m_crSelectBorderColor);
            appPaintArgs.SetSelectTextColor(m_crSelectTextColor);
            appPaintArgs.SetFocusColor(m_crFocusColor);
            appPaintArgs.SetInactiveColor(m_crInactiveColor);
            appPaintArgs.SetInactiveBorderColor(m_crInactiveBorderColor);
            appPaintArgs.SetMeasure(false);
            appPaintArgs.SetPaint(true);

            return appPaintArgs;
        }

        private int GetItemsHeight(Rectangle rcClient)
        {
            // A 1×1 bitmap supplies a Graphics object for measuring without drawing to the screen.
            Bitmap bmpTest = new Bitmap(1, 1, PixelFormat.Format32bppPArgb);
            Graphics gTest = Graphics.FromImage(bmpTest);

            ApplicationPaintArgs appPaintArgs = PreparePaintArgs(rcClient);
            // With Paint false, each item runs its OnPaint in measure-only form; ItemHeight is
            // read after the call, so any height the item sets during the call is counted.
            appPaintArgs.SetPaint(false);

            int intHeight = 0;
            for (int i = 0; i < m_colItems.Count; i++)
            {
                ApplicationItem aiItem = m_colItems[i];

                bool bIsSelected = (i == m_intSelectedIndex);
                appPaintArgs.SetSelected(bIsSelected);
                appPaintArgs.SetItemIndex(i);

                aiItem.OnPaint(gTest, appPaintArgs);

                int intItemHeight = aiItem.ItemHeight;
                intHeight += intItemHeight;
            }
            gTest.Dispose();
            bmpTest.Dispose();
            appPaintArgs.Dispose();
            // BORDER adds one pixel to the total, so content exactly as tall as the rect still
            // counts as overflowing.
            return (intHeight + BORDER);
        }

		//================================================================================
		// methods
		//================================================================================

		private void EnsureScrollBars(bool bInvalidate)
		{
            int intDifference = 0;
            // The first measure uses the full width, without the scrollbar.
            Rectangle rcClient = GetControlClientRect(false);

            int intItemsHeight = GetItemsHeight(rcClient);
            m_bVScroll = (intItemsHeight > rcClient.Height);
            if (m_bVScroll)
            {
                // Once the scrollbar is needed, the rows are re-measured at the narrower width,
                // because items may wrap to a different height.
                rcClient = GetControlClientRect(true);

                intItemsHeight = GetItemsHeight(rcClient);
                intDifference = (intItemsHeight - rcClient.Height);

                if (intDifference > 0)
                {
                    sbVScroll.Minimum = 0;
                    sbVScroll.SmallChange = SMALL_CHANGE;
                    sbVScroll.Maximum = intDifference;
                    // The page size is the visible height, capped at the overflow. For example,
                    // 180 pixels of content in a 100-pixel view gives a difference of 80, a
                    // LargeChange of 80 and a Maximum of 160, so dragging reaches Value 160 − 80 +
                    // 1 = 81.
                    sbVScroll.LargeChange = Math.Max(Math.Min(rcClient.Height, intDifference), 0);
                    sbVScroll.Maximum += sbVScroll.LargeChange;
                    sbVScroll.Visible = true;
                    // The current offset is kept but limited to the new Maximum, so shrinking
                    // content pulls the view back up.
                    m_intScrollY = Math.Min(m_intScrollY, sbVScroll.Maximum);
                    sbVScroll.Value = m_intScrollY;
                }
            }
            else
            {
                // When the content fits, the view snaps back to the top and the scrollbar is
                // hidden.
                m_intScrollY = 0;
                sbVScroll.Visible = false;
            }
            if (bInvalidate)
            {
                Invalidate();
            }
		}

		public void Scroll(int intScrollY, bool bInvalidate)
		{
			// Only negative offsets are clamped; the offset is read again at the next paint.
			m_intScrollY = intScrollY;
			if (m_intScrollY < 0)
			{
				m_intScrollY = 0;
			}
			if (bInvalidate)
			{
				Invalidate();
			}
		}

		//================================================================================

        protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			
			// A click outside the rows changes nothing; a click on a row selects it and raises
			// SelectedIndexChanged.
			int intItem = HitTest(e.Location);
			if (intItem != INVALID_ITEM)
			{
                SetSelectedIndex(intItem);
			}
		}

        protected override bool ProcessDialogKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Up:
                    // Up and Down move the selection by one row. At either end the key is still
                    // consumed by returning true, so focus does not move to the next control.
                    if (m_intSelectedIndex > 0)
					{
                        SetSelectedIndex(m_intSelectedIndex - 1);
					}
					return true;
				case Keys.Down:
                    if ((m_intSelectedIndex + 1) < m_colItems.Count)
					{
                        SetSelectedIndex(m_intSelectedIndex + 1);
					}
					return true;
				default:
					return base.ProcessDialogKey (keyData);
			}
		}

        protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout (e);

			// Each layout re-measures the rows and invalidates, so a resize updates the scroll
			// range.
			EnsureScrollBars(true);
			Rectangle rcClient = GetControlClientRect();
            if (m_bVScroll)
            {
                // The scrollbar goes just right of the inner rect and spans it plus one pixel
                // above and below. In the themed 200×150 case it sits at x 182, y 1, height 148,
                // inside the frame.
                sbVScroll.Bounds = new Rectangle(rcClient.Right + BORDER, rcClient.Y - BORDER, sbVScroll.Width, rcClient.Height + (BORDER << 1));
            }
        }

        protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			// A repaint is needed on focus changes because PreparePaintArgs passes the Focused
			// state to each row.
			Invalidate();
		}

        protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			Invalidate();
		}

		/// <summary>
		/// Returns INVALID_ITEM (−1) for points outside the inner rect or below the last row.
		/// </summary>
		public int HitTest(Point pntLocation)
		{
			Rectangle rcClient = GetControlClientRect();
			if (rcClient.Contains(pntLocation))
			{
				pntLocation.Y -= rcClient.X;
				pntLocation.Y += m_intScrollY;

				// Walks the rows, taking each height off the scrolled y until it falls inside a
				// row.
				for (int i = 0; i < m_colItems.Count; i++)
				{
                    int intItemHeight = m_colItems[i].ItemHeight;
					if (pntLocation.Y < intItemHeight)
					{
						return i;
					}
					pntLocation.Y -= intItemHeight;
				}
			}

			return INVALID_ITEM;
		}

		//================================================================================
		// events
		//================================================================================

        private void sbVScroll_Scroll(object sender, ScrollEventArgs e)
		{
			// The offset follows the thumb position, followed by a full repaint.
			Scroll(sbVScroll.Value, true);
		}

		//================================================================================
		// dispose
		//================================================================================

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}

                // The item collection is owned by this control, so it is disposed here.
                if (m_colItems != null)
                {
                    m_colItems.Dispose();
                    m_colItems = null;
                }

                // Clearing the event drops the references that subscribers hold on this control.
                SelectedIndexChanged = null;
			}
			base.Dispose( disposing );
		}

		//================================================================================
		// Designer generated code
		//================================================================================

        #region Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hidden until EnsureScrollBars finds that the content overflows.
        /// </summary>
        private VScrollBar sbVScroll;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sbVScroll = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // sbVScroll
            // 
            this.sbVScroll.Location = new System.Drawing.Point(106, 44);
            this.sbVScroll.Name = "sbVScroll";
            this.sbVScroll.Size = new System.Drawing.Size(17, 80);
            this.sbVScroll.TabIndex = 0;
            this.sbVScroll.Visible = false;
            this.sbVScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbVScroll_Scroll);
            // 
            // ApplicationListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.sbVScroll);
            this.Name = "ApplicationListView";
            this.ResumeLayout(false);

		}
		#endregion
	}

    /// <summary>
    /// Settings and per-row state passed to ApplicationItem.OnPaint. The list view fills it through
    /// the internal setters, and items only read it. One instance serves a whole paint or measure
    /// pass.
    /// </summary>
    public class ApplicationPaintArgs : DisposableObject
    {
        private bool m_bIsSelected;
        private bool m_bHasFocus;
        private bool m_bMeasure;
        private int m_intRowWidth;
        private int m_intRowIndex;
        private int m_intColumnIndex;
        private int m_intItemIndex;
        /// <summary>
        /// Fixed at four entries, to match the column layout set by PreparePaintArgs.
        /// </summary>
        private int[] m_arrColumnWidths = new int[4];
        private Font m_fntNormal;
        private Font m_fntHighlight;
        private Color m_crSelectColor;
        private Color m_crFocusColor;
        private Color m_crInactiveColor;

        private Color m_crSelectBorderColor;
        private Color m_crInactiveBorderColor;

        private Color m_crSelectTextColor;

        /// <summary>
        /// True by default; GetItemsHeight sets it to false for its measure-only pass.
        /// </summary>
        private bool m_bPaint = true;

        public ApplicationPaintArgs()
        {
        }

        /// <summary>
        /// Returns the internal array itself, so the values seen are the ones copied in by the last
        /// SetColumnWidths call.
        /// </summary>
        public int[] ColumnWidth
        {
            get
            {
                return m_arrColumnWidths;
            }
        }

        internal void SetColumnWidths(int[] arrColumnWidths)
        {
            // Values are copied into the fixed array, so the caller's array is not kept; an array
            // longer than 4 throws.
            arrColumnWidths.CopyTo(m_arrColumnWidths, 0);
        }

        public bool IsSelected
        {
            get
            {
                return m_bIsSelected;
            }
        }

        internal void SetSelected(bool bSelected)
        {
            m_bIsSelected = bSelected;
        }

        public bool Focused
        {
            get
            {
                return m_bHasFocus;
            }
        }

        internal void SetFocus(bool bHasFocus)
        {
            m_bHasFocus = bHasFocus;
        }

        public bool Measure
        {
            get
            {
                return m_bMeasure;
            }
        }

        internal void SetMeasure(bool bMeasure)
        {
            m_bMeasure = bMeasure;
        }

        public bool Paint
        {
            get
            {
                return m_bPaint;
            }
        }

        internal void SetPaint(bool bPaint)
        {
            m_bPaint = bPaint;
        }

        public int RowWidth
        {
            get
            {
                return m_intRowWidth;
            }
        }

        internal void SetRowWidth(int intRowWidth)
        {
            m_intRowWidth = intRowWidth;
        }

        public Font NormalFont
        {
            get
            {
                return m_fntNormal;
            }
        }

        internal void SetNormalFont(Font fntNormal)
        {
            m_fntNormal = fntNormal;
        }

        public Font HighlightFont
        {
            get
            {
                return m_fntHighlight;
            }
        }

        internal void SetHighlightFont(Font fntHighlight)
        {
            m_fntHighlight = fntHighlight;
        }

        public int RowIndex
        {
            get
            {
                return m_intRowIndex;
            }
        }

        internal void SetRowIndex(int intRowIndex)
        {
            m_intRowIndex = intRowIndex;
        }

        public int ItemIndex
        {
            get
            {
                return m_intItemIndex;
            }
        }

        internal void SetItemIndex(int intItemIndex)
        {
            m_intItemIndex = intItemIndex;
        }

        public int ColumnIndex
        {
            get
            {
                return m_intColumnIndex;
            }
        }

        internal void SetColumnIndex(int intColumnIndex)
        {
            m_intColumnIndex = intColumnIndex;
        }

        public Color SelectColor
        {
            get
            {
                return m_crSelectColor;
            }
        }

        internal void SetSelectColor(Color crColor)
        {
            m_crSelectColor = crColor;
        }

        public Color FocusColor
        {
            get
            {
                return m_crFocusColor;
            }
        }

        internal void SetFocusColor(Color crColor)
        {
            m_crFocusColor = crColor;
        }

        public Color InactiveColor
        {
            get
            {
                return m_crInactiveColor;
            }
        }

        internal void SetInactiveColor(Color crColor)
        {
            m_crInactiveColor = crColor;
        }

        public Color SelectBorderColor
        {
            get
            {
                return m_crSelectBorderColor;
            }
        }

        internal void SetSelectBorderColor(Color crColor)
        {
            m_crSelectBorderColor = crColor;
        }

        public Color InactiveBorderColor
        {
            get
            {
                return m_crInactiveBorderColor;
            }
        }

        internal void SetInactiveBorderColor(Color crColor)
        {
            m_crInactiveBorderColor = crColor;
        }

        public Color SelectTextColor
        {
            get
            {
                return m_crSelectTextColor;
            }
        }

        internal void SetSelectTextColor(Color crColor)
        {
            m_crSelectTextColor = crColor;
        }

        //================================================================================
        // dispose
        //================================================================================

        protected override void Dispose(bool bIsDisposing)
        {
            // Only the highlight font is disposed, because the normal font belongs to the control
            // that supplied it.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_fntHighlight != null)
                    {
                        m_fntHighlight.Dispose();
                        m_fntHighlight = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
