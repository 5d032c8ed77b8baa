/*
 * Hosts a WebCameraDevice. Start hands this control to the device as the parent of its capture
 * window, and Stop, which Dispose also calls, unsubscribes and stops the device. Each frame the
 * device reports passes through an InvokeManager, replaces and disposes the previously kept
 * bitmap, and invalidates the control. GetSnapshot returns a copy of the latest frame, and a
 * layout pass resizes the device window to the client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.ComponentModel;

namespace Privivan.Ui.Forms
{
	public class WebCameraControl : DisposableUserControl
	{
		/// <summary>
		/// Set by Start and cleared by Stop or by a failed Start; null means no camera is attached.
		/// </summary>
		private WebCameraDevice m_objDevice = null;
		/// <summary>
		/// Latest frame, owned by this control, which disposes it when the next frame arrives or
		/// when Stop runs.
		/// </summary>
		private Bitmap m_objCurrentFrame = null;
		private InvokeManager m_objInvokeManager = null;

		public WebCameraControl()
		{
			this.SetStyle(ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.UserMouse
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);

			// Every frame update is routed through this manager, with this control set as its
			// parent component.
			this.m_objInvokeManager = new InvokeManager
			{
				ParentComponent = this
			};
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WebCameraDevice Device
		{
			get
			{
				return (this.m_objDevice);
			}
		}

		public void Start(WebCameraDevice objDevice)
		{
			// The current device is stopped first, even if the new argument then turns out to be
			// null.
			this.Stop();

			if (objDevice == null)
			{
				throw (new ArgumentNullException("objDevice"));
			}

			this.m_objDevice = objDevice;

			try
			{
				this.m_objDevice.FrameChanged += new WebCameraDeviceFrameChangedEventHandler(Device_FrameChanged);
				// Passing this control makes the device's capture window a visible child of it,
				// sized to the client area.
				this.m_objDevice.Start(this);
			}
			catch
			{
				// The reference is dropped on failure so that IsStarted and OnLayout do not treat
				// the failed device as running.
				this.m_objDevice = null;

				throw;
			}
		}

		private void Device_FrameChanged(object sender, WebCameraFrameChangedEventArgs e)
		{
			this.m_objInvokeManager.InvokeIfRequired(new MethodInvoker(() =>
			{
				// The old frame is taken out of the field before it is disposed, so the field
				// never points at a disposed bitmap; the incoming frame is then kept as it is.
				Bitmap objCurrentFrame = this.m_objCurrentFrame;
				this.m_objCurrentFrame = null;

				if (objCurrentFrame != null)
				{
					objCurrentFrame.Dispose();
					objCurrentFrame = null;
				}

				this.m_objCurrentFrame = e.Frame;

				this.Invalidate();
			}));
		}

		public void Stop()
		{
			if (this.m_objDevice != null)
			{
				this.m_objDevice.FrameChanged -= new WebCameraDeviceFrameChangedEventHandler(Device_FrameChanged);
				this.m_objDevice.Stop();

				this.m_objDevice = null;
			}

			if (this.m_objCurrentFrame != null)
			{
				this.m_objCurrentFrame.Dispose();
				this.m_objCurrentFrame = null;
			}

			this.Invalidate();
		}

		public Bitmap GetSnapshot()
		{
			if ((m_objDevice != null) && (m_objCurrentFrame != null))
			  return (Bitmap)m_objCurrentFrame.Clone();

			return null;
		}

		public bool IsStarted
		{
			get
			{
				// Needs both an attached device and the Started state, so a paused device reads
				// false.
				return ((this.m_objDevice != null) && (this.m_objDevice.State == EWebCameraState.Started));
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			if (this.m_objDevice != null)
			{
				// Keeps the capture window the size of the client area; the device applies only
				// the width and height.
				this.m_objDevice.SetBounds(this.ClientRectangle);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Stop runs before the invoke manager is disposed.
					this.Stop();

					if (m_objInvokeManager != null)
					{
						m_objInvokeManager.Dispose();
						m_objInvokeManager = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
