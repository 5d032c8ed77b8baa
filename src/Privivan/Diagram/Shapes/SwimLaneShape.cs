/*
 * Container shape with a header band along one edge, measured and placed from Header.Alignment.
 * The header is created on the first read of Header; its property changes refresh cached child
 * bounds and raise OnHeaderPropertyChanged. TryGetVisibleRelativeBounds, OnPaint and HitTestHeader
 * each measure the header with Header.Measure. OnPaint and HitTestHeader then place it with
 * GetHeaderBounds, while the visible bounds are shrunk by the header size so the band is excluded.
 * The minimum size is four grid cells each way, raised by the header font height. Dispose
 * unsubscribes and disposes the header.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using Privivan.Ui.Forms;
using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a shape for a swim lane.
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(SwimLaneShapeDesigner))]
	public class SwimLaneShape : ContainerWithBorderShape, ISwimLaneShape
	{
		#region Fields

		/// <summary>
		/// Null until Header is first read; HasHeader reports whether that has happened without
		/// creating it.
		/// </summary>
		private SwimLaneShapeHeader m_objHeader = null;

		/// <summary>
		/// Defaults for header text and the two ends of the gradient built by
		/// CreateDefaultHeaderBrush.
		/// </summary>
		public static readonly Color DefaultHeaderForeColor = Color.White;
		public static readonly Color DefaultHeaderFillColorFrom = Color.LightBlue;
		public static readonly Color DefaultHeaderFillColorTo = Color.Blue;

		#endregion

		#region Initialization

		public SwimLaneShape()
		{
		}

		protected SwimLaneShape(System.Runtime.Serialization.SerializationInfo objInfo, System.Runtime.Serialization.StreamingContext objStreamingContext) :
			base(objInfo, objStreamingContext)
		{
		}

		#endregion

		/// <summary>
		/// A header for the swim lane.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		UISerializableProperty(EUISerializationVisibility.Content),
		Category("Appearance"),
		PropertyGridExpandedProperty(true)
		]
		public SwimLaneShapeHeader Header
		{
			get	
			{ 
				// Created, site-initialized and subscribed once; later reads find the field set
				// and return the same instance.
				if(m_objHeader == null)
				{
					m_objHeader = new SwimLaneShapeHeader(this);

					IUISiteManager objUISiteManager = this.GetUISiteManager();
					objUISiteManager.InitializeObject(m_objHeader);
				
					m_objHeader.PropertyChanged += new PropertyChangedEventHandler(Header_PropertyChanged);
				}

				return m_objHeader; 
			}
		}

		#region Events

		private void Header_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A header change can alter its size, so cached child bounds are refreshed before
			// subclasses are notified.
			RefreshCachedChildrenBounds();

			OnHeaderPropertyChanged(e);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Hook for subclasses; the base implementation does nothing.
		/// </summary>
		protected virtual void OnHeaderPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public bool HasHeader
		{
			get { return m_objHeader != null; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Tries to get the visible relative bounding rectangle.
		/// </summary>
		/// <param name="objGraphics">Graphics instance.</param>
		/// <param name="objPageView">Page view.</param>
		/// <param name="rcOutVisibleRelativeBounds">The visible relative bounding rectangle if successful.</param>
		/// <returns>True if a visible relative bounding rectangle has been retrieved, otherwise false.</returns>
		protected override bool TryGetVisibleRelativeBounds(Graphics objGraphics, CanvasPageView objPageView, out RectangleF rcOutVisibleRelativeBounds)
		{
			// Required out assignment; it is overwritten by the base call just below.
			rcOutVisibleRelativeBounds = new RectangleF();

			if(!base.TryGetVisibleRelativeBounds(objGraphics, objPageView, out rcOutVisibleRelativeBounds))
			{
				return false;
			}
			
			CanvasDocument objDocument = objPageView.Page.Document;

			// Graphics.Transform returns a copy, so the header is measured with an identity
			// transform and the caller's transform is reassigned at the end; using disposes the
			// copy.
			using(Matrix objMatrix = objGraphics.Transform)
			{
				objGraphics.ResetTransform();

				var rc = this.ClientRectangle;

				using(StringFormat objTextFormat = Header.CreateTextFormat())
				{
					float fltHeaderSize = Header.Measure(objPageView, objGraphics, Header.Visible, Header.Alignment, Border, rc.Size, objTextFormat, Header.Text);

					// With auto-scaled text the measured size is divided by the zoom factor.
					// Example: 40 at zoom 2 gives 40 * 0.5 = 20.
					if(objDocument.AutoScaleText)
					{
						float fltZoomFactor = objPageView.CanvasControl.ZoomFactor;
						float fltInverseZoomFactor = 1.0f / fltZoomFactor;

						fltHeaderSize = fltHeaderSize * fltInverseZoomFactor;
					}

					// The band is cut from the matching edge: Top and Left move the origin and
					// shrink, while Right and Bottom only shrink. Example: Top, bounds
					// (0,0,100,200), header 30 gives (0,30,100,170).
					switch(Header.Alignment)
					{
						case EShapeHeaderAlignment.Top:
							rcOutVisibleRelativeBounds.Y += fltHeaderSize;
							rcOutVisibleRelativeBounds.Height -= fltHeaderSize;
							break;
						case EShapeHeaderAlignment.Left:
							rcOutVisibleRelativeBounds.X += fltHeaderSize;
							rcOutVisibleRelativeBounds.Width -= fltHeaderSize;
							break;
						case EShapeHeaderAlignment.Right:
							rcOutVisibleRelativeBounds.Width -= fltHeaderSize;
							break;
						case EShapeHeaderAlignment.Bottom:
							rcOutVisibleRelativeBounds.Height -= fltHeaderSize;
							break;
						case EShapeHeaderAlignment.None:
							break;
						default:
							throw new ApplicationException("Unknown header alignment!");
					}
				}

				objGraphics.Transform = objMatrix;
			}

			// A header as large as the lane leaves no visible area, which is reported as failure.
			if(rcOutVisibleRelativeBounds.Width <= 0.0f || rcOutVisibleRelativeBounds.Height <= 0.0f)
			{
				return false;
			}
				
			return true;
		}

		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			return new RectangleGeometry2D(this, objTransform);
		}

		/// <summary>
		/// Gets the typed geometry object.
		/// </summary>
		protected new RectangleGeometry2D Geometry
		{
			get { return base.Geometry; }
		}


		/// <summary>
		/// The drag overrides only forward to the base container behavior.
		/// </summary>
		protected override void OnDragEnter(DropTargetElementDragEventArgs e)
		{
			base.OnDragEnter(e);
		}

		protected override void OnDragOver(DropTargetElementDragEventArgs e)
		{
			base.OnDragOver(e);
		}

		protected override void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			base.OnDragDrop(e);
		}

		protected override void OnDragLeave(DropTargetElementEventArgs e)
		{
			base.OnDragLeave(e);
		}

		protected override void OnPaint(ShapePaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;
			
			RectangleF rcBounds = this.NormalizedBounds;

			// even at Width = 0.0 or Height = 0.0 gradient brushes will not be painted out, getting enterprise exceptions
			if(rcBounds.Width > 0.0f && rcBounds.Height > 0.0f)
			{
				RectangleF rcClient = this.ClientRectangle;

				// The brush needs a transformation so that the brush will not be transformed by the transformation because of the styling
				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
				// The fill is drawn in bounds-relative coordinates, and the next translation
				// undoes the offset.
				Geometry.DrawFill(objGraphics, Fill);
				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);

				// The client area is painted before the header so the header fill and text sit on
				// top.
				PaintClientArea(e);

				PointF pntHeaderBorderStart = new PointF();
				PointF pntHeaderBorderEnd = new PointF();

				if(Header.Visible)
				{
					CanvasPageView objPageView = e.PageView;

					// Without a border the pen width is 0, so the separator line lies exactly on
					// the header edge.
					float fltPenWidth = (Border != null) ? Border.GetPenWidth() : 0f;
                    
					String strHeaderText = Header.Text;
					// Replaced by GetHeaderBounds: DirectionVertical for Left and Right, no flags
					// otherwise.
					StringFormatFlags intFormatFlags = StringFormatFlags.NoClip;

					using(StringFormat objTextFormat = Header.CreateTextFormat())
					{
						float fltHeaderSize = Header.Measure(objPageView, objGraphics, Header.Visible, Header.Alignment, Border, rcClient.Size, objTextFormat, Header.Text);
						

                        // Get client layout bounds in ITransform level (without inversion)
                        var intLayoutOptions = objPageView.GetCanvasElementLayoutOptions();

						RectangleF rcLayout;
						Matrix objOldTransform;
						float fltZoomFactor;

						// Supplies the layout rectangle, the transform to restore and the zoom; if
						// it fails the header is skipped but the outer border is still drawn.
						if(objPageView.TryGetLayoutAndOldTransform(objGraphics, this, intLayoutOptions, out rcLayout, out objOldTransform, out fltZoomFactor))
						{
							using(objOldTransform)
							{
								RectangleF rcHeader = GetHeaderBounds(rcLayout, fltHeaderSize, fltPenWidth, out pntHeaderBorderStart, out pntHeaderBorderEnd, out intFormatFlags);
								RectangleF rcText = rcHeader;

								PaddingF objPadding = Header.Padding;
								// The text area is the header rectangle minus the header padding.
								RectangleUtility.DeflateF(ref rcText, ref objPadding);

								// You will not be able to fill a border style rectangle with width or height zero
								if(Header.Fill != null)
								{
									if(rcHeader.Width > 0.0f && rcHeader.Height > 0.0f)
									{
										SmoothingMode intOldSmoothingMode = objGraphics.SmoothingMode;
										// The header rectangle is filled without antialiasing,
										// then the previous mode is restored.
										objGraphics.SmoothingMode = SmoothingMode.None;

										objGraphics.FillRectangle(Header.Fill, ref rcHeader);

										objGraphics.SmoothingMode = intOldSmoothingMode;
									}
								}

								// Preview controls show the header fill and separator but no text.
								if(!e.IsPreviewControl)
								{
									if(!String.IsNullOrEmpty(strHeaderText))
									{
										if(rcText.Width > 0.0f && rcText.Height > 0.0f)
										{
											Font objTextFont = this.Header.Font;

											CanvasPage objPage = e.PageView.Page;

											// Adds the vertical direction for side headers; this
											// affects only this format instance, which is disposed
											// afterwards.
											objTextFormat.FormatFlags |= intFormatFlags;

											using(Brush objTextBrush = new SolidBrush(this.Header.ForeColor))
											{
												TextRenderingHint intOldTextRenderingHint = objGraphics.TextRenderingHint;
												objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;

												objPage.DrawStringInScaleUnits(objGraphics, strHeaderText, objTextFont, objTextBrush, rcText, objTextFormat);

												objGraphics.TextRenderingHint = intOldTextRenderingHint;
											}
										}
									}
								}

								// Draw border after drawing the header.
								RectangleBorder2D objBorder = Border;
								if(objBorder != null)
								{
									// Enter and Leave bracket pen use; Leave runs in finally even
									// if drawing throws.
									objBorder.Enter();
									try
									{
										Pen objPen = objBorder.GetTopPen();
										objGraphics.DrawLine(objPen, pntHeaderBorderStart, pntHeaderBorderEnd);
									}
									finally
									{
										objBorder.Leave();
									}
								}
								// The layout transform is undone before using disposes the old
								// matrix.
								objGraphics.Transform = objOldTransform;
							}
						}
					}
				}

				// change transformation so that border will not be transformed by origin
				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
				// The outer border is drawn last, over the header, with the same offset trick as
				// the fill.
				Geometry.DrawBorder(objGraphics);
				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);
			}
		}

		/// <summary>
		/// Four grid cells each way. With a header font, the font height is rounded down to a
		/// multiple of the grid height, multiplied by four and combined through SizeUtility.MaxF.
		/// Example: grid 10x10 and font height 23 give 20, so the header candidate is 80x80 against
		/// 40x40.
		/// </summary>
		public override SizeF GetDefaultMinimumSizeInScaleUnits(ShapePageView objPageView, Graphics objGraphics)
		{
			ShapePage objPage = objPageView.Page;
			
			SizeF szGrid = objPage.GridSize;
			SizeF szMinimum = new SizeF(szGrid.Width * 4.0f, szGrid.Height * 4.0f);

			// HasHeader is checked first so the header is not created just to compute a size.
			if(HasHeader)
			{
				Font objFont = Header.Font;
				if(objFont != null)
				{
					var objDpiProvider = new GraphicsDpiProvider(objGraphics);
					float fltTitleHeight = objPage.GetFontHeightInScaleUnits(objDpiProvider, objFont);
					float fltModuloTitleHeight = fltTitleHeight - (fltTitleHeight % szGrid.Height);

					SizeF szMinimumHeader = new SizeF(fltModuloTitleHeight * 4.0f, fltModuloTitleHeight * 4.0f);

					return SizeUtility.MaxF(ref szMinimumHeader, ref szMinimum);
				}
			}
	
			return szMinimum;
		}

		/// <summary>
		/// Gets the bounds of the header of this swim lane.
		/// </summary>
		/// <param name="rcLayout">The layout bounds rectangle.</param>
		/// <param name="fltHeaderSize">Height or width of the header.</param>
		/// <param name="fltPenWidth">The width of the border pen that this swim lane is using.</param>
		/// <param name="pntOutHeaderBorderStart">Return value. The start point of the header border.</param>
		/// <param name="pntOutHeaderBorderEnd">Return value. The end point of the header border.</param>
		/// <param name="intOutFormatFlags">Return value. The string format flags to use to print the text.</param>
		/// <returns>The header bounds.</returns>
		protected RectangleF GetHeaderBounds(in RectangleF rcLayout, float fltHeaderSize, float fltPenWidth, out PointF pntOutHeaderBorderStart, out PointF pntOutHeaderBorderEnd, out StringFormatFlags intOutFormatFlags)
		{
			// These defaults are what None returns, and what the other cases keep when the band is
			// empty.
			pntOutHeaderBorderStart = new PointF();
			pntOutHeaderBorderEnd = new PointF();
			intOutFormatFlags = (StringFormatFlags)0;

			switch(Header.Alignment)
			{
				case EShapeHeaderAlignment.Top:
					// The height is clamped to the layout, and the separator sits pen width above
					// the band's bottom. Example: layout (0,0,100,50), header 20, pen 2 gives
					// (0,0,100,20) and a line from (0,18) to (100,18).
					RectangleF rcTopHeaderLayout = new RectangleF(rcLayout.Left, rcLayout.Top, rcLayout.Width, Math.Min(fltHeaderSize, rcLayout.Height));

					if(rcTopHeaderLayout.Width > 0.0f && rcTopHeaderLayout.Height > 0.0f)
					{
						pntOutHeaderBorderStart = new PointF(rcTopHeaderLayout.Left, rcTopHeaderLayout.Bottom - fltPenWidth);
						pntOutHeaderBorderEnd = new PointF(rcTopHeaderLayout.Right, rcTopHeaderLayout.Bottom - fltPenWidth);
					}

					return rcTopHeaderLayout;

				case EShapeHeaderAlignment.Left:
					// The width is clamped to the layout, the separator sits pen width left of the
					// band's right edge, and the text runs vertically.
					RectangleF rcLeftHeaderLayout = new RectangleF(rcLayout.Left, rcLayout.Top, Math.Min(fltHeaderSize, rcLayout.Width), rcLayout.Height);

					if(rcLeftHeaderLayout.Width > 0.0f && rcLeftHeaderLayout.Height > 0.0f)
					{
						pntOutHeaderBorderStart = new PointF(rcLeftHeaderLayout.Right - fltPenWidth, rcLeftHeaderLayout.Top);
						pntOutHeaderBorderEnd = new PointF(rcLeftHeaderLayout.Right - fltPenWidth, rcLeftHeaderLayout.Bottom);
					}

					intOutFormatFlags = StringFormatFlags.DirectionVertical;

					return rcLeftHeaderLayout;

				case EShapeHeaderAlignment.Bottom:
					// Example: layout (0,0,100,50), header 20, pen 2 gives the band (0,30,100,20)
					// and the separator at y = 28, pen width above the band's top.
					float fltModuloBottomHeaderSize = Math.Min(fltHeaderSize, rcLayout.Height);

					RectangleF rcBottomHeaderLayout = new RectangleF(rcLayout.Left, rcLayout.Bottom - fltModuloBottomHeaderSize, rcLayout.Width, fltModuloBottomHeaderSize);

					if(rcBottomHeaderLayout.Width > 0.0f && rcBottomHeaderLayout.Height > 0.0f)
					{
						pntOutHeaderBorderStart = new PointF(rcBottomHeaderLayout.Left, rcBottomHeaderLayout.Top - fltPenWidth);
						pntOutHeaderBorderEnd = new PointF(rcBottomHeaderLayout.Right, rcBottomHeaderLayout.Top - fltPenWidth);
					}

					return rcBottomHeaderLayout;

				case EShapeHeaderAlignment.Right:
					// The width is clamped, the band hugs the right edge, and the separator sits
					// pen width left of the band.
					float fltModuloRightHeaderSize = Math.Min(fltHeaderSize, rcLayout.Width);

					RectangleF rcRightHeaderLayout = new RectangleF(rcLayout.Right - fltModuloRightHeaderSize, rcLayout.Top, fltModuloRightHeaderSize, rcLayout.Height);

					if(rcRightHeaderLayout.Width > 0.0f && rcRightHeaderLayout.Height > 0.0f)
					{
						pntOutHeaderBorderStart = new PointF(rcRightHeaderLayout.Left - fltPenWidth, rcRightHeaderLayout.Top);
						pntOutHeaderBorderEnd = new PointF(rcRightHeaderLayout.Left - fltPenWidth, rcRightHeaderLayout.Bottom);
					}

					intOutFormatFlags = StringFormatFlags.DirectionVertical;

					return rcRightHeaderLayout;

				case EShapeHeaderAlignment.None:
					// No header: an empty rectangle, separator points at the origin and no format
					// flags.
					return RectangleF.Empty;

				// Any other value reaches this branch and throws.
				default:
					throw new ApplicationException("Unknown header alignment!");
			}
		}
        
		/// <summary>
		/// Decides whether a header is hit by a specified world point.
		/// </summary>
		/// <param name="objPageView">Page view.</param>
		/// <param name="objGraphics">Graphics instance.</param>
		/// <param name="pntShapeLocation">The world point to check whether it hit this shape's header.</param>
		/// <returns>True if the world point is within the header bounds of this shape.</returns>
		public bool HitTestHeader(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
		{
			// Returns false for a hidden header, an empty client area or a failed layout. Pen
			// width 0 is used, and the header rectangle is scaled by the zoom factor before the
			// Contains test.
			if(Header.Visible)
			{
				var rcClient = this.ClientRectangle;

				if(rcClient.Width > 0.0 && rcClient.Height > 0.0)
				{
					using(StringFormat objTextFormat = Header.CreateTextFormat())
					{
						float fltHeaderSize = Header.Measure(objPageView, objGraphics, Header.Visible, Header.Alignment, Border, rcClient.Size, objTextFormat, Header.Text);

						PointF pntHeaderBorderStart;
						PointF pntHeaderBorderEnd;
						StringFormatFlags intFormatFlags;

						RectangleF rcLayout;
						float fltZoomFactor;

						if(objPageView.TryGetLayout(objGraphics, this, out rcLayout, out fltZoomFactor))
						{
							RectangleF rcHeader = GetHeaderBounds(rcLayout, fltHeaderSize, 0.0f, out pntHeaderBorderStart, out pntHeaderBorderEnd, out intFormatFlags);

							RectangleF rcHeaderScaled = RectangleUtility.ScaleF(rcHeader, fltZoomFactor);

							return rcHeaderScaled.Contains(pntShapeLocation);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Each call returns a new brush running between the two default colors in the given
		/// direction.
		/// </summary>
		public static Brush2D CreateDefaultHeaderBrush(ELinearGradientMode2D intDirection)
		{
			return new LinearGradientBrush2D(DefaultHeaderFillColorFrom, DefaultHeaderFillColorTo, intDirection);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					// free other managed objects that implement
					// IDisposable only
					if(m_objHeader != null)
					{
						// Unsubscribing before disposal stops further callbacks; clearing the
						// field makes HasHeader false, and a later read of Header would create a
						// fresh header.
						m_objHeader.PropertyChanged -= new PropertyChangedEventHandler(Header_PropertyChanged);
						m_objHeader.Dispose();
						m_objHeader = null;
					}
				}
			}
	
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region IVisualElement Members

		/// <summary>
		/// Explicit interface members forward to the inherited implementations.
		/// </summary>
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(in rcRectangle);
		}

		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add { base.ParentAdded += value; }
			remove { base.ParentAdded -= value; }
		}

		#endregion
    }
}
