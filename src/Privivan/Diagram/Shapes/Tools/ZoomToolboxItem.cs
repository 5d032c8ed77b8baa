/*
 * Zoom tool. A left click zooms by a factor of 1.5 around the pointer, in or out depending on the
 * modifier keys, and pressing both buttons fits the whole page. The cursor shows the current
 * direction. The press and release overrides skip the base defaults, so this tool records no press
 * and a click does not deselect it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Tools
{
	[Serializable]
	public class ZoomToolboxItem : ToolboxItem
	{
		#region Static

		private static float[] s_arrZoomLevels = new float[] { 1f / 4f, 1f / 2f, 3f / 4f, 1f, 2f, 4f, 8f };

		/// <summary>
		/// Loaded once and shared by every instance.
		/// </summary>
		private readonly static Cursor s_objZoomInCursor = UIResourceManager.GetCursor<ZoomToolboxItem>("loupe_plus");
		private readonly static Cursor s_objZoomOutCursor = UIResourceManager.GetCursor<ZoomToolboxItem>("loupe_minus");

		#endregion
		#region Fields

		private EZoomDirection m_intZoomDirection;

		#endregion
		#region Constructors

		public ZoomToolboxItem()
		{
		}

		#endregion
		#region Properties

		public EZoomDirection ZoomDirection
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return m_intZoomDirection; }
		}

		#endregion
		#region Methods

		#region Mouse Events

		public override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			ShapeCanvasControl objControl = (ShapeCanvasControl)objPageView.CanvasControl;

			if (objControl != null)
			{
				ShapePage objPage = objPageView.Page;
				Graphics objGraphics = e.Graphics;
				PointF ptMousePoint = e.Location;

				// Reads the global button state rather than e.Button, so a press while the other
				// button is already held counts as both.
				if ((Control.MouseButtons & (MouseButtons.Left | MouseButtons.Right)) == (MouseButtons.Left | MouseButtons.Right))
				{
					objControl.AutoZoomType = EAutoZoomType.FitPageWidthAndHeight;
				}
				else
				{
					switch (e.Button)
					{
						case MouseButtons.Left:
							{
								float fltSourceZoom = objControl.ZoomFactor;
								float fltFactor = 1.5f;

								if (m_intZoomDirection == EZoomDirection.In)
								{
									// For example, zoom 1.0 becomes 1.5 when zooming in and about
									// 0.667 when zooming out. A right press alone does nothing.
									fltSourceZoom *= fltFactor;
								}
								else
								{
									fltSourceZoom /= fltFactor;
								}

								objControl.ZoomLocation(ptMousePoint, fltSourceZoom);

								break;
							}
					}
				}
			}
		}

		public override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
		}

		public override void OnMouseMove(CanvasElementMouseEventArgs e)
		{
			e.Cursor = this.GetCursor(m_intZoomDirection);
		}

		#endregion
		#region Ctrl Key Events

		/// <summary>
		/// Both key handlers recompute the direction from the event's modifier flags: any of Ctrl,
		/// Shift or Alt selects zoom out, and none selects zoom in.
		/// </summary>
		public override void OnKeyDown(CanvasElementKeyEventArgs e)
		{
			bool bCtrl = e.Control || e.Shift || e.Alt;
			this.SetZoomDirection(e, bCtrl ? EZoomDirection.Out : EZoomDirection.In);
		}

		public override void OnKeyUp(CanvasElementKeyEventArgs e)
		{
			bool bCtrl = e.Control || e.Shift || e.Alt;
			this.SetZoomDirection(e, bCtrl ? EZoomDirection.Out : EZoomDirection.In);
		}

		#endregion
		#region SetZoomDirection

		private Cursor GetCursor(EZoomDirection intZoomDirection)
		{
			return intZoomDirection != EZoomDirection.In ? s_objZoomOutCursor : s_objZoomInCursor;
		}

		/// <summary>
		/// Changes the cursor only when the direction actually changes; OnMouseMove also sets it
		/// again on every move.
		/// </summary>
		private void SetZoomDirection(CanvasElementKeyEventArgs e, EZoomDirection intDirection)
		{
			if (m_intZoomDirection != intDirection)
			{
				m_intZoomDirection = intDirection;
				e.Cursor = this.GetCursor(intDirection);
			}
		}

		#endregion

		#endregion
	}
}
