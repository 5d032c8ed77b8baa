/*
 * Hosts a canvas in a Windows Forms control that owns a vertical and a horizontal scroll bar plus
 * a balloon tooltip. Both bars are created hidden on first access and placed during
 * OnControlLayout. The base class shows or hides them by reporting state through
 * OnScrollBarStateChanged. A bar's value change goes through ScrollBar_ValueChanged into OnScroll,
 * which writes it back to the canvas. Bar drags and mouse-wheel moves that change the view are
 * also raised as UserScroll.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Privivan.Ui.Forms;
using Privivan.Drawing;

namespace Privivan.Diagram
{
	public class ScrollableCanvasControl : CanvasControl
	{
		#region CompilerAttributes
		/// <summary>
		/// Raised only for user-driven scrolling (a bar's Scroll event or an effective mouse-wheel
		/// move), not for every value change.
		/// </summary>
		[field: NonSerialized]
		public event ScrollEventHandler UserScroll;
		#endregion

		#region Fields
		private VScrollBar m_objVScrollBar;
		private HScrollBar m_objHScrollBar;
		private ToolTip m_objToolTip;
		#endregion

		#region Constructors
		public ScrollableCanvasControl() {}
		#endregion

		#region Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private ToolTip ToolTip
		{
			// Created on first use with one-second initial and reshow delays; ShowAlways lets it
			// appear even when the form is not active.
			get
			{
				if (m_objToolTip == null)
				{
					m_objToolTip = new ToolTip();
					m_objToolTip.InitialDelay = 1000;
					m_objToolTip.ReshowDelay = 1000;
					m_objToolTip.IsBalloon = true;
					m_objToolTip.ShowAlways = true;
				}

				return m_objToolTip;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private VScrollBar VScrollBar
		{
			// First access has a side effect: it creates the bar hidden, hooks both events and
			// adds it to Controls, so the bar exists from then on.
			get
			{
				if (m_objVScrollBar == null)
				{
					m_objVScrollBar = new VScrollBar();
					m_objVScrollBar.Visible = false;
					m_objVScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
					m_objVScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
					this.Controls.Add(m_objVScrollBar);
				}

				return m_objVScrollBar;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private HScrollBar HScrollBar
		{
			get
			{
				if (m_objHScrollBar == null)
				{
					m_objHScrollBar = new HScrollBar();
					m_objHScrollBar.Visible = false;
					m_objHScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
					m_objHScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
					this.Controls.Add(m_objHScrollBar);
				}

				return m_objHScrollBar;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Clears the tooltip only when the removed page is the selected one, before the base class
		/// removes it.
		/// </summary>
		protected override void OnPageRemoved(CanvasPage objPage)
		{
			if (objPage == SelectedPage)
			{ UpdateElementTooltipInternal(null); }

			base.OnPageRemoved(objPage);
		}
		#endregion

		#region EventHandlers

		private void ScrollBar_ValueChanged(object sender, EventArgs e)
		{
			ScrollBar objScrollBar = (ScrollBar)sender;
			// Wraps the new value as a SmallIncrement event whose orientation follows the concrete
			// bar type.
			this.OnScroll(objScrollBar, new ScrollEventArgs(ScrollEventType.SmallIncrement, objScrollBar.Value, (objScrollBar is VScrollBar) ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll));
		}

		private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			OnUserScroll(e);
		}

		/// <summary>
		/// Only vertical wheel scrolling is tracked; when the bar is hidden the wheel is passed on
		/// without raising UserScroll.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (VScrollBarState.Visible)
			{
				// Scroll value unchanged in cases when the VScrollBar's value is near boundary.
				int iValueBeforeScrolling = this.GetCanvasScrollValue(EScrollBarType.Vertical);
				base.OnMouseWheel(e);
				int iValueAfterScrolling = this.GetCanvasScrollValue(EScrollBarType.Vertical);

				// For example, wheeling from 40 to 0 raises EndScroll with old value 40 and new
				// value 0.
				if (iValueBeforeScrolling != iValueAfterScrolling)
				{ OnUserScroll(new ScrollEventArgs(ScrollEventType.EndScroll, iValueBeforeScrolling, iValueAfterScrolling, ScrollOrientation.VerticalScroll)); }
			}
			else
			{ base.OnMouseWheel(e); }
		}

		protected virtual void OnUserScroll(ScrollEventArgs e)
		{
			ScrollEventHandler objHandler = UserScroll;
			if (objHandler != null)
			{ objHandler.Invoke(this, e); }
		}

		protected virtual void OnScroll(ScrollBar objScrollBar, ScrollEventArgs e)
		{
			EScrollBarType eScrollBarType = EScrollBarType.None;
			// Only this control's own two bars are accepted; any other bar throws.
			if (objScrollBar == VScrollBar)
			{ eScrollBarType = EScrollBarType.Vertical; }
			else if (objScrollBar == HScrollBar)
			{ eScrollBarType = EScrollBarType.Horizontal; }
			else
			{ throw new ArgumentException("Invalid scrollbar!", nameof(objScrollBar)); }

			this.SetCanvasScrollValue(objScrollBar.Value, eScrollBarType);
		}

		protected override void OnScrollBarStateChanged(ScrollBarStateChangedEventArgs e)
		{
			switch (e.ScrollBarType)
			{
				// Passes false as the second argument to Apply for both bars.
				case EScrollBarType.Vertical:	e.Apply(VScrollBar, false);		break;
				case EScrollBarType.Horizontal:	e.Apply(HScrollBar, false);		break;
				// Only Vertical and Horizontal are handled; any other type throws before the base
				// handler runs.
				default:	throw new ApplicationException("Unsupported scrollbar: '" + e.ScrollBarType.ToString() + "!");
			}

			base.OnScrollBarStateChanged(e);
		}

		[Browsable(false)]
		internal void UpdateElementTooltipInternal(ITooltipProvider objElement)
		{ TooltipUtility.ShowTooltip(this, ToolTip, objElement); }

		/// <summary>
		/// Removes space taken by visible bars, e.g. an 800-pixel-wide canvas with a 17-pixel
		/// vertical bar becomes 783 wide.
		/// </summary>
		public override Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider, in Rectangle rcClient)
		{
			Rectangle rcCanvas = base.GetCanvasRectangleInPixels(objDpiProvider, in rcClient);

			if (this.VScrollBarState.Visible)
			{ rcCanvas.Width -= this.VScrollBar.Width; }

			if (this.HScrollBarState.Visible)
			{ rcCanvas.Height -= this.HScrollBar.Height; }

			return rcCanvas;
		}

		protected override void OnControlLayout(LayoutEventArgs e)
		{
			Rectangle rcClient = ClientRectangle;
			// Reading both properties here ensures the bars exist before they are arranged.
			this.ArrangeScrollBarControls(ref rcClient, this.VScrollBar, this.HScrollBar);
			base.OnControlLayout(e);
		}

		private void HScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			this.HScrollBar_ValueChanged(sender, e);
		}

		private void HScrollBar_ValueChanged(object sender, EventArgs e)
		{
			this.SetCanvasScrollValue(this.HScrollBar.Value, EScrollBarType.Horizontal);
		}

		private void VScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			this.VScrollBar_ValueChanged(sender, e);
		}

		private void VScrollBar_ValueChanged(object sender, EventArgs e)
		{
			this.SetCanvasScrollValue(this.VScrollBar.Value, EScrollBarType.Vertical);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				// The tooltip is disposed here; the bars are only dereferenced, since as child
				// controls the base Control disposal takes care of them.
				if (bIsDisposing)
				{
					if (m_objToolTip != null)
					{
						m_objToolTip.Dispose();
						m_objToolTip = null;
					}

					m_objHScrollBar = null;
					m_objVScrollBar = null;
					UserScroll = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
