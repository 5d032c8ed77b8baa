/*
 * A scrollable menu control that hands measuring, painting and mouse input to a replaceable
 * ActiveMenuView. It keeps its own vertical and horizontal scroll bar controls in step with the
 * scroll state held by ScrollViewControl. The base reports scroll bar state through
 * OnScrollBarStateChanged, which pushes it onto the child scroll bars, and user scrolling comes
 * back through ScrollBar_ValueChanged and OnScroll into SetCanvasScrollValue. Changes to the item
 * list trigger a new layout and a repaint, and ItemClick is raised through FireOnItemClick. The
 * menu owns its item collection and its view and disposes both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    [DefaultEvent("ItemClick")]
    public class ActiveMenu : ScrollViewControl
    {
        private ActiveMenuItemCollection m_objItems = null;
        private ActiveMenuView m_objView = null;

        private VScrollBar m_objVScrollBar = null;
        private HScrollBar m_objHScrollBar = null;

        public ActiveMenu()
        {
            // A GroupView is the default view, and assigning another View later disposes it.
            this.View = new GroupView();

            m_objVScrollBar = new VScrollBar();
            m_objHScrollBar = new HScrollBar();
            // The scroll bars start hidden. Their visibility and range come from the state applied
            // in OnScrollBarStateChanged.
            m_objVScrollBar.Visible = false;
            m_objHScrollBar.Visible = false;

            m_objHScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
            m_objVScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);

            this.Controls.AddRange(new Control[] { m_objHScrollBar, m_objVScrollBar });
        }

        protected override void OnScrollBarStateChanged(ScrollBarStateChangedEventArgs e)
        {
            switch (e.ScrollBarType)
            {
                case EScrollBarType.Vertical:
                    {
                        // Copies the base's state onto the matching child scroll bar; any other
                        // scroll bar type throws.
                        e.Apply(m_objVScrollBar, false);
                        break;
                    }
                case EScrollBarType.Horizontal:
                    {
                        e.Apply(m_objHScrollBar, false);
                        break;
                    }
                default:
                    {
                        throw new ApplicationException("Unsupported scrollbar: '" + e.ScrollBarType.ToString() + "!");
                    }
            }

            base.OnScrollBarStateChanged(e);
        }

        private void ScrollBar_ValueChanged(Object sender, EventArgs e)
        {
            var objScrollBar = (ScrollBar)sender;
            // Every value change is reported as a SmallIncrement carrying the new value, whatever
            // the user actually did. OnScroll reads only the scroll bar's Value.
            this.OnScroll(objScrollBar, new ScrollEventArgs(ScrollEventType.SmallIncrement, objScrollBar.Value));
        }

        protected virtual void OnScroll(ScrollBar objScrollBar, ScrollEventArgs e)
        {
            EScrollBarType intScrollBarType = EScrollBarType.None;
            if (objScrollBar == m_objVScrollBar)
            {
                intScrollBarType = EScrollBarType.Vertical;
            }
            else if (objScrollBar == m_objHScrollBar)
            {
                intScrollBarType = EScrollBarType.Horizontal;
            }
            else
            {
                // Only this control's two scroll bars are accepted.
                throw new ArgumentOutOfRangeException("objScrollBar");
            }

            this.SetCanvasScrollValue(objScrollBar.Value, intScrollBarType);
        }

        protected override void MeasureContentLayout(ContentLayoutEventArgs e, out SizeF szOutDeviceLayoutSize, out SizeF szOutDevicePageSize)
        {
            szOutDeviceLayoutSize = new SizeF();
            szOutDevicePageSize = new SizeF();

            if (this.View != null)
            {
                // The view's measured size serves as both the layout size and the page size. With
                // no view, both stay empty.
                szOutDeviceLayoutSize = this.View.FireOnMeasureContentLayout(e);
                szOutDevicePageSize = szOutDeviceLayoutSize;
            }
        }

        public ActiveMenuItemCollection Items
        {
            get
            {
                if (m_objItems == null)
                {
                    m_objItems = new ActiveMenuItemCollection(this);
                    // The handler is attached once, when the collection is first created on
                    // access.
                    m_objItems.ListChanged += new Privivan.Collections.ListBaseChangedEventHandler(Items_ListChanged);
                }
                return m_objItems;
            }
        }

        private void Items_ListChanged(object sender, Privivan.Collections.ListBaseChangedEventArgs e)
        {
            // Insert, remove and move change the arrangement, so they trigger layout and a
            // repaint. Other change kinds are ignored here.
            switch (e.ListChangedType)
            {
                case Privivan.Collections.EListBaseChangedType.Insert:
                case Privivan.Collections.EListBaseChangedType.Remove:
                case Privivan.Collections.EListBaseChangedType.Move:
                    {
                        this.PerformLayout();
                        this.Invalidate();
                        break;
                    }
            }
        }

        #region management methods for group items
        internal void BeforeItemInserted(Int32 intIndex, ActiveMenuItem objItem)
        {
            // Attaches the item to this menu before it enters the collection.
            objItem.SetControl(this);
        }

        internal void AfterItemInserted(Int32 intIndex, ActiveMenuItem objItem)
        {
        }

        internal void BeforeItemRemoved(Int32 intIndex, ActiveMenuItem objItem)
        {
        }

        internal void AfterItemRemoved(Int32 intIndex, ActiveMenuItem objItem)
        {
        }

        internal void BeforeItemUpdated(Int32 intIndex, ActiveMenuItem objItem)
        {
        }

        internal void AfterItemUpdated(Int32 intIndex, ActiveMenuItem objItem)
        {
        }

        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActiveMenuView View
        {
            get { return m_objView; }
            set
            {
                // The menu owns its view: setting a new one disposes the old; setting the same
                // instance again keeps it.
                if (m_objView != null && m_objView != value)
                {
                    m_objView.Dispose();
                    m_objView = null;
                }
                m_objView = value;
                if (m_objView != null)
                {
                    // Binds the new view to this menu before the control repaints with it.
                    m_objView.SetControl(this);
                }
                this.Invalidate();
            }
        }

        protected override void OnPaintControl(ControlDrawingContext e)
        {
            // The base background is painted only for a transparent BackColor; otherwise the view
            // or the default painter draws everything.
            if (ColorUtility.IsTransparent(this.BackColor))
            {
                base.OnPaintControl(e);
            }

            if (this.View != null)
            {
                this.View.FireOnPaint(e);
            }
            else
            {
                // Without a view, the static default painter draws the control.
                ActiveMenuView.PaintDefault(this, e);
            }
        }

        public override Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider, in Rectangle rcClient)
        {
            // The canvas shrinks by the visible scroll bars. For example, a 200 x 100 area with a
            // 17 pixel wide vertical bar shown becomes 183 x 100.
            Rectangle rc = base.GetCanvasRectangleInPixels(objDpiProvider, rcClient);

            // adjust clientarea, if scrollbar is visible
            if (this.VScrollBarState.Visible)
            {
                rc.Width -= m_objVScrollBar.Width;
            }

            if (this.HScrollBarState.Visible)
            {
                rc.Height -= m_objHScrollBar.Height;
            }

            return rc;
        }

        protected override void OnControlLayout(LayoutEventArgs e)
        {
            var rc = this.ClientRectangle;
            // The scroll bars are placed within the client rectangle before the base lays out the
            // rest.
            this.ArrangeScrollBarControls(ref rc, m_objVScrollBar, m_objHScrollBar);

            base.OnControlLayout(e);
        }

        protected override void OnContentLayout(ContentLayoutEventArgs e)
        {
            if (this.View != null)
            {
                // The view's before-measure and after-measure hooks bracket the base content
                // layout.
                this.View.FireOnBeforeMeasure(e);
            }

            base.OnContentLayout(e);

            if (this.View != null)
            {
                this.View.FireOnAfterMeasure(e);
            }
        }

        #region mouse events

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The base handles each mouse event first, then the view gets it. Without a view, only
            // the base sees mouse input.
            base.OnMouseMove(e);

            if (this.View != null) this.View.FireOnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (this.View != null) this.View.FireOnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.View != null) this.View.FireOnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (this.View != null) this.View.FireOnMouseLeave(e);
        }
        #endregion

        /// <summary>
        /// The event's backing field is excluded from serialization.
        /// </summary>
        [field: NonSerialized]
        public event ActiveMenuItemClickEventHandler ItemClick;

        /// <summary>
        /// Internal entry point for raising ItemClick through the overridable OnItemClick.
        /// </summary>
        internal void FireOnItemClick(ActiveMenuItemClickEventArgs e)
        {
            this.OnItemClick(e);
        }

        protected virtual void OnItemClick(ActiveMenuItemClickEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }

        internal void InvalidateObject(ActiveMenuObject objItem)
        {
            // Without a view, invalidating an object does nothing.
            if (this.View != null)
            {
                this.View.Invalidate(objItem);
            }
        }

        protected override void Dispose(Boolean bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objItems != null)
                    {
                        // Detaching first means no ListChanged raised while the collection is
                        // disposed reaches the layout code.
                        m_objItems.ListChanged -= Items_ListChanged;
                        m_objItems.Dispose();
                        m_objItems = null;
                    }

                    if (m_objView != null)
                    {
                        m_objView.Dispose();
                        m_objView = null;
                    }

                    if (m_objVScrollBar != null)
                    {
                        // The scroll bars are only dereferenced here; they remain in Controls.
                        m_objVScrollBar = null;
                    }

                    if (m_objHScrollBar != null)
                    {
                        m_objHScrollBar = null;
                    }

                    // Clearing ItemClick releases all subscribers.
                    this.ItemClick = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }

    /// <summary>
    /// Holds menu categories in a ListBase configured by its two flags to reject null entries and
    /// to dispose its items.
    /// </summary>
    internal class ActiveMenuCategoryCollection : Privivan.Collections.ListBase<ActiveMenuCategory>
    {
        public ActiveMenuCategoryCollection() : base()
        { }

        #region implemented abstracts
        protected override bool AllowNull => false;
        protected override bool DisposeItems => true;
        #endregion
    }
}
