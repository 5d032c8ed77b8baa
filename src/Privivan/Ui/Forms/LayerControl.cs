/*
 * Paints a control's surface from a cached off-screen canvas. The canvas is rebuilt only after
 * something marks it out of date. A move or a layout, or a layout of an overlapping sibling that
 * sits behind this control, calls UpdateLayer, which sets a flag and invalidates. The next
 * background paint then calls BuildLayer, which redraws the canvas through OnPaintLayer, and after
 * that the canvas is rendered. Scrolling and the mouse wheel only repaint from the existing
 * canvas. The control watches its parent's child list, so every sibling's Layout event stays
 * hooked while the control has that parent.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public class LayerControl : DisposableUserControl
	{
		#region Fields

		/// <summary>
		/// Starts true, so the first background paint builds the canvas; UpdateLayer sets it and
		/// OnPaintBackground clears it.
		/// </summary>
		private bool m_bUpdateNeeded = true;
		/// <summary>
		/// The parent that the handlers were attached to. It is kept because Parent already names
		/// the new parent by the time OnParentChanged runs, so detaching must use this stored one.
		/// </summary>
		private Control m_objParentInternal;
		/// <summary>
		/// The last built canvas; stays null until a build happens with a client area of nonzero
		/// width and height.
		/// </summary>
		private GraphicsCanvas m_objRender;

		#endregion

		#region Constructor

		public LayerControl()
		{
			SetStyle(ControlStyles.UserPaint, true);
			// The control does not repaint on resize by itself; the layout that a resize raises
			// marks the layer for rebuild instead, and OnPaintLayer supplies the background.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, false);
		}

		#endregion

		#region OnPaintBackground

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (m_bUpdateNeeded)
			{
				// The flag is cleared before building, so an UpdateLayer raised during the build
				// sets it again and causes another build later.
				m_bUpdateNeeded = false;
				BuildLayer();
			}

			// With no canvas yet, for example a zero-sized client area, nothing is drawn here.
			if (m_objRender != null)
			{
				m_objRender.Render(e);
			}
		}

		#endregion

		#region OnScroll

		protected override void OnScroll(ScrollEventArgs e)
		{
			base.OnScroll(e);
			// Scrolling only repaints from the cached canvas without rebuilding it;
			// LightBoxControl overrides this to rebuild.
			Invalidate();
		}

		#endregion

		#region OnMouseWheel

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}

		#endregion

		#region OnMove

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			// A move changes what lies behind the control, so the canvas is marked for rebuild.
			UpdateLayer();
		}

		#endregion

		#region OnLayout

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			UpdateLayer();
		}

		#endregion

		#region OnParentChanged

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// Handlers on the previous parent and its children are removed first, so a reparented
			// control stops reacting to its old siblings.
			if (m_objParentInternal != null)
			{
				RemoveParentListeners();
			}

			m_objParentInternal = Parent;
			if (m_objParentInternal != null)
			{
				// Every current sibling except this control gets Sibling_Layout; ControlAdded and
				// ControlRemoved keep that set in step as children come and go.
				foreach (Control objSibling in m_objParentInternal.Controls)
				{
					if (objSibling != this)
					{
						objSibling.Layout += Sibling_Layout;
					}
				}

				m_objParentInternal.ControlAdded += Parent_ControlAdded;
				m_objParentInternal.ControlRemoved += Parent_ControlRemoved;
			}
		}

		private void RemoveParentListeners()
		{
			foreach (Control objSibling in m_objParentInternal.Controls)
			{
				if (objSibling != this)
				{
					objSibling.Layout -= Sibling_Layout;
				}
			}

			m_objParentInternal.ControlAdded -= Parent_ControlAdded;
			m_objParentInternal.ControlRemoved -= Parent_ControlRemoved;
		}

		private void Parent_ControlRemoved(object sender, ControlEventArgs e)
		{
			Control objSibling = e.Control;
			if (objSibling != this)
			{
				objSibling.Layout -= Sibling_Layout;
			}
		}

		private void Parent_ControlAdded(object sender, ControlEventArgs e)
		{
			Control objSibling = e.Control;
			if (objSibling != this)
			{
				objSibling.Layout += Sibling_Layout;
			}
		}

		#endregion

		#region Sibling_Layout

		private void Sibling_Layout(object sender, LayoutEventArgs e)
		{
			if (Visible)
			{
				Control objControl = (Control)sender;
				if (objControl.Visible)
				{
					Control objParent = Parent;
					// A larger index in the parent's Controls means lower in the z-order, that is
					// behind this control, so only layouts of siblings that this control covers
					// matter.
					if ((objParent != null) && (objParent.Visible) && (objParent.Controls.IndexOf(objControl) > objParent.Controls.IndexOf(this)))
					{
						Rectangle rctIntersect = Bounds;
						rctIntersect.Intersect(objControl.Bounds);
						// Rebuild only on a real overlap: bounds (0,0,100,100) and a sibling at
						// (90,90,50,50) meet in 10x10 and rebuild, while a sibling starting at
						// x=100 meets with width 0 and does not.
						if ((rctIntersect.Width > 0) && (rctIntersect.Height > 0))
						{
							UpdateLayer();
						}
					}
				}
			}
		}

		#endregion

		#region BuildLayer

		/// <summary>
		/// Building is deferred to the next background paint, so many calls before that paint cost
		/// one build.
		/// </summary>
		protected void UpdateLayer()
		{
			m_bUpdateNeeded = true;
			Invalidate();
		}

		protected void BuildLayer()
		{
			Rectangle rctClientBounds = ClientRectangle;
			// With a zero width or height no build happens and any earlier canvas stays in place.
			if ((rctClientBounds.Width > 0)
			&& (rctClientBounds.Height > 0))
			{
				using (GraphicsCanvas.Reallocate(this, ref m_objRender))
				{
					Graphics objGraphics = m_objRender.Graphics;

					// The graphics state is saved and restored so transforms or clips set by an
					// OnPaintLayer override do not carry over into later builds on the same
					// canvas.
					GraphicsState objState = objGraphics.Save();
					try
					{
						OnPaintLayer(new PaintEventArgs(objGraphics, rctClientBounds));
					}
					finally
					{
						objGraphics.Restore(objState);
					}
				}

				// This paint finds the flag already clear, so it only renders the new canvas.
				Invalidate();
			}
		}

		#endregion

		#region OnPaintLayer

		/// <summary>
		/// The default content is what lies behind the control, drawn by GraphicsFactory; overrides
		/// call this first and then draw on top.
		/// </summary>
		protected virtual void OnPaintLayer(PaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;

			Rectangle rctClipBounds = ClientRectangle;
			GraphicsFactory.PaintTransparentBackgroundWithChildren(this, objGraphics, ref rctClipBounds);
		}

		#endregion

		#region WndProc

		/// <summary>
		/// False here; a subclass returning true makes WndProc answer hit tests as transparent, so
		/// mouse input goes to the window beneath.
		/// </summary>
		protected virtual bool SupportsClickThrough
		{
			get { return false; }
		}

		protected override void WndProc(ref Message m)
		{
			// Windows message that we want to trap
			const int WM_NCHITTEST = 0x84;
			// With this the LayerControl will act as transparent for mouse clicks
			const int HTTRANSPARENT = -1;

			if (SupportsClickThrough && (m.Msg == WM_NCHITTEST))
			{
				m.Result = (IntPtr)HTTRANSPARENT;
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// Sibling and parent handlers are removed so the parent's events no longer
					// point at a disposed control.
					if (m_objParentInternal != null)
					{
						RemoveParentListeners();
						m_objParentInternal = null;
					}
					if (m_objRender != null)
					{
						m_objRender.Dispose();
						m_objRender = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
