/*
 * Represents a titled category in an owner-drawn menu, holding heading text, an expanded flag, a
 * context menu and a lazily created item list. Assigning text, expansion or context menu raises a
 * matching change event each time. MeasureLayout must run before OnPaint: it measures the wrapped
 * heading, places a one-unit separator line under it, and stores both rectangles for OnPaint to
 * draw into. Categories compare by their text, and disposal releases the item list and detaches
 * every handler.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    internal class ActiveMenuCategory : ActiveMenuObject, IComparable<ActiveMenuCategory>
    {
        public ActiveMenuCategory(string strText) : this(strText, null) { }
        public ActiveMenuCategory(string strText, string strTooltipText) : base(strTooltipText) { m_strText = strText; }

        private string m_strText;
        /// <summary>
        /// The field-targeted attribute keeps the event's delegate field, and so its subscribers,
        /// out of serialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler TextChanged;
        /// <summary>
        /// Raises TextChanged on every assignment, even when the new text equals the old one;
        /// overrides should call this base to keep the event.
        /// </summary>
        protected virtual void SetText(string value)
        {
            m_strText = value;
            OnTextChanged(EventArgs.Empty);
        }
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                SetText(value);
            }
        }
        protected virtual void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null) TextChanged(this, e);
        }

        /// <summary>
        /// Categories start expanded.
        /// </summary>
        private bool m_bIsExpanded = true;
        [field: NonSerialized]
        public event EventHandler ExpandedChanged;
        protected virtual void SetExpanded(bool value)
        {
            m_bIsExpanded = value;
            OnExpandedChanged(EventArgs.Empty);
        }
        public bool Expanded
        {
            get
            {
                return m_bIsExpanded;
            }
            set
            {
                SetExpanded(value);
            }
        }
        protected virtual void OnExpandedChanged(EventArgs e)
        {
            if (this.ExpandedChanged != null) this.ExpandedChanged(this, e);
        }

        private ContextMenu m_objContextMenu;
        [field: NonSerialized]
        public event EventHandler ContextMenuChanged;
        protected virtual void SetContextMenu(ContextMenu value)
        {
            m_objContextMenu = value;
            OnContextMenuChanged(EventArgs.Empty);
        }
        public ContextMenu ContextMenu
        {
            get
            {
                return m_objContextMenu;
            }
            set
            {
                SetContextMenu(value);
            }
        }
        protected virtual void OnContextMenuChanged(EventArgs e)
        {
            if (this.ContextMenuChanged != null) this.ContextMenuChanged(this, e);
        }

        protected override void OnPaint(ControlDrawingContext e, ActiveMenuStyle objStyle)
        {
            // Throws InvalidCastException if the caller passes a style that is not an
            // ActiveMenuCategoryStyle.
            ActiveMenuCategoryStyle objCategoryStyle = (ActiveMenuCategoryStyle)objStyle;
            Graphics g = e.Graphics;

            // Draws into the text rectangle stored by the last MeasureLayout call.
            g.DrawString(m_strText,
                objCategoryStyle.TextStyle.Font,
                objCategoryStyle.TextStyle.Brush,
                m_rcTextBounds,
                objCategoryStyle.TextStyle.Format);

            // The pen width is the line rectangle's height (1), so the separator drawn along its
            // top edge is one unit thick.
            using (Pen p = new Pen(objCategoryStyle.LineColor, m_rcLineBounds.Height))
            {
                // The previous smoothing mode is restored after drawing, so later drawing on the
                // same Graphics keeps its mode.
                SmoothingMode oldSmoothingMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.Default;

                g.DrawLine(p, new PointF(m_rcLineBounds.Left, m_rcLineBounds.Top),
                    new PointF(m_rcLineBounds.Right, m_rcLineBounds.Top));

                g.SmoothingMode = oldSmoothingMode;
            }
        }

        private RectangleF m_rcTextBounds = RectangleF.Empty;
        private RectangleF m_rcLineBounds;
        public SizeF MeasureLayout(ContentLayoutEventArgs e, ActiveMenuStyle objStyle, float fltDisplayWidth, bool bSetValues)
        {
            ActiveMenuCategoryStyle objCategoryStyle = (ActiveMenuCategoryStyle)objStyle;
            // The text is wrapped to the display width and measured inside a box at most 100 units
            // high.
            SizeF size = new SizeF(fltDisplayWidth, 100);

            // Measure text
            size = e.Drawing.Graphics.MeasureString(
                m_strText,
                objCategoryStyle.TextStyle.Font, 
                size,
                objCategoryStyle.TextStyle.Format);
            // Example: at display width 200, text measuring 120x18 gives text bounds (0,0,120,18)
            // and a 200-wide line at y=18. The returned size is 120x19, so its width is the text's
            // width, not the display width.
            m_rcTextBounds = new RectangleF(new PointF(0, 0), size);

            // Line position
            m_rcLineBounds = new RectangleF(
                0,
                m_rcTextBounds.Bottom,
                fltDisplayWidth,
                1);
            size.Height += m_rcLineBounds.Height;

            // Return computed size
            return size;
        }

        private ListBase<ActiveMenuItem> m_objItems;
        public ListBase<ActiveMenuItem> Items
        {
            get
            {
                // Created on first access, so Dispose only has a list to dispose once Items has
                // been read.
                if (m_objItems == null) m_objItems = new ListBase<ActiveMenuItem>();
                return m_objItems;
            }
        }

        int IComparable<ActiveMenuCategory>.CompareTo(ActiveMenuCategory objCategory)
        {
            if (objCategory == null) throw new ArgumentNullException("objCategory");
            // Uses culture-sensitive comparison, and a category with null text sorts before any
            // category with text.
            return string.Compare(m_strText, objCategory.m_strText);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed guard skips cleanup on repeated calls, but base.Dispose is still
            // called each time.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objItems != null)
                    {
                        m_objItems.Dispose();
                        m_objItems = null;
                    }
                    m_strText = null;
                    m_objContextMenu = null;
                    // Clearing the events drops references to subscribers so they are not kept
                    // alive by this category.
                    this.TextChanged = null;
                    this.ExpandedChanged = null;
                    this.ContextMenuChanged = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
