namespace Privivan.Diagram
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Runtime.ExceptionServices;
	using System.Security;
	using System.Windows.Forms;

	using Drawing;
	using Drawing.Printing;
	using Collections;
	using Ui;
	using Ui.Forms;

	#endregion

	/// <summary>
	/// This class represents
	/// a <see cref="UserControl"/> for displaying a preview of a canvas.
	/// </summary>
	[DefaultEvent(nameof(ZoomChanged))]
	public abstract class CanvasPreviewControl : DisposableUserControl, IAutoZoomProviderControl
	{
		#region Events

		/// <summary>
		/// Occurs when the preview was changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PreviewChanged;

		#endregion

		#region Constructors and destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CanvasPreviewControl"/>
		/// class.
		/// </summary>
		public CanvasPreviewControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		#region HasPages

		/// <summary>
		/// Gets if the <see cref="Canvas"/> has any <see cref="CanvasPage"/>s.
		/// </summary>
		/// <value><b>True</b> if the <see cref="Canvas"/>
		/// has any <see cref="CanvasPage"/>s; otherwise, <b>false</b>.</value>
		public bool HasPages
		{
			get { return m_objCanvasControl.HasPages; }
		}

		#endregion

		#region ShowPageNumbers

		private bool m_bShowPageNumbers;

		/// <summary>
		/// Gets or sets if page numbers should be shown.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowPageNumbers
		{
			get { return m_bShowPageNumbers; }
			set
			{
				if (m_bShowPageNumbers != value)
				{
					// The flag is kept even while no preview layout is set. OnLoad copies it into
					// the layout it creates, so a value set before loading still applies.
					m_bShowPageNumbers = value;
					CanvasPrintPreviewLayout objPageLayout = m_objCanvasControl.PageLayout as CanvasPrintPreviewLayout;
					if (objPageLayout != null)
					{
						objPageLayout.ShowPageNumbers = m_bShowPageNumbers;
						m_objCanvasControl.InvalidateCanvas();
					}
				}
			}
		}

		#endregion

		#endregion

		#region Methods

		#region OnPreviewChanged

		/// <summary>
		/// Raises the <see cref="PreviewChanged"/> event.
		/// </summary>
		protected virtual void OnPreviewChanged(EventArgs e)
		{
			if (this.PreviewChanged != null)
			{
				this.PreviewChanged(this, e);
			}
		}

		#endregion

		#region Navigation

		/// <summary>
		/// Occurs when navigation was changed.
		/// </summary>
		public event EventHandler NavigationChanged
		{
			// Handlers are attached to the inner canvas control, so they receive whatever sender
			// that control passes.
			add { m_objCanvasControl.SelectedPageIndexChanged += value; }
			remove { m_objCanvasControl.SelectedPageIndexChanged -= value; }
		}

		#region UIManager

		/// <summary>
		/// Gets or sets the <see cref="Ui.UIManager"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIManager UIManager
		{
			get { return m_objCanvasControl.UIManager; }
			set { m_objCanvasControl.UIManager = value; }
		}

		#endregion

		#region SelectedPageIndex

		/// <summary>
		/// Gets the selected page index.
		/// </summary>
		public int SelectedPageIndex
		{
			get { return m_objCanvasControl.SelectedPageIndex; }
		}

		#endregion

		#region TotalPages

		/// <summary>
		/// Gets the total number of pages.
		/// </summary>
		/// <value>The total numbers of pages.</value>
		public int TotalPages
		{
			get
			{
				CanvasDocument objDocument = m_objCanvasControl.Document;
				// Zero when no document has been set yet.
				return (objDocument != null) ? objDocument.Pages.Count : 0;
			}
		}

		#endregion

		#region ScrollPageInView

		private void ScrollPageInViewInternal(int intPageIndex)
		{
			CanvasPrintPreviewLayout objPageLayout = m_objCanvasControl.PageLayout as CanvasPrintPreviewLayout;
			if (objPageLayout != null)
			{
				objPageLayout.ScrollPageInView(m_objCanvasControl, intPageIndex);
			}
		}

		#endregion

		#region NavigateTo

		/// <summary>
		/// Navigates to a specific page.
		/// </summary>
		/// <param name="intPageIndex">The page index.</param>
		public void NavigateTo(int intPageIndex, bool bScrollInView = true)
		{
			CanvasDocument objDocument = m_objCanvasControl.Document;
			// A missing document or an index outside the page list is ignored. So NavigatePrevious
			// on the first page and NavigateNext on the last page do nothing.
			if ((objDocument != null) && CollectionUtility.IsIndexInBounds(objDocument.Pages, intPageIndex))
			{
				m_objCanvasControl.SelectedPageIndex = intPageIndex;

				if (bScrollInView)
				{
					this.ScrollPageInViewInternal(intPageIndex);
				}
			}
		}

		#endregion

		#region NavigatePrevious

		/// <summary>
		/// Navigates to the previous page.
		/// </summary>
		public void NavigatePrevious()
		{
			int intPageIndex = m_objCanvasControl.SelectedPageIndex;
			--intPageIndex;
			this.NavigateTo(intPageIndex);
		}

		#endregion

		#region NavigateNext

		/// <summary>
		/// Navigates to the next page.
		/// </summary>
		public void NavigateNext()
		{
			int intPageIndex = m_objCanvasControl.SelectedPageIndex;
			++intPageIndex;
			this.NavigateTo(intPageIndex);
		}

		#endregion

		#endregion

		#region Zoom

		/// <summary>
		/// Occurs when the zoom has changed.
		/// </summary>
		public event EventHandler ZoomChanged
		{
			add { m_objCanvasControl.ZoomChanged += value; }
			remove { m_objCanvasControl.ZoomChanged -= value; }
		}

		#region AutoZoomType

		/// <summary>
		/// Gets or sets a value indicating whether the control should automatically
		/// adjust its zoom to the size of the client area.
		/// </summary>
		/// <value>The <see cref="EAutoZoomType"/>.</value>
		[DefaultValue(EAutoZoomType.None)]
		public EAutoZoomType AutoZoomType
		{
			get { return m_objCanvasControl.AutoZoomType; }
			set { m_objCanvasControl.AutoZoomType = value; }
		}

		#endregion

		#region ZoomFactor

		/// <summary>
		/// Gets the zoom factor.
		/// </summary>
		/// <seealso cref="AutoZoomType"/>.
		/// <remarks>The value in %</remarks>
		/// <value>The zoom factor in %.</value>
		public float ZoomFactor
		{
			get { return m_objCanvasControl.ZoomFactor; }
		}

		#endregion

		#region ZoomIncrement

		/// <summary>
		/// Zooms in or out incrementally.
		/// </summary>
		/// <param name="intIncrement">The increment in which
		/// the zoom is changed.
		/// <para><b>PositiveValue</b>: increase zoom.</para>
		/// <para><b>NegativeValue</b>: decrease zoom.</para>
		/// </param>
		/// <param name="e">The <see cref="ToolStripAutoRepeatButtonRepeatClickEventArgs"/>.</param>
		public void ZoomIncrement(int intIncrement, ToolStripAutoRepeatButtonRepeatClickEventArgs e)
		{
			m_objCanvasControl.ZoomIncrement(intIncrement, e);
		}

		/// <summary>
		/// Zooms the contents of the canvas from a <see cref="ZoomSliderControl"/>.
		/// </summary>
		/// <param name="e">The <see cref="ZoomSliderControlScrollEventArgs"/>.</param>
		public void Zoom(ZoomSliderControlScrollEventArgs e)
		{
			m_objCanvasControl.Zoom(e);
		}

		#endregion

		#region Zoom

		/// <summary>
		/// Zooms the contents of the canvas.
		/// </summary>
		/// <param name="intAutoZoomType">The <see cref="EAutoZoomType"/>.</param>
		/// <param name="fltZoomFactor">The zoom factor.</param>
		/// <param name="intOptions">The <see cref="EZoomOptions"/>.</param>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="fltZoomFactor"/> is not a valid value for <see cref="ZoomFactor"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="intAutoZoomType"/> is not a valid value for <see cref="AutoZoomType"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="intOptions"/> is not a valid value for <see cref="EZoomOptions"/>.</para>
		/// </exception>
		/// <seealso cref="AutoZoomType">AutoZoomType Property</seealso>
		public void Zoom(EAutoZoomType intAutoZoomType, float fltZoomFactor, EZoomOptions intOptions)
		{
			m_objCanvasControl.Zoom(intAutoZoomType, fltZoomFactor, intOptions);
		}

		#endregion

		#endregion

		#region m_objCanvasControl_UserScroll

		private void m_objCanvasControl_UserScroll(object sender, ScrollEventArgs e)
		{
			CanvasPrintPreviewLayout objPageLayout = m_objCanvasControl.PageLayout as CanvasPrintPreviewLayout;
			int intPageIndex;
			if (
				(objPageLayout != null) &&
				objPageLayout.TryGetCurrentPageIndex(m_objCanvasControl, out intPageIndex)
			)
			{
				// Selection follows the scroll only when the user finishes scrolling. Passing
				// false keeps NavigateTo from moving the view the user just positioned.
				if (e.Type == ScrollEventType.EndScroll)
				{
					this.NavigateTo(intPageIndex, false);
				}
			}
		}

		#endregion

		#region BeginUpdate/EndUpdate

		/// <summary>
		/// Prevents the displaying of the control until the
		/// <see cref="EndUpdate"/> has been called.
		/// </summary>
		public override void BeginUpdate()
		{
			base.BeginUpdate();
			m_objCanvasControl.BeginUpdate();
		}

		/// <summary>
		/// Resumes displaying of the control after a call to
		/// <see cref="BeginUpdate"/>.
		/// </summary>
		public override void EndUpdate()
		{
			// Ends in the reverse order of BeginUpdate, inner control first.
			m_objCanvasControl.EndUpdate();
			base.EndUpdate();
		}

		#endregion

		#region OnLoad

		/// <summary>
		/// Raises the <see cref="UserControl.Load"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The preview layout exists only from Load on. Before that, page-number changes and
			// scrolling a page into view have no layout to act on.
			CanvasPrintPreviewLayout objPageLayout = new CanvasPrintPreviewLayout(new CanvasSinglePageLayout(), true)
			{
				Alignment = ContentAlignment.MiddleCenter,
				ShowPageNumbers = this.ShowPageNumbers
			};
			m_objCanvasControl.PageLayout = objPageLayout;
		}

		#endregion

		#region PopulatePages

		/// <summary>
		/// Populates the preview pages.
		/// </summary>
		/// <param name="objPages">The <see cref="PreviewDocumentPageInfoCollection"/> to be populated.</param>
		protected abstract void PopulatePages(PreviewDocumentPageInfoCollection objPages);

		#endregion

		#region UpdatePreview

		/// <summary>
		/// Updates the preview.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		[System.Security.SecurityCritical]
		public void UpdatePreview()
		{
			PreviewDocumentPageInfoCollection objPages = new PreviewDocumentPageInfoCollection();
			this.PopulatePages(objPages);

			UIManager objUIManager = this.UIManager;

			// The new document is fully built before it replaces the old one, so the canvas never
			// shows a half-filled page list.
			CanvasDocument objDocument = new CanvasDocument()
			{
				ShowRuler = false
			};
			UISiteManagerUtility.InitializeObject(objUIManager, objDocument);

			for (int intIndex = 0; intIndex < objPages.Count; intIndex++)
			{
				PreviewDocumentPageInfo objPage = objPages[intIndex];
				CanvasPreviewPage pg = new CanvasPreviewPage(objPage.Image, objPage.DocumentPageIndex)
				{
					Name = string.Format("Page {0}", intIndex),
					PaperSize = objPage.PaperSize,
					Orientation = objPage.PaperOrientation,
					PaperMargins = objPage.PaperMargins.ConvertTo(objPage.PaperSize.Unit),
					UseColor = objPage.UseColor
				};
				UISiteManagerUtility.InitializeObject(objUIManager, pg);
				objDocument.Pages.Add(pg);
			}

			// The using captures the document shown before the swap and disposes it once the new
			// one has been assigned. On the first call that document may be null, which using
			// allows.
			using (m_objCanvasControl.Document)
			{
				// Layout is suspended and updates are held around the swap so the new document is
				// laid out and painted once. The nested finally blocks release both even if the
				// assignment throws, EndUpdate before ResumeLayout.
				m_objCanvasControl.SuspendLayout();
				try
				{
					m_objCanvasControl.BeginUpdate();
					try
					{
						m_objCanvasControl.Document = objDocument;
					}
					finally
					{
						m_objCanvasControl.EndUpdate();
					}
				}
				finally
				{
					m_objCanvasControl.ResumeLayout(true);
				}
			}
			// Raised only after the old document has been disposed and the new one laid out.
			this.OnPreviewChanged(EventArgs.Empty);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes all resources in use.
		/// </summary>
		/// <param name="bIsDisposing"><b>True</b> to releases all resources in use; otherwise, <b>false</b>.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					// The inner canvas control sits in Controls and is disposed by the base class
					// along with the other child controls.
					if (components != null)
					{
						components.Dispose();
						components = null;
					}
					this.PreviewChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region Designer generated code

		private System.ComponentModel.IContainer components;
		private ScrollableCanvasControl m_objCanvasControl;

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_objCanvasControl = new ScrollableCanvasControl();
			((System.ComponentModel.ISupportInitialize)(this.m_objCanvasControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// m_objCanvasControl
			// 
			this.m_objCanvasControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_objCanvasControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_objCanvasControl.Location = new System.Drawing.Point(0, 0);
			this.m_objCanvasControl.Name = "m_objCanvasControl";
			this.m_objCanvasControl.Size = new System.Drawing.Size(448, 306);
			this.m_objCanvasControl.TabIndex = 0;
			this.m_objCanvasControl.UserScroll += new System.Windows.Forms.ScrollEventHandler(this.m_objCanvasControl_UserScroll);
			// 
			// CanvasPrintPreviewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_objCanvasControl);
			this.Name = "CanvasPrintPreviewControl";
			this.Size = new System.Drawing.Size(448, 306);
			((System.ComponentModel.ISupportInitialize)(this.m_objCanvasControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		#endregion

		#region Explicit interface implementations

		#region IAutoZoomProviderControl

		#region SuspendLayout

		/// <summary>
		/// The interface members map straight to this control's own layout suspension.
		/// </summary>
		void IAutoZoomProviderControl.SuspendLayout()
		{
			base.SuspendLayout();
		}

		#endregion

		#region ResumeLayout

		void IAutoZoomProviderControl.ResumeLayout()
		{
			base.ResumeLayout();
		}

		#endregion

		#endregion

		#endregion

		#region Nested Types

		private class CanvasPreviewPage : CanvasPage, ICanvasPageWithPageNumber
		{
			#region Constants

			public const Boolean DefaultUseColor = true;

			private const Int32 DefaultImageMaxRank = 11;

			#endregion

			#region Fields

			private System.Drawing.Image m_objImage;
			private ImageResolutionList m_objImageResolutions;
			private Int32 m_intDocumentPageIndex;
			private Boolean m_bUseColor = DefaultUseColor;

			#endregion

			#region Constructors and destructor

			public CanvasPreviewPage(System.Drawing.Image objImage, Int32 intDocumentPageIndex)
			{
				m_objImage = objImage;
				m_intDocumentPageIndex = intDocumentPageIndex;
			}

			#endregion

			#region Properties

			public System.Drawing.Image Image
			{
				get { return m_objImage; }
			}

			public Boolean UseColor
			{
				get { return m_bUseColor; }
				set { m_bUseColor = value; }
			}

			public Int32 DocumentPageIndex
			{
				get { return m_intDocumentPageIndex; }
				set { m_intDocumentPageIndex = value; }
			}

			#endregion

			#region Methods

			#region OnPaint

			protected override void OnPaint(CanvasElementPaintEventArgs e)
			{
				base.OnPaint(e);
				SizeF szSize = this.Size;
				// A page with zero or negative width or height is not drawn.
				if (szSize.Width > 0 && szSize.Height > 0)
				{
					RectangleF fltRect = new RectangleF(PointF.Empty, szSize);
					Graphics objGraphics = e.Graphics;
					System.Drawing.Image objImage = this.Image;
					if (objImage != null)
					{
						// Dispose takes the same lock, so the image cannot be freed while it is
						// painted. GDI+ images cannot be used from two threads at once.
						lock (objImage)
						{
							if (m_objImageResolutions == null)
							{
								// Built lazily on the first paint from the page image.
								m_objImageResolutions =
									new ImageResolutionList(objImage, DefaultImageMaxRank, false);
							}
							// fltRect is passed by reference and may be changed by GetImage before
							// drawing.
							System.Drawing.Image objIr = m_objImageResolutions.GetImage(objGraphics, ref fltRect, false);
							if (objIr != null)
							{
								lock (objIr)
								{
									// With UseColor false the page is drawn in grayscale.
									if (!UseColor)
									{
										using (ImageAttributes objAttributes = BitmapFactory.CreateGrayScaleImageAttributes(1f))
										{
											lock (objAttributes)
											{
												objGraphics.DrawImage(objIr, ref fltRect, objAttributes);
											}
										}
									}
									else
									{
										objGraphics.DrawImage(objIr, fltRect);
									}
								}
							}
						}
					}
				}
			}

			#endregion

			#region GetPageNumber

			/// <summary>
			/// Returns a <see cref="String"/> representing the page number.
			/// </summary>
			/// <param name="objCulture">The <see cref="System.Globalization.CultureInfo"/>.</param>
			/// <returns>A <see cref="String"/> representing the page number.</returns>
			public string GetPageNumber(System.Globalization.CultureInfo objCulture)
			{
				// One-based and taken from the source document index, so a page with
				// DocumentPageIndex 0 shows "1" whatever its position in the preview.
				return (this.DocumentPageIndex + 1).ToString(objCulture);
			}

			#endregion

			#region Dispose

			/// <summary>
			/// Overridden. Frees unmanaged resources.
			/// </summary>
			/// <param name="bIsDisposing">Indicates if managed resources should be released.</param>
			protected override void Dispose(Boolean bIsDisposing)
			{
				if (!this.IsDisposed)
				{
					if (bIsDisposing && (m_objImage != null))
					{
						// The resolution list is built from m_objImage, so it is disposed before
						// the image. Nothing is released here unless an image is set.
						if (m_objImageResolutions != null)
						{
							m_objImageResolutions.Dispose();
							m_objImageResolutions = null;
						}
						lock (m_objImage)
						{
							m_objImage.Dispose();
							m_objImage = null;
						}
					}
				}
				base.Dispose(bIsDisposing);
			}

			#endregion

			#endregion
		}
		#endregion
	}
}
