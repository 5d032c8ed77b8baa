/*
 * Draws a fixed-height header bar in one of several styles, and all of its drawing happens in
 * OnPaintBackground. The gradient styles fill the client area with colors from the color table,
 * the system colors or fixed values, then draw an optional image at the right, a trimmed
 * single-line caption and, for two styles, a bottom line. The caption styles (Property, Line,
 * Underline) keep the normal background, draw only the text, and GetFixedContentSize derives the
 * control's height from that text's measured height. The setters repaint only when a value
 * actually changes, and a text change asks the base class to adjust the size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{

	public class VSHeader : NoBorderFixedSizeControl
	{
		/// <summary>
		/// Current style, read both through HeaderStyle and directly by the painting and sizing
		/// code.
		/// </summary>
		private EVSHeaderStyle m_intHeaderStyle;
		/// <summary>
		/// Optional image drawn at the right edge in the gradient styles; it is locked while drawn,
		/// and Dispose only drops the reference.
		/// </summary>
		private Image m_objImage;
		/// <summary>
		/// Created lazily by the ColorTable getter, so null here means a default
		/// ProfessionalColorTable will be used.
		/// </summary>
		private ProfessionalColorTable m_objColorTable;

		#region Constructors/Destructors
		public VSHeader()
			: base(EFixedSizeControlStyle.Height)
		{
			// UserPaint with AllPaintingInWmPaint keeps all drawing in WM_PAINT, so
			// OnPaintBackground draws into the double buffer; ResizeRedraw repaints everything on
			// resize because the gradient and the image position depend on the size.
			SetStyle(ControlStyles.UserPaint
					 | ControlStyles.ResizeRedraw
					 | ControlStyles.UserMouse
					 | ControlStyles.SupportsTransparentBackColor
					 | ControlStyles.AllPaintingInWmPaint
					 | ControlStyles.OptimizedDoubleBuffer, true);
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// All drawing happens here instead of in OnPaint. The Outlook, Gradient, SectionHeader,
		/// ToolWindowCaption and VS2008_LightBlue styles fill the whole client area with a
		/// gradient, Property, Line and Underline draw a caption, and any other style falls back to
		/// the base background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;
			Rectangle rcClient = this.ClientRectangle;

			string strText = Text;

			if ((HeaderStyle == EVSHeaderStyle.Outlook) || (HeaderStyle == EVSHeaderStyle.Gradient) || (HeaderStyle == EVSHeaderStyle.SectionHeader)
				|| (HeaderStyle == EVSHeaderStyle.ToolWindowCaption) || (HeaderStyle == EVSHeaderStyle.VS2008_LightBlue))
			{

				// Background
				Color clrGradientStart = Color.Black;
				Color clrGradientMiddle = Color.Black;
				Color clrGradientEnd = Color.Black;
				Brush objBackgroundBrush = null;
				Pen objFrameLinePen = null;

				// A LinearGradientBrush cannot be built from an empty rectangle, so a header with
				// zero width or height returns before any brush is created.
				if ((rcClient.Width <= 0) || (rcClient.Height <= 0))
				{
					return;
				}

				// Gradient is the only style with three stops: left to right through the begin,
				// middle and end overflow-button colors.
				if (m_intHeaderStyle == EVSHeaderStyle.Gradient)
				{
					clrGradientStart = this.ColorTable.OverflowButtonGradientBegin;
					clrGradientMiddle = this.ColorTable.OverflowButtonGradientMiddle;
					clrGradientEnd = this.ColorTable.OverflowButtonGradientEnd;

					objBackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rcClient, clrGradientStart, clrGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
					((System.Drawing.Drawing2D.LinearGradientBrush)objBackgroundBrush).InterpolationColors = new System.Drawing.Drawing2D.ColorBlend
					{
						Colors = new Color[3]{ clrGradientStart, clrGradientMiddle, clrGradientEnd },
						Positions = new float[]{ 0.0f, 0.5f, 1.0f }
					};
				}
				else if (m_intHeaderStyle == EVSHeaderStyle.Outlook)
				{
					// Outlook uses a top-to-bottom gradient between the overflow-button middle and
					// end colors, with no middle stop.
					clrGradientStart = this.ColorTable.OverflowButtonGradientMiddle;
					clrGradientEnd = this.ColorTable.OverflowButtonGradientEnd;

					objBackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rcClient, clrGradientStart, clrGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				}
				else if (m_intHeaderStyle == EVSHeaderStyle.SectionHeader)
				{
					// SectionHeader runs the tool-strip panel colors end to begin, top to bottom,
					// and adds an inactive-caption bottom line.
					clrGradientStart = this.ColorTable.ToolStripPanelGradientEnd;
					clrGradientEnd = this.ColorTable.ToolStripPanelGradientBegin;

					objBackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rcClient, clrGradientStart, clrGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
					objFrameLinePen = new Pen(SystemColors.InactiveCaption, 1.0f);
				}
				else if (m_intHeaderStyle == EVSHeaderStyle.ToolWindowCaption)
				{
					// Built from the current system caption colors, so the header follows the
					// system's color settings.
					clrGradientStart = SystemColors.ActiveCaption;
					clrGradientEnd = SystemColors.GradientActiveCaption;

					objBackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rcClient, clrGradientStart, clrGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				}
				else if (m_intHeaderStyle == EVSHeaderStyle.VS2008_LightBlue)
				{
					clrGradientStart = Color.FromArgb(227, 239, 255);
					clrGradientEnd = Color.FromArgb(175, 210, 255);

					objBackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rcClient, clrGradientStart, clrGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
					objFrameLinePen = new Pen(Color.FromArgb(101, 147, 207), 1.0f);
				}
				else
				{
					// Cannot be reached while the outer condition still lists exactly these
					// styles. Keep the two in sync when adding a style.
					throw (new ApplicationException("Invalid style!"));
				}

				if ((rcClient.Width > 0) && (rcClient.Height > 0))
				{
					// The brush is disposed right after the fill, and the variable is cleared so
					// nothing later reaches the disposed brush.
					using (objBackgroundBrush)
					{
						objGraphics.FillRectangle(objBackgroundBrush, rcClient);
					}

					objBackgroundBrush = null;

					// Icon erstellen

					Rectangle rcText = rcClient;
					int intImageWidth = 0;
					int intImageHeight = 0;

					// The content area starts 2 px lower, is 3 px shorter and 1 px wider. Example:
					// a 200x24 client gives a content area of (0,2,201,21).
					rcText.Y += 2;
					rcText.Width += 1;
					rcText.Height -= 3;
					
					if (m_objImage != null)
					{
						Rectangle rcImageDest = new Rectangle(rcText.X, rcText.Y, rcText.Width, rcText.Height);

						lock (m_objImage)
						{
							Size szImageDest = rcImageDest.Size;
							// ScaleUtility.ScaleToMaximum returns the factor used to size the
							// drawn image against the content area.
							float fltScale = ScaleUtility.ScaleToMaximum(m_objImage.Size, ref szImageDest);
							intImageWidth = (int)(m_objImage.Width * fltScale);
							intImageHeight = (int)(m_objImage.Height * fltScale);

							// Placed 10 px in from the content area's right edge and centered
							// vertically. Example: in (0,2,201,21) a 16x16 image drawn at full
							// size lands at x 201-16-10 = 175, y 2+(21-16)/2 = 4.
							Rectangle rcIcon = new Rectangle(rcImageDest.Right - intImageWidth - 10, rcImageDest.Y + (rcImageDest.Height - intImageHeight)/2, intImageWidth, intImageHeight);
							objGraphics.DrawImage(m_objImage, rcIcon);
						}

						// The text area loses the image width plus the 10 px gap so the caption
						// does not run under the icon; in the example the width drops from 201 to
						// 175.
						rcText.Width -= (intImageWidth + 10);
					}

					// Text erstellen
					if ((!string.IsNullOrEmpty(strText)) && (this.Font != null))
					{
						// 10 px padding on each side; the example continues with x 10 and width
						// 155.
						rcText.X += 10;
						rcText.Width -= 20;

						using (StringFormat objContentFormat = StringFormatUtility.CreateTypographic())
						{
							objContentFormat.FormatFlags |= StringFormatFlags.NoWrap;
							objContentFormat.Alignment = StringAlignment.Near;
							objContentFormat.LineAlignment= StringAlignment.Center;
							objContentFormat.Trimming = StringTrimming.EllipsisCharacter;

							// A disabled header draws its caption in GrayText instead of
							// ForeColor.
							using (Brush objFontBrush = new SolidBrush(this.Enabled ? this.ForeColor : SystemColors.GrayText))
							{
								objGraphics.DrawString(strText, this.Font, objFontBrush, rcText, objContentFormat);
							}
						}
					}

					if (objFrameLinePen != null)
					{
						using (objFrameLinePen)
						{
							// A one-pixel line along the bottom edge, drawn only for the styles
							// that create this pen.
							objGraphics.DrawLine(objFrameLinePen, rcClient.Left, rcClient.Bottom - 1, rcClient.Right, rcClient.Bottom - 1);
						}
					}
				}

			}
			else if ((m_intHeaderStyle == EVSHeaderStyle.Property) || (m_intHeaderStyle == EVSHeaderStyle.Line) || (m_intHeaderStyle == EVSHeaderStyle.Underline))
			{
				// Caption styles keep the ordinary background and only draw text over it.
				base.OnPaintBackground(e);

				PrepareGraphics(objGraphics);
				
				using (StringFormat objContentFormat = StringFormatUtility.CreateTypographic())
				{
					objContentFormat.SetAlignment(ContentAlignment.TopLeft);
					objContentFormat.Trimming = StringTrimming.EllipsisCharacter;
					objContentFormat.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

					// NoWrap keeps the caption on one line; the measured size is the box the
					// caption is drawn into at the top left.
					SizeF szCaption = objGraphics.MeasureString(strText, this.Font, this.ClientSize, objContentFormat);

					using (Brush objCaptionBrush = new SolidBrush(this.ForeColor))
					{
						if (m_intHeaderStyle == EVSHeaderStyle.Underline)
						{
							// The caption sits on a line that runs under it across the whole width.
							objGraphics.DrawString(strText, this.Font, this.Enabled ? objCaptionBrush : SystemBrushes.GrayText, new RectangleF(PointF.Empty, szCaption), objContentFormat);
							// Example: a caption height of 13.6 rounds up to 14, so the line is
							// drawn at y 16, two pixels below the text.
							int intLineY = (int)Math.Ceiling(szCaption.Height) + 2;
							objGraphics.DrawLine(SystemPens.ControlDark, 0, intLineY, rcClient.Width, intLineY);
						}
						else
						{
							// Property and Line both draw through PropertyList.DrawCaption, which
							// gets the measured caption box and the full client width.
							PropertyList.DrawCaption(objGraphics, this.Enabled ? objCaptionBrush : SystemBrushes.GrayText, strText, new RectangleF(PointF.Empty, szCaption), rcClient.Width, this.Font, objContentFormat);
						}
					}
				}
			}
			else
			{
				base.OnPaintBackground(e);
			}
		}

		protected override void PrepareGraphics(Graphics objGraphics)
		{
			base.PrepareGraphics(objGraphics);

			// Set after the base call so that anti-aliased text overrides the base settings; the
			// same setup is used for painting and for measuring in GetFixedContentSize, so the
			// measured height matches the drawn text.
			objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Asks the base class to resize after each text change, because the caption styles
			// take their height from the text.
			this.AdjustSize();
		}
		#endregion

		#region Public Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ProfessionalColorTable ColorTable
		{
			get
			{

				if (m_objColorTable == null)
				{
					m_objColorTable = new ProfessionalColorTable();
				}

				return (m_objColorTable);
			}
			set
			{
				// This is a reference comparison, so assigning the same table again does not
				// repaint; assigning null makes the next read create a new default table.
				if (m_objColorTable != value)
				{
					m_objColorTable = value;

					this.Invalidate();
				}
			}
		}

		[Browsable(true)]
		[DefaultValue(EVSHeaderStyle.Outlook)]
		public EVSHeaderStyle HeaderStyle
		{
			get
			{
				return m_intHeaderStyle;
			}
			set
			{
				if (value != m_intHeaderStyle)
				{
					m_intHeaderStyle = value;
					this.Invalidate();
				}
			}
		}

		[Browsable(true)]
		public Image Image
		{
			get
			{
				return m_objImage;
			}
			set
			{
				if (value != m_objImage)
				{
					m_objImage = value;

					this.Invalidate();
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Bindable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion

		#region Protected Properties

		/// <summary>
		/// Only the caption styles (Property, Line, Underline) derive their height from the text.
		/// All other styles keep the current size.
		/// </summary>
		protected override Size GetFixedContentSize(FixedSizeArgs e)
		{
			Size szClientSize = e.ControlSize;

			if ((this.HeaderStyle == EVSHeaderStyle.Property) || (this.HeaderStyle == EVSHeaderStyle.Line) || (this.HeaderStyle == EVSHeaderStyle.Underline))
			{
				string strText = this.Text;

				if (string.IsNullOrEmpty(strText))
				{
					// An empty caption is measured as "fg" so the control still gets the height of
					// one line of text.
					strText = "fg";
				}

				// Without a window handle no Graphics object can be created, so the size stays as
				// it is until the handle exists.
				if (this.IsHandleCreated)
				{
					// Tells the caller that the height was recomputed.
					e.LayoutUpdated |= EFixedSizeLayoutOptions.Height;

					using (System.Drawing.Graphics objGraphics = this.CreateGraphics())
					{
						PrepareGraphics(objGraphics);

						using (StringFormat objContentFormat = StringFormatUtility.CreateTypographic())
						{
							objContentFormat.SetAlignment(ContentAlignment.TopLeft);
							objContentFormat.Trimming = StringTrimming.EllipsisCharacter;
							objContentFormat.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

							SizeF szCaption = objGraphics.MeasureString(strText, this.Font, szClientSize.Width, objContentFormat);

							// Example: a caption height of 13.6 gives (int)28.6 = 28, and the
							// returned height is 30; the width stays the control's own.
							int intHeight = (int)(szCaption.Height + 15.0f + 0.0f);

							return new Size(szClientSize.Width, intHeight + 2);
						}
					}
				}
			}

			return szClientSize;
		}

		#endregion

		#region Dispose
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Only the references are dropped; neither the image nor the color table is
					// disposed here.
					m_objColorTable = null;
					m_objImage = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion

	}

}
