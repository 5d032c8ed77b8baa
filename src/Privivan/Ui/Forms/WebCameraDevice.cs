/*
 * Drives one video-capture device through avicap32 capture-window messages. Start creates a
 * capture window, which is a child of the given control when one is passed, connects the driver,
 * applies scaling, preview and preview rate, reads the video format and installs a frame callback.
 * Stop tears this down and always ends in the Stopped state. The callback turns each frame into a
 * GDI+ image using the stored format and raises FrameChanged with it. The window handle and the
 * state are shared by all members: most operations throw a WebCameraException without a window,
 * and every SetState call raises StateChanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Privivan.Ui.Forms.WebCamera.Api;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	public sealed class WebCameraDevice : DisposableObject
	{
		/// <summary>
		/// Preview interval in milliseconds as sent with WM_CAP_SET_PREVIEWRATE (33 ms is about 30
		/// frames a second), also used as the grab timer's period.
		/// </summary>
		public const int DefaultPreviewRate = 33;

		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint WM_CAP_SET_CALLBACK_FRAME = 0x0405;
		private const uint WM_CAP_GRAB_FRAME_NOSTOP = 0x043D;

		private int m_intDeviceNumber = 0;
		private string m_strDeviceName = null;
		private string m_strDeviceVersion = null;

		private EWebCameraState m_intState = EWebCameraState.Stopped;

		/// <summary>
		/// Capture window handle; zero means not started, and most methods check it before sending
		/// messages.
		/// </summary>
		private IntPtr m_hWnd = IntPtr.Zero;
		/// <summary>
		/// Applied only during Start, which is why SetScaling refuses changes unless the device is
		/// stopped.
		/// </summary>
		private bool m_bScaling = false;
		private int m_intPreviewRate = DefaultPreviewRate;
		/// <summary>
		/// Read from the driver in Start; the frame callback decodes every frame with it, and
		/// FrameSize reports its width and height.
		/// </summary>
		private NativeMethods.BITMAPINFO m_objVideoFormat;
		/// <summary>
		/// Held in a field so the delegate given to native code stays reachable; otherwise the
		/// garbage collector could reclaim it while the capture window still calls it.
		/// </summary>
		private Avicap32.VideoHeaderCallback m_objVideoHeaderCallBack;

		private System.Threading.Timer m_objTimer = null;

		/// <summary>
		/// Frees the HBITMAP created for each frame once GDI+ has its own copy.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		internal WebCameraDevice(int intDeviceNumber, string strDeviceName, string strDeviceVersion)
		{
			// A negative number or an empty name is rejected; the version may be null.
			if (intDeviceNumber < 0)
			{
				throw new ArgumentException("Invalid device number!");
			}
			else if (string.IsNullOrEmpty(strDeviceName))
			{
				throw new ArgumentNullException("strDeviceName");
			}

			this.m_intDeviceNumber = intDeviceNumber;
			this.m_strDeviceName = strDeviceName;
			this.m_strDeviceVersion = strDeviceVersion;
		}

		public int DeviceNumber
		{
			get
			{
				return (this.m_intDeviceNumber);
			}
		}

		public string DeviceName
		{
			get
			{
				return (this.m_strDeviceName);
			}
		}

		public string DeviceVersion
		{
			get
			{
				return (this.m_strDeviceVersion);
			}
		}

		public System.Drawing.Size FrameSize
		{
			get
			{
				return (GetFrameSize());
			}
		}

		private System.Drawing.Size GetFrameSize()
		{
			// The stored format is only reported while the device is not stopped; when stopped the
			// size is 0x0.
			if (this.State != EWebCameraState.Stopped)
			{
				return (new System.Drawing.Size(m_objVideoFormat.bmiHeader.biWidth, m_objVideoFormat.bmiHeader.biHeight));
			}
			else
			{
				return new System.Drawing.Size(0, 0);
			}

		}

		public EWebCameraState State
		{
			get
			{
				return (this.m_intState);
			}
		}

		private void SetState(EWebCameraState value)
		{
			// StateChanged is raised on every call, even when the value does not change.
			this.m_intState = value;

			this.OnStateChanged(EventArgs.Empty);
		}

		[field: NonSerialized()]
		public event EventHandler StateChanged = null;

		private void OnStateChanged(EventArgs e)
		{
			if (this.StateChanged != null)
			{
				this.StateChanged(this, e);
			}

		}

		public void SetBounds(System.Drawing.Rectangle rcBounds)
		{
			if (this.m_hWnd == IntPtr.Zero)
			{
				throw new WebCameraException("Device has not been initialized!");
			}

			// SWP_NOMOVE makes the call ignore X and Y, so only the width and height take effect,
			// and SWP_NOZORDER keeps the z-order.
			Privivan.Ui.Forms.WebCamera.Api.User32.SetWindowPos(this.m_hWnd, IntPtr.Zero, rcBounds.X, rcBounds.Y, rcBounds.Width, rcBounds.Height, SWP_NOMOVE | SWP_NOZORDER);

		}

		public bool Scaling
		{
			get
			{
				return (this.m_bScaling);
			}
			set
			{
				this.SetScaling(value);
			}
		}

		private void SetScaling(bool value)
		{
			if (this.State != EWebCameraState.Stopped)
			{
				throw new WebCameraException("The scaling can only be set when stopped!");
			}

			this.m_bScaling = value;
		}

		public void Start(Control objParentControl)
		{
			// A restart always begins with a full teardown of any previous session.
			Stop();

			SetState(EWebCameraState.Starting);

			try
			{
				// Each of these steps needs the window created here, and the format is read only
				// after scaling, preview and rate are set.
				this.m_hWnd = aviCapCreateCaptureWindow(objParentControl, this.m_intDeviceNumber);
				aviCapConnectToDriver(m_hWnd, m_intDeviceNumber);
				aviCapSetScale(m_hWnd, m_bScaling);
				aviCapSetPreview(m_hWnd, true);
				aviCapSetPreviewRate(m_hWnd, m_intPreviewRate);
				
				this.m_objVideoFormat = aviCapGetVideoFormat(m_hWnd);
			}
			catch
			{
				// On any failure Stop destroys a window that was already created and sets the
				// state to Stopped before the exception is rethrown.
				this.Stop();
				throw;
			}

			SetState(EWebCameraState.Started);

			StartFrameGrabbing();
		}

		private void CheckSupportedFrameSizes()
		{
			System.Drawing.Size[] framesizesToTry = new System.Drawing.Size[]{
					new System.Drawing.Size(640, 480),
					new System.Drawing.Size(320, 240),
					new System.Drawing.Size(160, 120),
					new System.Drawing.Size(768, 576),
					new System.Drawing.Size(384, 288),
					new System.Drawing.Size(196, 144)};

			foreach (System.Drawing.Size frameSize in framesizesToTry)
			{
				// Each candidate keeps the current format's header size, planes and bit count and
				// changes only the dimensions.
				NativeMethods.BITMAPINFO bmpInfoToTry = BuildVideoFormat(m_objVideoFormat, frameSize);

				try
				{
					// A rejected size is ignored; an accepted one stays set only until the next
					// attempt, and the final call restores the stored format.
					aviCapSetVideoFormat(m_hWnd, bmpInfoToTry);
				}
				catch
				{
					// unsupported videoformat
				}
			}

			// restore to former  format
			aviCapSetVideoFormat(m_hWnd, m_objVideoFormat);
		}

		private static IntPtr aviCapCreateCaptureWindow(Control objParentControl, int intDeviceNumber)
		{
			if (intDeviceNumber < 0)
			{
				throw new ArgumentOutOfRangeException("intDeviceNumber");
			}

			IntPtr intParentHWND = IntPtr.Zero;
			System.Drawing.Size szClientSize = new System.Drawing.Size(0, 0);

			uint intWindowStyle = 0;

			// Without a parent control the window has no parent, a style of 0 and a size of 0x0.
			if (objParentControl != null)
			{
				if (!objParentControl.IsHandleCreated)
				{
					// Forces the parent's handle to exist so the child window can be created under
					// it.
					objParentControl.CreateControl();
				}

				intParentHWND = objParentControl.Handle;
				szClientSize = objParentControl.ClientSize;
				intWindowStyle = Privivan.Ui.Forms.WebCamera.Api.User32.WS_CHILD | Privivan.Ui.Forms.WebCamera.Api.User32.WS_VISIBLE;
			}

			// The window title is the type's full name followed by ".Window".
			IntPtr hWnd = Avicap32.capCreateCaptureWindow(typeof(WebCameraDevice).FullName + ".Window", intWindowStyle, 0, 0, szClientSize.Width, szClientSize.Height, intParentHWND, intDeviceNumber);

			if (hWnd == IntPtr.Zero)
			{
				throw new WebCameraException("Unable to create the Capture Window!");
			}

			return (hWnd);
		}

		private static void aviCapDestroyCaptureWindow(IntPtr hWnd)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");

			Privivan.Ui.Forms.WebCamera.Api.User32.DestroyWindow(hWnd);
		}

		private static void aviCapConnectToDriver(IntPtr hWnd, int intDeviceNumber)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");
			else if (intDeviceNumber < 0)
			  throw new ArgumentOutOfRangeException("intDeviceNumber");

			// A result of zero or less is treated as failure, here and in the helpers that follow.
			if (Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_DRIVER_CONNECT, new IntPtr(intDeviceNumber), new IntPtr(0)).ToInt32() <= 0)
			{
				throw new WebCameraException("Unable to connect to the device #" + intDeviceNumber.ToString() + "!");
			}
		}

		private static void aviCapDisconnectDriver(IntPtr hWnd, int intDeviceNumber)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");
			else if (intDeviceNumber < 0)
			  throw new ArgumentOutOfRangeException("intDeviceNumber");

			Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_DRIVER_DISCONNECT, new IntPtr(intDeviceNumber), new IntPtr(0));
		}

		private static void aviCapSetScale(IntPtr hWnd, bool bScaling)
		{
			if (hWnd == IntPtr.Zero)
			{
				throw new ArgumentNullException("hWnd");
			}

			// True sends 1 and false sends -1 as the WParam, the same convention aviCapSetPreview
			// uses.
			if (Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_SET_SCALE, (bScaling ? new IntPtr(1) : new IntPtr(-1)), new IntPtr(0)).ToInt32() <= 0)
			{
				throw new WebCameraException("Unable to enable/disable scaling of device!");
			}
		}

		private static void aviCapSetPreview(IntPtr hWnd, bool bPreview)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");

			if (Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_SET_PREVIEW, (bPreview ? new IntPtr(1) : new IntPtr(-1)), new IntPtr(0)).ToInt32() <= 0)
			{
				throw new WebCameraException("Unable to set preview mode!");
			}
		}

		private static void aviCapSetPreviewRate(IntPtr hWnd, int intPreviewRate)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");

			if (Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_SET_PREVIEWRATE, new IntPtr(intPreviewRate), new IntPtr(0)).ToInt32() <= 0)
			{
				throw new WebCameraException("Unsupported preview rate: " + intPreviewRate.ToString() + "!");
			}
		}

		private static NativeMethods.BITMAPINFO aviCapGetVideoFormat(IntPtr hWnd)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");

			NativeMethods.BITMAPINFO objVideoFormat = new NativeMethods.BITMAPINFO();

			// Passing the structure's size lets the driver fill in at most one BITMAPINFO.
			if (Gdi32.SendBitmapMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_GET_VIDEOFORMAT, Marshal.SizeOf(objVideoFormat), ref objVideoFormat) <= 0)
			{
				throw new WebCameraException("Unsupported videoformat!");
			}

			return (objVideoFormat);
		}

		private static void aviCapSetVideoFormat(IntPtr hWnd, NativeMethods.BITMAPINFO objBmpInfo)
		{
			if (hWnd == IntPtr.Zero)
				throw new ArgumentNullException("hWnd");

			if (Gdi32.SendBitmapMessage(hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_SET_VIDEOFORMAT, Marshal.SizeOf(objBmpInfo), ref objBmpInfo) <= 0)
			{
				throw new WebCameraException("Unsupported videoformat!");
			}
		}

		private static void aviCapGrabFrame(IntPtr hWnd)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");

			if (Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(hWnd, WM_CAP_GRAB_FRAME_NOSTOP, new IntPtr(0), new IntPtr(0)).ToInt32() <= 0)
			{
				throw new WebCameraException("Unable to grab frame!");
			}
		}

		private static void aviCapSetFrameCallBack(IntPtr hWnd, Avicap32.VideoHeaderCallback objVideoHeaderCallBack)
		{
			if (hWnd == IntPtr.Zero)
			  throw new ArgumentNullException("hWnd");

			if (Avicap32.SendHeaderMessage(hWnd, WM_CAP_SET_CALLBACK_FRAME, 0, objVideoHeaderCallBack).ToInt32() <= 0)
			{
				throw new WebCameraException("Unable to set the callback function!");
			}
		}

		private static NativeMethods.BITMAPINFO BuildVideoFormat(NativeMethods.BITMAPINFO objSourceBitmapInfo, System.Drawing.Size szFrameSize)
		{
			NativeMethods.BITMAPINFO objVideoFormat = new NativeMethods.BITMAPINFO();

			// Header fields that are not copied here stay at zero in the new format.
			objVideoFormat.bmiHeader.biSize = objSourceBitmapInfo.bmiHeader.biSize;
			objVideoFormat.bmiHeader.biWidth = szFrameSize.Width;
			objVideoFormat.bmiHeader.biHeight = szFrameSize.Height;
			objVideoFormat.bmiHeader.biPlanes = objSourceBitmapInfo.bmiHeader.biPlanes;
			objVideoFormat.bmiHeader.biBitCount = objSourceBitmapInfo.bmiHeader.biBitCount;

			return (objVideoFormat);
		}

		public void StartFrameGrabbing()
		{
			if (m_hWnd == IntPtr.Zero)
			{
				throw new WebCameraException("Device not started!");
			}

			// Any earlier callback and timer are cleared first, so at most one callback is
			// registered.
			StopFrameGrabbing();

			this.m_objVideoHeaderCallBack = new Avicap32.VideoHeaderCallback(OnVideoFrameCallBack);
			aviCapSetFrameCallBack(m_hWnd, this.m_objVideoHeaderCallBack);
		}

		private void StartTimer()
		{
			StopTimer();

			// Fires at once and then every m_intPreviewRate ms on thread-pool threads; each tick
			// sends a grab-frame message to the capture window.
			this.m_objTimer = new System.Threading.Timer(Timer_Tick, null, 0, this.m_intPreviewRate);
		}

		private void StopTimer()
		{
			if (this.m_objTimer != null)
			{
				this.m_objTimer.Dispose();
				this.m_objTimer = null;
			}
		}

		private void Timer_Tick(object state)
		{
			aviCapGrabFrame(this.m_hWnd);
		}

		/// <summary>
		/// Stops the frames, the callback as well as the timer; Start (or StartFrameGrabbing) sets
		/// the callback again.
		/// </summary>
		public void Pause()
		{
			// Subscribers see two changes, first Pausing and then Paused.
			SetState(EWebCameraState.Pausing);

			StopTimer();

			// StopFrameGrabbing throws without a window, and a registered callback means the
			// window still exists.
			if (this.m_objVideoHeaderCallBack != null)
			{
				StopFrameGrabbing();
			}

			SetState(EWebCameraState.Paused);
		}

		public void StopFrameGrabbing()
		{
			if (m_hWnd == IntPtr.Zero)
			{
				throw new WebCameraException("Device not started!");
			}

			StopTimer();

			if (this.m_objVideoHeaderCallBack != null)
			{
				// Registering a null callback removes the frame callback from the capture window.
				aviCapSetFrameCallBack(m_hWnd, null);
				this.m_objVideoHeaderCallBack = null;
			}
		}

		private void OnVideoFrameCallBack(IntPtr hwnd, ref Avicap32.VIDEOHEADER hdr)
		{
			// The screen DC serves as the device context for CreateDIBitmap and is released in the
			// finally block, even when decoding throws.
			var screenDC = NativeMethods.GetDC(IntPtr.Zero);

			try
			{
				// Builds a device-dependent bitmap from the frame's raw bytes, using the format
				// read in Start.
				var frameHBmp = NativeMethods.CreateDIBitmap(screenDC, ref m_objVideoFormat.bmiHeader, NativeMethods.CBM.CBM_INIT, hdr.lpData, ref m_objVideoFormat, NativeMethods.DIB_COLORS.DIB_RGB_COLORS);

				if (frameHBmp == IntPtr.Zero)
				{
					throw new WebCameraException("Unable to allocate DIB!");
				}

				// FromHbitmap copies the pixels into a GDI+ bitmap, so the HBITMAP can be freed at
				// once; the new image passes to the subscribers, who own it.
				var frameImage = System.Drawing.Image.FromHbitmap(frameHBmp);
				DeleteObject(frameHBmp);
				OnFrameChanged(new WebCameraFrameChangedEventArgs(frameImage));
			}
			finally
			{
				if (screenDC != IntPtr.Zero)
				{
					NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
					screenDC = IntPtr.Zero;
				}
			}
		}

		[field: NonSerialized()]
		public event WebCameraDeviceFrameChangedEventHandler FrameChanged;

		private void OnFrameChanged(WebCameraFrameChangedEventArgs e)
		{
			if (this.FrameChanged != null)
			{
				this.FrameChanged(this, e);
			}

		}

		public void Stop()
		{
			// With no window (a Start whose window could not be created) only the state goes
			// back to Stopped. The state goes to Stopped even if teardown throws.
			if (m_hWnd != IntPtr.Zero)
			{
				try
				{
					SetState(EWebCameraState.Stopping);
					// The frame callback and timer are removed before the driver is disconnected
					// and the window destroyed.
					StopFrameGrabbing();
					aviCapDisconnectDriver(m_hWnd, this.m_intDeviceNumber);
					aviCapDestroyCaptureWindow(m_hWnd);

					m_hWnd = IntPtr.Zero;
				}
				finally
				{
					SetState(EWebCameraState.Stopped);
				}
			}
			else if (m_intState != EWebCameraState.Stopped)
			{
				SetState(EWebCameraState.Stopped);
			}
		}

		public void ShowVideoDialog()
		{
			if (m_hWnd == IntPtr.Zero)
			{
				throw new WebCameraException("Device not started!");
			}

			// The result is not checked; the dialog is the one the driver provides.
			Privivan.Ui.Forms.WebCamera.Api.User32.SendMessage(m_hWnd, Privivan.Ui.Forms.WebCamera.Api.User32.WM_CAP_DLG_VIDEOSOURCE, new IntPtr(0), new IntPtr(0));
		}

		public override string ToString()
		{
			// Example: name "Cam" with version "1.0" gives "Cam [1.0]", and a null version gives
			// "Cam []".
			return (m_strDeviceName + " [" + m_strDeviceVersion + "]");
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Stop runs before the handlers are cleared, so subscribers still receive the
					// final change to Stopped.
					Stop();

					this.StateChanged = null;
					this.FrameChanged = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}

}
