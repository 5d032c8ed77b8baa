using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Privivan.Drawing
{
	/// <summary>
	/// Paints a soft shadow inside the edges of a rectangle: a band of the given size in pixels
	/// fading from the outer edge (the from opacity) to the inner edge (the to opacity), with
	/// round corners. The options pick the sides, corners and the inner fill. The corner images
	/// are made once and kept until disposed.
	/// </summary>
	public class RectangleShadow : DisposableObject
	{
		private readonly int m_intSize;
		private readonly Color m_crFrom;
		private readonly Color m_crTo;
		/// <summary>Corner images in the order top left, top right, bottom left, bottom right.</summary>
		private Bitmap[] m_arrCorners;

		/// <summary>
		/// Creates a shadow of <paramref name="intSize"/> pixels in <paramref name="crColor"/>;
		/// the opacities are alpha values from 0 to 255.
		/// </summary>
		public RectangleShadow(int intSize, Color crColor, int intFromOpacity, int intToOpacity)
		{
			if (intSize < 0)
			{
				throw new ArgumentOutOfRangeException("intSize", intSize, "The shadow size must not be negative.");
			}
			m_intSize = intSize;
			m_crFrom = Color.FromArgb(ClampAlpha(intFromOpacity), crColor);
			m_crTo = Color.FromArgb(ClampAlpha(intToOpacity), crColor);
		}

		private static int ClampAlpha(int intAlpha)
		{
			return Math.Max(0, Math.Min(255, intAlpha));
		}

		/// <summary>
		/// Paints the parts of the shadow that <paramref name="intOptions"/> names inside
		/// <paramref name="rcBounds"/>.
		/// </summary>
		public void Paint(Graphics objGraphics, RectangleF rcBounds, EPaintShadowOptions intOptions)
		{
			if (objGraphics == null)
			{
				throw new ArgumentNullException("objGraphics");
			}
			if (rcBounds.Width <= 0 || rcBounds.Height <= 0)
			{
				return;
			}
			float s = m_intSize;
			float fltInnerWidth = rcBounds.Width - 2 * s;
			float fltInnerHeight = rcBounds.Height - 2 * s;

			if (Has(intOptions, EPaintShadowOptions.Fill) && fltInnerWidth > 0 && fltInnerHeight > 0)
			{
				using (Brush objBrush = new SolidBrush(m_crTo))
				{
					objGraphics.FillRectangle(objBrush, rcBounds.Left + s, rcBounds.Top + s, fltInnerWidth, fltInnerHeight);
				}
			}
			if (m_intSize == 0)
			{
				return;
			}
			if (fltInnerHeight > 0)
			{
				if (Has(intOptions, EPaintShadowOptions.Left))
				{
					PaintSide(objGraphics, new RectangleF(rcBounds.Left, rcBounds.Top + s, s, fltInnerHeight), m_crFrom, m_crTo, LinearGradientMode.Horizontal);
				}
				if (Has(intOptions, EPaintShadowOptions.Right))
				{
					PaintSide(objGraphics, new RectangleF(rcBounds.Right - s, rcBounds.Top + s, s, fltInnerHeight), m_crTo, m_crFrom, LinearGradientMode.Horizontal);
				}
			}
			if (fltInnerWidth > 0)
			{
				if (Has(intOptions, EPaintShadowOptions.Top))
				{
					PaintSide(objGraphics, new RectangleF(rcBounds.Left + s, rcBounds.Top, fltInnerWidth, s), m_crFrom, m_crTo, LinearGradientMode.Vertical);
				}
				if (Has(intOptions, EPaintShadowOptions.Bottom))
				{
					PaintSide(objGraphics, new RectangleF(rcBounds.Left + s, rcBounds.Bottom - s, fltInnerWidth, s), m_crTo, m_crFrom, LinearGradientMode.Vertical);
				}
			}
			Bitmap[] arrCorners = Corners;
			if (Has(intOptions, EPaintShadowOptions.TopLeft))
			{
				objGraphics.DrawImage(arrCorners[0], rcBounds.Left, rcBounds.Top, s, s);
			}
			if (Has(intOptions, EPaintShadowOptions.TopRight))
			{
				objGraphics.DrawImage(arrCorners[1], rcBounds.Right - s, rcBounds.Top, s, s);
			}
			if (Has(intOptions, EPaintShadowOptions.BottomLeft))
			{
				objGraphics.DrawImage(arrCorners[2], rcBounds.Left, rcBounds.Bottom - s, s, s);
			}
			if (Has(intOptions, EPaintShadowOptions.BottomRight))
			{
				objGraphics.DrawImage(arrCorners[3], rcBounds.Right - s, rcBounds.Bottom - s, s, s);
			}
		}

		private static bool Has(EPaintShadowOptions intOptions, EPaintShadowOptions intFlag)
		{
			return (intOptions & intFlag) == intFlag;
		}

		private static void PaintSide(Graphics objGraphics, RectangleF rcSide, Color crBegin, Color crEnd, LinearGradientMode intMode)
		{
			// The gradient rectangle is widened by a pixel so rounding does not wrap the colours
			// at the far edge.
			RectangleF rcGradient = rcSide;
			rcGradient.Inflate(intMode == LinearGradientMode.Horizontal ? 0.5f : 0f, intMode == LinearGradientMode.Vertical ? 0.5f : 0f);
			using (LinearGradientBrush objBrush = new LinearGradientBrush(rcGradient, crBegin, crEnd, intMode))
			{
				objGraphics.FillRectangle(objBrush, rcSide);
			}
		}

		/// <summary>
		/// The four corner images, made on first use: a quarter circle around the inner corner,
		/// from the inner colour at its centre to the outer colour at the radius.
		/// </summary>
		private Bitmap[] Corners
		{
			get
			{
				if (m_arrCorners == null)
				{
					int s = m_intSize;
					Bitmap objTopLeft = new Bitmap(s, s, PixelFormat.Format32bppArgb);
					using (Graphics objGraphics = Graphics.FromImage(objTopLeft))
					{
						objGraphics.Clear(m_crFrom);
						using (GraphicsPath objPath = new GraphicsPath())
						{
							objPath.AddEllipse(0, 0, 2 * s, 2 * s);
							using (PathGradientBrush objBrush = new PathGradientBrush(objPath))
							{
								objBrush.CenterPoint = new PointF(s, s);
								objBrush.CenterColor = m_crTo;
								objBrush.SurroundColors = new Color[] { m_crFrom };
								objGraphics.CompositingMode = CompositingMode.SourceCopy;
								objGraphics.FillRectangle(objBrush, 0, 0, s, s);
							}
						}
					}
					Bitmap objTopRight = (Bitmap)objTopLeft.Clone();
					objTopRight.RotateFlip(RotateFlipType.RotateNoneFlipX);
					Bitmap objBottomLeft = (Bitmap)objTopLeft.Clone();
					objBottomLeft.RotateFlip(RotateFlipType.RotateNoneFlipY);
					Bitmap objBottomRight = (Bitmap)objTopLeft.Clone();
					objBottomRight.RotateFlip(RotateFlipType.RotateNoneFlipXY);
					m_arrCorners = new Bitmap[] { objTopLeft, objTopRight, objBottomLeft, objBottomRight };
				}
				return m_arrCorners;
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_arrCorners != null)
					{
						foreach (Bitmap objCorner in m_arrCorners)
						{
							objCorner.Dispose();
						}
						m_arrCorners = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
