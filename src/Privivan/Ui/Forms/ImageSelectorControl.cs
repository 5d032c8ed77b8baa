using Privivan.ComponentModel;
using Privivan.ComponentModel.Design;
using Privivan.Drawing;
using Privivan.Windows.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using Privivan.Ui.Forms.PropertyListInternal;
using Privivan.Io;
using System.Reflection;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Privivan.Ui.Forms.ImageSelectorControlImageEventArgs
	/// </summary>
	public class ImageSelectorControlImageEventArgs: EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public ImageSelectorControlImageEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		/// <param name="objImage">
		/// Value for <see cref="P:Image"/>.
		/// </param>
		public ImageSelectorControlImageEventArgs(Image objImage)
		{
			Image = objImage;
		}

		#endregion // Constructors
		#region -> Image

		/// <summary>
		/// Gets the image, otherwise <b>null</b>.
		/// </summary>
		public Image Image { get; private set; }

		#endregion
	}

	/// <summary>
	/// Privivan.Ui.Forms.ImageSelectorControl
	/// </summary>
	[Designer(typeof(ImageSelectorControlDesigner))]
	[DefaultProperty("Image")]
	[DefaultEvent("ImageChanged")]
	public class ImageSelectorControl: FixedSizeControl, IUiOperationControl
	{
		#region Image specific utility methods

		/// <summary>
		/// Privivan.Ui.Forms.ImageSelectorControl.ImageDataObjectFormatPasteHandler
		/// </summary>
		public class ImageDataObjectFormatPasteHandler: DataObjectFormatPasteHandler
		{
			#region Constructors

			/// <summary>
			/// Initializes a new instance of this class.
			/// </summary>
			public ImageDataObjectFormatPasteHandler()
				: base(DataObjectFormat.ImageAnyFormats)
			{
			}

			#endregion // Constructors
			#region Methods

			/// <summary>
			/// Sets the Image for the <see cref="T:ImageSelectorControl"/>, either directly or
			/// via the <see cref="F:ImageSelectorControl.ApplyingImage"/> event.
			/// </summary>
			protected void SetImage(ImageSelectorControl objImageSelectorControl, Image objImage)
			{
				// When a handler is attached it takes over applying the image, and the Image
				// property is left untouched so the host decides what to store.
				if (objImageSelectorControl.ApplyingImage != null)
				{
					objImageSelectorControl.ApplyingImage(objImageSelectorControl, new ImageSelectorControlImageEventArgs(objImage));
				}
				else
				{
					// Going through the property descriptor rather than assigning Image directly
					// lets the change pass through the component model, so designers and change
					// notifications see it.
					PropertyDescriptorUtility.SetPropertyValue(objImageSelectorControl, "Image", objImage);
				}
			}

			/// <summary>
			/// See <see cref="M:Privivan.Ui.Forms.DataObjectFormatPasteHandler.TryGetData(System.Windows.Forms.Control,Privivan.Ui.Forms.ICustomDataObject,Privivan.Ui.Forms.DataObjectFormat,System.Object@)"/>.
			/// </summary>
			protected override bool TryGetData(Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, out object objOutData)
			{
				// Only reports whether an image in the given format can be read; applying it is
				// left to PasteData.
				if (CustomDataObjectUtility.TryGetImageAny(objDataObject, objFormat, out Image objImageClone))
				{
					objOutData = objImageClone;
					return true;
				}
				objOutData = null;
				return false;
			}

			/// <summary>
			/// See <see cref="M:Privivan.Ui.Forms.DataObjectFormatPasteHandler.PasteData(System.Windows.Forms.Control,Privivan.Ui.Forms.ICustomDataObject,Privivan.Ui.Forms.DataObjectFormatPasteSettings,Privivan.Ui.Forms.DataObjectFormat,System.Object)"/>.
			/// </summary>
			protected override bool PasteData(Control objControl, ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings, DataObjectFormat objFormat, object objData)
			{
				// A null or non-image value is refused with false instead of clearing the current
				// image.
				Image objImage = objData as Image;
				if (objImage != null)
				{
					// The double cast goes through object because this handler is only registered
					// by ImageSelectorControl.PasteFormats, so the control is always of that type.
					ImageSelectorControl objImageSelectorControl = (ImageSelectorControl)(object)objControl;
					SetImage(objImageSelectorControl, objImage);
					return true;
				}
				else
				{
					return false;
				}
			}

			#endregion // Methods
		}

		#endregion // Image specific utility methods
		#region Data

		private PropertyListInternal.ComboBoxButton m_cmdButton;
		private Size m_szImageSize = new Size(48, 48);
		private Image m_objImage = null;
		private DataObjectFormatPasteHandlerCollection m_objPasteFormats;
		private Point? m_pntDragMouseDown;

		#endregion // Data

		#region -> PasteFormats

		private DataObjectFormatPasteHandlerCollection PasteFormats
		{
			get
			{
				// Created lazily on first use and cached; Dispose disposes it and sets it to null,
				// so a later access would build a new one.
				return m_objPasteFormats = ((m_objPasteFormats != null) ? m_objPasteFormats : new DataObjectFormatPasteHandlerCollection(this)
				{
					new ImageDataObjectFormatPasteHandler(),
				});
			}
		}

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public ImageSelectorControl()
			: base(EFixedSizeControlStyle.Latch)
		{
			// Set styles
			SetStyle(
				  ControlStyles.UserPaint
				| ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.Selectable
				| ControlStyles.StandardClick
				| ControlStyles.StandardDoubleClick
				| ControlStyles.UserMouse
				| ControlStyles.SupportsTransparentBackColor
				, true
				);

			// Must run after SetStyle so the drop-down button is added to a control whose styles
			// are already set.
			InitializeComponent();
		}

		#endregion // Constructors
		#region InitializeComponent

		private void InitializeComponent()
		{
			// Create combobox button
			m_cmdButton = new PropertyListInternal.ComboBoxButton();
			m_cmdButton.TabStop = false;
			m_cmdButton.MouseDown += new MouseEventHandler(Button_MouseDown);
			Controls.Add(m_cmdButton);
		}

		#endregion
		#region Methods

		private void Button_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Clicking the button toggles the menu: a second click closes a menu that is
				// already open instead of reopening it.
				ContextMenuStrip objContextMenuStrip = ContextMenuStrip;
				if (objContextMenuStrip != null)
				{
					if (objContextMenuStrip.Visible)
					{
						objContextMenuStrip.Close(ToolStripDropDownCloseReason.CloseCalled);
					}
					else
					{
						// Anchors at the bottom-right corner and opens below-left, so the menu's
						// right edge lines up with the button, for example at (Width, Height) =
						// (65, 48).
						Point pnt = new Point(Width, Height);
						objContextMenuStrip.Show(this, pnt, ToolStripDropDownDirection.BelowLeft);
					}
				}
			}
		}

		#endregion
		#region ContextMenuStrip

		/// <summary>
		/// Gets or sets the context menu strip.
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return base.ContextMenuStrip;
			}
			set
			{
				// Unhooks the old menu before replacing it, so a strip that is no longer in use
				// does not keep this control alive or call back into it.
				if (ContextMenuStrip != null)
				{
					ContextMenuStrip.Closing -= new ToolStripDropDownClosingEventHandler(ContextMenuStrip_Closing);
				}
				base.ContextMenuStrip = value;
				if (value != null)
				{
					value.Closing += new ToolStripDropDownClosingEventHandler(ContextMenuStrip_Closing);
				}
			}
		}

		private void ContextMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// A click on the drop-down button also counts as an outside click and would close the
			// menu before Button_MouseDown ran, which would then reopen it; cancelling the close
			// here lets the button's own toggle close it.
			if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && m_cmdButton != null && m_cmdButton.Visible)
			{
				Point pntMouse = Control.MousePosition;
				Point pntMouseOnButton = m_cmdButton.PointToClient(pntMouse);
				// The bounds check includes Width and Height, so a click exactly on the right or
				// bottom edge still counts as on the button.
				if (pntMouseOnButton.X >= 0 && pntMouseOnButton.X <= m_cmdButton.Width && pntMouseOnButton.Y >= 0 && pntMouseOnButton.Y <= m_cmdButton.Height)
				{
					e.Cancel = true;
				}
			}
		}

		#endregion
		#region -> ImageSize

		/// <summary>
		/// Gets or sets the size of the image.
		/// </summary>
		public Size ImageSize
		{
			get { return m_szImageSize; }
			set
			{
				// Setting the same size is ignored so the layout is not recalculated for nothing.
				if (value != ImageSize)
				{
					m_szImageSize = value;
					// The fixed size depends on ImageSize, see GetFixedContentSize.
					AdjustSize();
				}
			}
		}

		#endregion // ImageSize
		#region -> Image

		/// <summary>
		/// Gets or sets the image to display.
		/// </summary>
		[Obfuscation(Exclude = true)]
		[Editor(typeof(Privivan.ComponentModel.Design.ImageEditor), typeof(UITypeEditor))]
		[DefaultValue(null)]
		public Image Image
		{
			get { return m_objImage; }
			set
			{
				// Compares by reference only; assigning a different Image instance with the same
				// pixels still repaints and raises ImageChanged.
				if (value != Image)
				{
					m_objImage = value;
					Invalidate();
					OnImageChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The designer persists Image only when one is set, which matches the DefaultValue(null)
		/// attribute.
		/// </summary>
		private bool ShouldSerializeImage()
		{
			return Image != null;
		}

		private bool CanResetImage()
		{
			return true;
		}

		private void ResetImage()
		{
			// Resets through the property descriptor so the designer records the change and it can
			// be undone.
			PropertyDescriptorUtility.SetPropertyValue(this, "Image", (Image)null);
		}

		#region Event ImageChanged

		/// <summary>
		/// Occurs when the property <see cref="P:Image"/> changed.
		/// </summary>
		[field: NonSerializedAttribute()]
		public event EventHandler ImageChanged;
		/// <summary>
		/// Raises the <see cref="M:ImageChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnImageChanged(EventArgs e)
		{
			if (ImageChanged != null)
				ImageChanged(this, e);
		}

		#endregion
		#region Event ApplyingImage

		/// <summary>
		/// Occurs when paste a image onto this control.
		/// </summary>
		[field: NonSerializedAttribute()]
		public event ImageSelectorControlImageEventHandler ApplyingImage;

		#endregion
		#endregion

		#region GetFixedContentSize(FixedSizeArgs)

		/// <summary>
		/// See <see cref="M:FixedSizeControl.GetFixedContentSize(FixedSizeArgs)"/>.
		/// </summary>
		protected override Size GetFixedContentSize(FixedSizeArgs e)
		{
			int nButtonWidth = ButtonWidth;
			// The content is ImageSize plus a strip for the button on the right; for example a
			// 48x48 image with a 17-pixel scroll bar width gives 65x48.
			return new Size(m_szImageSize.Width + nButtonWidth, m_szImageSize.Height);
		}
		#endregion

		#region -> ButtonWidth

		/// <summary>
		/// Gets the "sizing button" width.
		/// </summary>
		[Browsable(false)]
		protected int ButtonWidth
		{
			// Follows the system scroll bar width, so the button and the control width change with
			// the system metrics.
			get { return SystemInformation.VerticalScrollBarWidth; }
		}

		#endregion

		#region Events

		#region (override) OnGotFocus(EventArgs)

		/// <summary>
		/// See <see cref="M:Control.OnGotFocus(EventArgs)"/>.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			// Repaints so the focus rectangle drawn in OnPaint appears or disappears.
			Invalidate();
		}

		#endregion
		#region (override) OnLostFocus(EventArgs)

		/// <summary>
		/// See <see cref="M:Control.OnLostFocus(EventArgs)"/>.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			Invalidate();
		}

		#endregion
		#region (override) OnLayout(LayoutEventArgs)

		/// <summary>
		/// See <see cref="M:Control.OnLayout(LayoutEventArgs)"/>.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			Rectangle rcClient = ClientRectangle;
			int nButtonWidth = ButtonWidth;
			// Keeps the button on the right edge at full height, the same strip that
			// GetDisplayRectangle subtracts.
			m_cmdButton.Bounds = new Rectangle(rcClient.Right - nButtonWidth, rcClient.Y, nButtonWidth, rcClient.Height);
		}

		#endregion

		/// <summary>
		/// Gets the rectangle in which the display rectangle is painted.
		/// </summary>
		/// <param name="rcClient">Neutral client rectangle.</param>
		/// <returns>Display rectangle.</returns>
		protected virtual Rectangle GetDisplayRectangle(Rectangle rcClient)
		{
			int nButtonWidth = ButtonWidth;
			// Removes the button strip so the image is never painted under the button.
			rcClient.Width -= nButtonWidth;
			return rcClient;
		}

		/// <summary>
		/// Gets the rectangle in which the display rectangle is painted.
		/// </summary>
		/// <returns>Display rectangle.</returns>
		protected Rectangle GetDisplayRectangle()
		{
			Rectangle rcClient = ClientRectangle;
			return GetDisplayRectangle(rcClient);
		}

		/// <summary>
		/// Gets the rectangle in which the image is painted.
		/// </summary>
		/// <param name="rcDisplay">Display rectangle.</param>
		/// <param name="szImageSize">Size of original image.</param>
		/// <returns>Image rectangle.</returns>
		protected Rectangle GetImageRectangle(Rectangle rcDisplay, Size szImageSize)
		{
			Size szEffective;
			// The returned factor scales the image to fit the display rectangle; a factor of zero
			// or less means nothing fits, and default(Rectangle) (empty) is returned.
			float fScaleFactor = ScaleUtility.ScaleToMaximum(szImageSize, rcDisplay.Size);
			if (fScaleFactor > 0.0f)
			{
				// Determine the effective size of the image
				szEffective = new Size((int)Math.Round(szImageSize.Width * fScaleFactor), (int)Math.Round(szImageSize.Height * fScaleFactor));
				// Determine the image rectangle
				return new Rectangle(rcDisplay.Left + (rcDisplay.Width - szEffective.Width) / 2, rcDisplay.Top + (rcDisplay.Height - szEffective.Height) / 2, szEffective.Width, szEffective.Height);
			}

			return default(Rectangle);
		}

		#region (override) OnPaint(PaintEventArgs)

		/// <summary>
		/// See <see cref="M:Control.OnPaint(PaintEventArgs)"/>.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// get the graphics object
			Graphics graph = e.Graphics;

			Rectangle rcClient = ClientRectangle;
			if (rcClient.Width > 0 && rcClient.Height > 0)
			{
				// Paint background
				graph.FillRectangle(SystemBrushes.Window, rcClient);

				// Get display rectangle
				Rectangle rcDisplay = GetDisplayRectangle(rcClient);

				// Paint the image
				Image objImage = m_objImage;
				if (objImage != null)
				{
					// Locks the image while reading and drawing it, the same lock that the drag
					// and copy code takes.
					lock (objImage)
					{
						if (objImage.Width > 0 && objImage.Height > 0)
						{
							if (m_szImageSize.Width > 0 && m_szImageSize.Height > 0)
							{
								Rectangle rcImage = GetImageRectangle(rcDisplay, objImage.Size);
								if (rcImage.Width > 0 && rcImage.Height > 0)
								{
									// Draws m_objImage rather than the local copy; both refer to
									// the same image unless Image is changed while this is
									// painting.
									graph.DrawImage(m_objImage, rcImage);
								}
							}
						}
					}
				}

				// Draw focus rectangle
				if (CanSelect && Focused)
				{
					ButtonRendererUtility.DrawButtonFocusRectangle(graph, rcDisplay, PushButtonState.Normal);
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets a <see cref="T:CustomDataObject"/> for this control while dragging.
		/// </summary>
		protected virtual CustomDataObject GetDragDataObject()
		{
			// Determine the images to serialize
			Image objImage = Image;
			// Create custom data object
			CustomDataObject objDataObject = new CustomDataObject();
			// Set image
			lock (objImage)
			{
				// The object descriptor is passed as a callback that takes the image lock again
				// when it runs, because it can run after this outer lock has been released.
				CustomDataObjectUtility.SetImage(objDataObject, objImage, false, ECustomDataObjectScope.File | ECustomDataObjectScope.Memory);
				CustomDataObjectUtility.SetObjectDescriptor(objDataObject, delegate (out ObjectDescriptor objOutObjectDescriptor)
					{
						lock (objImage)
						{
							objOutObjectDescriptor = this.CreateObjectDescriptor(objImage.Size);
						}
						return true;
					}
					, false, ECustomDataObjectScope.File | ECustomDataObjectScope.Memory);
			}
			// Allow for virtual file drop
			CustomDataObjectUtility.SetAutoGenerateVirtualFileDrop(objDataObject, DragDropEffects.Copy);
			// Get the custom data object
			return objDataObject;
		}

		/// <summary>
		/// Sets the mouse-down-position to enable drag-drop.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Reset drag info
				if (Image != null)
				{
					// A drag can only start from a press made while an image is shown; the point
					// is cleared on mouse up and when capture is lost.
					m_pntDragMouseDown = new Point?(e.Location);
				}
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		/// Determines if the mouse has moved enough to initiate a drag-drop operation.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (m_pntDragMouseDown != null)
				{
					// Determine the images to serialize
					Image objImage = Image;
					if (objImage != null)
					{
						// Calculate the size of a 'drag' rectangle
						Size szDrag = SystemInformation.DragSize;
						// A rectangle of the system drag size centred on the press point; the drag
						// starts only once the mouse leaves it, so a plain click never starts one.
						var rcDrag = new Rectangle(m_pntDragMouseDown.Value.X - (szDrag.Width / 2), m_pntDragMouseDown.Value.Y - (szDrag.Height / 2), szDrag.Width, szDrag.Height);

						// If we have dragged the cursor out of the 'drag' rectangle
						if (!rcDrag.Contains(e.Location))
						{
							// Get drag data
							using (CustomDataObject objDataObject = GetDragDataObject())
							{
								// Calculate position in image relative to original mouse-down-position
								Rectangle rcDisplay = GetDisplayRectangle();
								Rectangle rcImage = GetImageRectangle(rcDisplay, objImage.GetSizeLocked());
								if (rcImage.Width > 0 && rcImage.Height > 0)
								{
									// Determine the drag-bitmap
									using (Bitmap objBmpDrag = DragSourceHelper.CreateDragBitmap(objImage))
									{
										// Determine the cursor-offset relative to the source
										float fOffsetX = Math.Max(0f, m_pntDragMouseDown.Value.X - (float)rcImage.X) / (float)rcImage.Width;
										float fOffsetY = Math.Max(0f, m_pntDragMouseDown.Value.Y - (float)rcImage.Y) / (float)rcImage.Height;

										// Start drag-drop
										DragSourceHelper.DoDragDrop(
											this,
											objDataObject,
											DragDropEffects.Copy,
											objBmpDrag,
											new Point(Math.Min(Math.Max(0, (int)Math.Round(fOffsetX * objBmpDrag.Width)), objBmpDrag.Width), Math.Min(Math.Max(0, (int)Math.Round(fOffsetY * objBmpDrag.Height)), objBmpDrag.Height)),
											true,
											DragSourceHelper.DefaultColorKey
											);
									}
								}
							}
						}
					}
				}
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Resets the mouse-down-position.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_pntDragMouseDown = null;
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Resets the mouse-down-position.
		/// </summary>
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			// Losing capture, for example when the drag loop starts, ends the pending drag so it
			// does not start again.
			if (!Capture)
			{
				m_pntDragMouseDown = null;
			}
			base.OnMouseCaptureChanged(e);
		}

		/// <summary>
		/// Sets Drag-Enter visualization.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			DropTargetHelper.DragEnter(this, e);
		}

		/// <summary>
		/// Determines if the draggind effect is acceptable.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			// Dropping onto this same control is refused; no effect is set.
			if (!IsDragSource)
			{
				// The wrapper is disposed once the check is done, so it is created again on every
				// drag-over.
				using (ICustomDataObject objCustomDataObject = CustomDataObjectUtility.GetCustomDataObject(e.Data))
				{
					if (CustomDataObjectUtility.ContainsImageAny(objCustomDataObject))
					{
						e.Effect = DragDropEffects.Copy;
					}
				}
			}
			base.OnDragOver(e);
			DropTargetHelper.DragOver(this, e);
		}

		/// <summary>
		/// Assigns the image.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			if (!IsDragSource)
			{
				using (ICustomDataObject objCustomDataObject = CustomDataObjectUtility.GetCustomDataObject(e.Data))
				{
					if (CustomDataObjectUtility.TryGetImageAny(objCustomDataObject, out Image objImage))
					{
						e.Effect = DragDropEffects.Copy;
						if (ApplyingImage != null)
						{
							ApplyingImage(this, new ImageSelectorControlImageEventArgs(objImage));
						}
						else
						{
							// Same rule as pasting: an ApplyingImage handler takes the place of
							// setting the property.
							PropertyDescriptorUtility.SetPropertyValue(this, "Image", objImage);
						}
					}
				}
			}

			base.OnDragDrop(e);
			DropTargetHelper.DragDrop(this, e);

		}

		/// <summary>
		/// Resets Drag-Enter visualization.
		/// </summary>
		protected override void OnDragLeave(EventArgs e)
		{
			// The helper is told first so the drag feedback is cleared before the base handler
			// runs.
			DropTargetHelper.DragLeave(this, e);
			base.OnDragLeave(e);
		}

		/// <summary>
		/// See <see cref="M:Control.OnQueryContinueDrag(QueryContinueDragEventArgs)"/>.
		/// </summary>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			base.OnQueryContinueDrag(e);
		}

		/// <summary>
		/// See <see cref="M:Control.ProcessDialogKey(Keys)"/>.
		/// </summary>
		protected override bool ProcessDialogKey(Keys intKeyData)
		{
			// Ctrl+Delete deletes; a plain Delete goes to the base class. Shortcuts that are not
			// allowed fall through to the base class too, instead of being swallowed.
			if ((intKeyData & Keys.Control) == Keys.Control)
			{
				switch (intKeyData & Keys.KeyCode)
				{
					case Keys.X:
						if (CanCut)
						{
							Cut();
							return true;
						}
						break;

					case Keys.C:
						if (CanCopy)
						{
							Copy();
							return true;
						}
						break;

					case Keys.V:
						if (CanPaste)
						{
							Paste();
							return true;
						}
						break;

					case Keys.Delete:
						if (CanDelete)
						{
							Delete();
							return true;
						}
						break;
				}
			}

			return base.ProcessDialogKey(intKeyData);
		}

		#endregion

		#region (override) Dispose(bool)

		/// <summary>
		/// See <see cref="Control.Dispose(bool)"/>
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			// Guards against running the cleanup a second time once the control is already
			// disposed.
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (ContextMenuStrip != null)
					{
						// Detaches the menu's Closing handler; the menu itself belongs to the
						// caller and is not disposed here.
						ContextMenuStrip.Closing -= new ToolStripDropDownClosingEventHandler(ContextMenuStrip_Closing);
					}

					if (m_cmdButton != null)
					{
						m_cmdButton.MouseDown -= new MouseEventHandler(Button_MouseDown);
						// The button stays in Controls and is disposed together with them by the
						// base class.
						m_cmdButton = null;
					}

					if (m_objPasteFormats != null)
					{
						m_objPasteFormats.Dispose();
						m_objPasteFormats = null;
					}

					m_objImage = null;
					m_pntDragMouseDown = null;
					// Clears subscribers so handlers do not keep their owners alive after
					// disposal.
					ImageChanged = null;
					ApplyingImage = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
		#region Implementation of ICustomObjectCommand

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CanCopy"/>.
		/// </summary>
		public virtual bool CanCopy
		{
			get { return Image != null; }
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.Copy(System.Boolean)"/>.
		/// </summary>
		public virtual void Copy(bool bShouldCopy = false)
		{
			// Guards again after CanCopy because a subclass can override CanCopy so that it
			// returns true without an image.
			if (!CanCopy)
				throw new ApplicationException("Can not copy image!");

			Image objImage = Image;
			if (objImage == null)
			{
				throw new ApplicationException("The image is null!");
			}

			using (CustomDataObject objCustomDataObject = new CustomDataObject())
			{
				lock (objImage)
				{
					CustomDataObjectUtility.SetImage(objCustomDataObject, objImage, false, ECustomDataObjectScope.File | ECustomDataObjectScope.Memory);
					CustomDataObjectUtility.SetObjectDescriptor(objCustomDataObject, CreateObjectDescriptor(objImage.Size), false, ECustomDataObjectScope.File | ECustomDataObjectScope.Memory);
				}
				// Clipboard access can fail while another process holds it, so the call is
				// retried; the arguments suggest 10 tries, 100 apart.
				ClipboardUtility.SetDataObject(objCustomDataObject, true, 10, 100);
			}
		}

		/// <summary>
		/// Creates an object descriptor.
		/// </summary>
		protected ObjectDescriptor CreateObjectDescriptor(Size szImageSize)
		{
			return new ObjectDescriptor()
			{
				FullUserTypeName = ObjectDescriptor.DefaultFullUserTypeName,
				SourceName = "Image",
				Status = 0,
				DrawAspect = DVASPECT.DVASPECT_CONTENT,
				Size = new ScaleUnitSizeF((SizeF)szImageSize, EScaleUnit.Pixel),
				Location = null
			};
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CanCopySpecial"/>.
		/// </summary>
		public virtual bool CanCopySpecial
		{
			get { return false; }
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CopySpecial"/>.
		/// </summary>
		public virtual void CopySpecial()
		{
			if (!CanCopySpecial)
				throw new ApplicationException("Can not copy image!");

			throw new NotSupportedException();
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CanCut"/>.
		/// </summary>
		public virtual bool CanCut
		{
			// Cut has to be able both to copy and to clear; with no image CanCopy is false, so Cut
			// is not offered.
			get { return CanCopy && CanDelete; }
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.Cut"/>.
		/// </summary>
		public virtual void Cut()
		{
			if (!CanCut)
				throw new ApplicationException("Can not cut image!");

			// Copy comes first so the image is on the clipboard before it is removed.
			Copy(false);
			Delete();
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.IUiOperationControl.IsInUse"/>.
		/// </summary>
		bool IUiOperationControl.IsInUse
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CanDelete"/>.
		/// </summary>
		public virtual bool CanDelete
		{
			// Only tied to Enabled, so Delete is also offered when there is no image; it then sets
			// null again, or raises ApplyingImage with a null Image.
			get { return Enabled; }
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.IUiOperationControl.CanDeleteSpecial(Privivan.Ui.Forms.ECanDeleteSpecialOptions)"/>.
		/// </summary>
		bool IUiOperationControl.CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
		{
			return CanDelete;
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.Delete"/>.
		/// </summary>
		public virtual void Delete()
		{
			if (!CanDelete)
				throw new ApplicationException("Can not delete image!");

			// Delete the image
			if (ApplyingImage != null)
			{
				// Arguments with no image tell the handler to clear it.
				ApplyingImage(this, new ImageSelectorControlImageEventArgs());
			}
			else
			{
				PropertyDescriptorUtility.SetPropertyValue(this, "Image", (Image)null);
			}
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CanPaste"/>.
		/// </summary>
		public virtual bool CanPaste
		{
			get
			{
				// Unlike CanPasteSpecial, this also requires the control to be enabled.
				return Enabled && PasteFormats.CanPaste();
			}
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.Paste"/>.
		/// </summary>
		public virtual void Paste()
		{
			if (!CanPaste)
				throw new ApplicationException("No image to paste!");

			PasteFormats.Paste(DataObjectFormatPasteSettings.Default);
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.CanPasteSpecial"/>.
		/// </summary>
		public virtual bool CanPasteSpecial
		{
			get
			{
				return PasteFormats.CanPaste();
			}
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.ICustomObjectCommand.PasteSpecial"/>.
		/// </summary>
		public virtual void PasteSpecial()
		{
			if (!CanPasteSpecial)
				throw new ApplicationException("No image to paste!");

			if (ClipboardUtility.TryGetDataObject(out ICustomDataObject objDataObj))
			{
				using (objDataObj)
				{
					using (PasteSpecialDialog dialog = new PasteSpecialDialog(objDataObj))
					{
						dialog.SupportedFormats.AddRange(PasteFormats.GetPasteEntries());
						// Pastes only when the dialog is confirmed; cancelling leaves the image as
						// it is.
						if (DialogResult.OK == dialog.ShowDialog(this))
						{
							dialog.Paste(this, DataObjectFormatPasteSettings.Default);
						}
					}
				}
			}
		}

		/// <summary>
		/// See <see cref="M:Privivan.Ui.Forms.IUiOperationControl.GetInUse"/>.
		/// </summary>
		IEnumerable<Privivan.Ui.IUIObjectInUse> IUiOperationControl.GetInUse()
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
