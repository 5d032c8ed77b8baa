using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.Windows.Forms.VisualStyles;
namespace Privivan.Drawing {
	/// <summary>
	/// Provides services for creating graphics objects.
	/// </summary>
	public static class GraphicsFactory {
		private static MethodInfo s_objControlPaintBackgroundMethod;
		private static MethodInfo s_objControlPaintMethod;
		
		/// <summary>
		/// Paint a transparent background.
		/// </summary>
		/// <param name="objControl">Control to paint.</param>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcClipRectangle">Clip rectangle in object's coordinate system.</param>
		/// <remarks>This method should be called when the control's Parent is not null to avoid problems.</remarks>
		public static void PaintTransparentBackground(Control objControl, Graphics objGraphics, in Rectangle rcClipRectangle) {
			// Nothing is painted for an empty clip area or when the control has no parent, since
			// the background comes from the parent.
			if (rcClipRectangle.Width > 0 && rcClipRectangle.Height > 0) {
				Control objParent = objControl.Parent;
				if (objParent != null) {
					// This offset maps the control's coordinates onto the parent's. A control at
					// (40, 25) uses (-40, -25).
					Point pntOffset = new Point(-objControl.Location.X, -objControl.Location.Y);
					// The clip stays set after this method returns. Callers that need the old clip
					// must restore it themselves.
					objGraphics.SetClip(rcClipRectangle);
					VisualStyleElement objVisualStylesElement = VisualStyleElement.Tab.Body.Normal;
					// With visual styles, the renderer asks the parent to draw itself behind the
					// control. The graphics state is saved around that call so changes made by the
					// renderer do not leak out.
					if (VisualStyleRendererUtility.IsElementSupported(objVisualStylesElement)) {
						VisualStyleRenderer objRenderer = VisualStyleRendererUtility.GetRenderer(objVisualStylesElement);
						GraphicsState objGraphicsState = objGraphics.Save();
						try {
							objRenderer.DrawParentBackground(objGraphics, rcClipRectangle, objControl);
						} finally {
							if (objGraphicsState != null) {
								objGraphics.Restore(objGraphicsState);
							}
						}
					} else {
						// The parent's paint methods expect a clip rectangle in parent
						// coordinates. So the clip is shifted by the control's position, the
						// opposite direction to the transform.
						Rectangle rcTranslatedClipRectangle = rcClipRectangle;
						rcTranslatedClipRectangle.X += objControl.Left;
						rcTranslatedClipRectangle.Y += objControl.Top;
						GraphicsState objGraphicsState3 = objGraphics.Save();
						try {
							objGraphics.TranslateTransform(pntOffset.X, pntOffset.Y);
							using (PaintEventArgs objPaintArgs = new PaintEventArgs(objGraphics, rcTranslatedClipRectangle)) {
								// The reflected method is looked up once and cached. If two
								// threads race here, both look up the same method, so the result
								// is the same either way.
								if (s_objControlPaintBackgroundMethod == null) {
									s_objControlPaintBackgroundMethod = typeof(Control).GetMethod("OnPaintBackground", BindingFlags.Instance | BindingFlags.NonPublic);
								}
								// The parent's background is painted first, and then its content,
								// in the same order the parent uses to paint itself. Swapping
								// these two calls would cover the parent's content with its
								// background.
								s_objControlPaintBackgroundMethod.Invoke(objParent, new object[] { objPaintArgs });
							}
						} finally {
							objGraphics.Restore(objGraphicsState3);
						}
						// A fresh save and translate is used because the previous transform was
						// discarded by Restore.
						GraphicsState objGraphicsState2 =
						objGraphics.Save();
						try {
							objGraphics.TranslateTransform(pntOffset.X, pntOffset.Y);
							using (PaintEventArgs objPaintArgs = new PaintEventArgs(objGraphics, rcTranslatedClipRectangle)) {
								if (s_objControlPaintMethod == null) {
									s_objControlPaintMethod = typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic);
								}
								s_objControlPaintMethod.Invoke(objParent, new object[] { objPaintArgs });
							}
						} finally {
							objGraphics.Restore(objGraphicsState2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Paint a transparent background. This will also paint other controls below.
		/// </summary>
		/// <param name="objControl">Control to paint.</param>
		/// <param name="e">Paint event arguments.</param>
		/// <remarks>This method should be called when the control's Parent is not null to avoid problems.</remarks>
		public static void PaintTransparentBackgroundWithChildren(Control objControl, PaintEventArgs e) {
			PaintTransparentBackgroundWithChildren(objControl, e.Graphics, e.ClipRectangle);
		}

		/// <summary>
		/// Paint a transparent background. This will also paint other controls below.
		/// </summary>
		/// <param name="objControl">Control to paint.</param>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcClipRectangle">Clip rectangle in object's coordinate system.</param>
		/// <remarks>This method should be called when the control's Parent is not null to avoid problems.</remarks>
		public static void PaintTransparentBackgroundWithChildren(Control objControl, Graphics objGraphics, in Rectangle rcClipRectangle) {
			// The same preconditions as PaintTransparentBackground apply: nothing is drawn for an
			// empty clip area or a missing parent.
			if (rcClipRectangle.Width > 0 && rcClipRectangle.Height > 0) {
				Control objParent = objControl.Parent;
				if (objParent != null) {
					objGraphics.SetClip(rcClipRectangle);
					PaintTransparentBackground(objControl, objGraphics, rcClipRectangle);
					Point pntOffset = new Point(- objControl.Location.X, - objControl.Location.Y);
					// Siblings with a higher index sit behind this control in the parent's
					// z-order. The loop starts at the last one and stops just before this control,
					// so the controls furthest back are painted first and nearer ones cover them.
					for (int intIndex = objParent.Controls.IndexOf(objControl), intCount = objParent.Controls.Count, i = intCount - 1; i > intIndex; i--) {
						Control objSiblingControl = objParent.Controls[i];
						if (objSiblingControl.Visible) {
							Point pntSiblingLocation = objSiblingControl.Location;
							pntSiblingLocation.Offset(pntOffset);
							Rectangle rcSiblingBounds = new Rectangle(pntSiblingLocation, objSiblingControl.Size);
							// Siblings whose bounds, converted to this control's coordinates, do
							// not touch the clip area are skipped.
							rcSiblingBounds.Intersect(rcClipRectangle);
							if (rcSiblingBounds.Width > 0 && rcSiblingBounds.Height > 0) {
								// A window handle is required to send the sibling a message, so
								// the handle is created on demand.
								if (! objSiblingControl.IsHandleCreated) {
									objSiblingControl.CreateControl();
								}
								GraphicsState objGraphicsState = objGraphics.Save();
								try {
									IntPtr hDC = objGraphics.GetHdc();
									try {
										// Moving the device context origin makes the sibling,
										// which paints at its own (0, 0), land at its offset
										// inside this control.
										NativeMethods.SetWindowOrgEx(hDC, -pntSiblingLocation.X, -pntSiblingLocation.Y, IntPtr.Zero);
										// Message 0x0317 is sent with flags 30, asking the sibling
										// to draw into the given device context.
										NativeMethods.SendMessage(objSiblingControl.Handle, 0x0317, hDC, (IntPtr)30);
									} finally {
										// The origin is reset before the device context is handed
										// back, so GDI+ does not keep drawing with the shifted
										// origin.
										NativeMethods.SetWindowOrgEx(hDC, 0, 0, IntPtr.Zero);
										objGraphics.ReleaseHdcInternal(hDC);
									}
								} finally {
									objGraphics.Restore(objGraphicsState);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Paint gradient background.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcRectangle">Bounds of the area to draw.</param>
		/// <param name="objColorTable">ProfesionalColorTable used to paint.</param>
		public static void PaintGradientBackground(Graphics objGraphics, Rectangle rcRectangle, ProfessionalColorTable objColorTable) {
			Color crBegin = objColorTable.ToolStripPanelGradientBegin;
			Color crEnd = objColorTable.ToolStripPanelGradientEnd;
			PaintGradientBackground(objGraphics, in rcRectangle, crBegin, crEnd);
		}

		/// <summary>
		/// Paing gradient background.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcRectangle">Bounds of the area to draw.</param>
		/// <param name="crFrom">Color to draw from.</param>
		/// <param name="crTo">Color to draw to.</param>
		public static void PaintGradientBackground(Graphics objGraphics, in Rectangle rcRectangle, Color crFrom, Color crTo) {
			// LinearGradientBrush cannot be created from an empty rectangle, so zero or negative
			// sizes draw nothing.
			if (rcRectangle.Width > 0 && rcRectangle.Height > 0) {
				using (Brush objBrush = new LinearGradientBrush(rcRectangle, crFrom, crTo, LinearGradientMode.Vertical)) {
					objGraphics.FillRectangle(objBrush, rcRectangle);
				}
			}
		}

		/// <summary>
		/// Paint dotted background.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcRect">Boundaries.</param>
		/// <param name="crBackground">Color of background.</param>
		/// <param name="crDot">Color of foreground.</param>
		public static void PaintDottedBackground(Graphics objGraphics, in Rectangle rcRect, Color crBackground, Color crDot) {
			// The dots are 11 by 11 with a gap of 1 on each side, giving a step of 13 in both
			// directions.
			Size szDotSize = new Size(11, 11);
			int intGap = 1;
			if (rcRect.Width != 0 && rcRect.Height != 0) {
				using (LinearGradientBrush objBrush = new LinearGradientBrush(rcRect, crBackground, crDot, LinearGradientMode.Vertical)) {
					objGraphics.FillRectangle(objBrush, rcRect);
				}

				// The rows are 6.5 pixels apart, because i * 13 / 2 is integer division. Each odd
				// row is shifted right by one step, and the columns in a row are 26 apart, which
				// makes a staggered pattern.
				Size szStepSize = new Size(szDotSize.Width + intGap * 2, szDotSize.Height + intGap * 2);
				int intCountX = rcRect.Width / szStepSize.Width;
				// The count is doubled because the rows are half a step apart. For example, a
				// height of 130 gives 10 * 2 = 20 rows.
				int intCountY = rcRect.Height / szStepSize.Height * 2;

				using (Brush objBrush = new SolidBrush(crDot)) {
					// Starting at -1 and running through the count adds one extra row and column
					// on each side, so partial dots cover the edges. Dots are placed from (0, 0),
					// not from rcRect.Location.
					for (int i = -1; i <= intCountY; i ++) {
						int intOffsetX = (i & 1) * 1 * szStepSize.Width;
						for (int j = -1; j <= intCountX; j ++) {
							Rectangle rcDotRectangle = new Rectangle(j * szStepSize.Width * 2 + intOffsetX, i * szStepSize.Height / 2, szDotSize.Width, szDotSize.Height);
							objGraphics.FillEllipse(objBrush, rcDotRectangle);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fill rounded rectangle.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcDraw">Boundaries.</param>
		/// <param name="fltTopLefRadius">Top-left corner radius.</param>
		/// <param name="fltTopRightRadius">Top-right corner radius.</param>
		/// <param name="fltBottomRightRadius">Bottom-right corner radius.</param>
		/// <param name="fltBottomLeftRadius">Bottom-left corner radius.</param>
		/// <param name="pnPen">Pen to use.</param>
		/// <param name="brBrush">Brush to use.</param>
		public static void FillRoundedRectangle(Graphics objGraphics, in RectangleF rcDraw, float fltTopLefRadius, float fltTopRightRadius, float fltBottomRightRadius, float fltBottomLeftRadius, Pen pnPen, Brush brBrush) {
			// Both the pen and the brush may be null. The fill is drawn before the outline so that
			// the outline stays visible.
			using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedRectanglePath(in rcDraw, fltTopLefRadius, fltTopRightRadius, fltBottomRightRadius, fltBottomLeftRadius)) {
				if (brBrush != null) {
					objGraphics.FillPath(brBrush, objPath);
				}
				if (pnPen != null) {
					objGraphics.DrawPath(pnPen, objPath);
				}
			}
		}

        /// <summary>
        /// Paint shadow.
        /// </summary>
        /// <param name="objGraphics">Graphics object to use.</param>
        /// <param name="intOptions">Options for how to draw the shadow.</param>
        /// <param name="rcRectangle">Rectangle to draw.</param>
        /// <param name="rcClipRectangle">Clip rectangle.</param>
        /// <param name="intShadowColor">Color of shadow.</param>
        /// <param name="fltShadowSize">Size of shadow.</param>
        /// <param name="intMinOpacity">Minimum opacity of shadow.</param>
        /// <param name="intMaxOpacity">Maximum opacity of shadow.</param>
        public static void PaintShadow(Graphics objGraphics, EPaintShadowOptions intOptions, in RectangleF rcRectangle, in RectangleF rcClipRectangle, Color intShadowColor, float fltShadowSize, int intMinOpacity, int intMaxOpacity) {
			// It can not draw on too small rectangles or beyond this actual clip rectangle...
			if (rcClipRectangle.Width > 0 && rcClipRectangle.Height > 0 && rcRectangle.Width >= fltShadowSize && rcRectangle.Height >= fltShadowSize && rcRectangle.IntersectsWith(rcClipRectangle)) {
				// Smoothing is turned off so that neighbouring tiles meet without anti-aliased
				// seams. It is restored in the finally block.
				SmoothingMode intPreviousSmoothingMode = objGraphics.SmoothingMode;
				objGraphics.SmoothingMode = SmoothingMode.None;
				try {
					SizeF szDoublePixel = new SizeF(1f, 1f);

					// The shadow is darkest (intMaxOpacity) at the edge and fades to intMinOpacity
					// inwards. Both opacities are alpha values, so they must be in the range 0 to
					// 255.
					Color crFrom = Color.FromArgb(intMaxOpacity, intShadowColor);
					Color crTo = Color.FromArgb(intMinOpacity, intShadowColor);

					bool boolTopLeft = (intOptions & EPaintShadowOptions.TopLeft) == EPaintShadowOptions.TopLeft;
					bool boolTop = (intOptions & EPaintShadowOptions.Top) == EPaintShadowOptions.Top;
					bool boolLeft = (intOptions & EPaintShadowOptions.Left) == EPaintShadowOptions.Left;
					bool boolTopRight = (intOptions & EPaintShadowOptions.TopRight) == EPaintShadowOptions.TopRight;
					bool boolRight = (intOptions & EPaintShadowOptions.Right) == EPaintShadowOptions.Right;
					bool boolBottomLeft = (intOptions & EPaintShadowOptions.BottomLeft) == EPaintShadowOptions.BottomLeft;
					bool boolBottom = (intOptions & EPaintShadowOptions.Bottom) == EPaintShadowOptions.Bottom;
					bool boolBottomRight = (intOptions & EPaintShadowOptions.BottomRight) == EPaintShadowOptions.BottomRight;
					bool boolFill = (intOptions & EPaintShadowOptions.Fill) == EPaintShadowOptions.Fill;

					PathGradientBrush objCornerBrush = null;
					// A corner is drawn when its own flag is set or when both of its adjacent
					// sides are set. The shared brush is created only if at least one corner will
					// be drawn, so it is null otherwise.
					if (boolTopLeft || (boolTop && boolLeft) || boolTopRight || (boolTop && boolRight) || boolBottomLeft || (boolBottom && boolLeft) || boolBottomRight || (boolBottom && boolRight)) {
						using (GraphicsPath objCornerPath = new GraphicsPath()) {
							// The corner brush is a radial gradient in a circle of diameter 2 *
							// fltShadowSize at the rectangle's top-left. Each corner tile shows
							// one quarter of that circle.
							objCornerPath.AddEllipse(new RectangleF(rcRectangle.Left, rcRectangle.Top, fltShadowSize * 2, fltShadowSize * 2));
							objCornerBrush = new PathGradientBrush(objCornerPath) {
								CenterColor = crFrom,
								SurroundColors = new Color[] { crTo },
								WrapMode = WrapMode.Clamp
							};
							objCornerBrush.SetSigmaBellShape(1f);
						}
					}

					// The using block disposes the corner brush, including when it is null.
					using (PathGradientBrush objBrushCorner = objCornerBrush) {
						if (boolFill) {
							// Fill center.
							RectangleF rcShadowCenterRectangle = rcRectangle;
							// Each shadowed side takes fltShadowSize away from the centre fill, so
							// the fill does not overlap the side gradients.
							if (boolLeft) {
								rcShadowCenterRectangle.X += fltShadowSize;
								rcShadowCenterRectangle.Width -= fltShadowSize;
							}
							if (boolTop) {
								rcShadowCenterRectangle.Y += fltShadowSize;
								rcShadowCenterRectangle.Height -= fltShadowSize;
							}
							if (boolRight) {
								rcShadowCenterRectangle.Width -= fltShadowSize;
							}
							if (boolBottom) {
								rcShadowCenterRectangle.Height -= fltShadowSize;
							}
							rcShadowCenterRectangle.Intersect(rcClipRectangle);

							// But only if it's not hidden behind other controls, because, in that case, the operation will be painfully slow, and useless.
							if (rcShadowCenterRectangle.Width > 0 && rcShadowCenterRectangle.Height > 0) {
								using (SolidBrush objBrush = new SolidBrush(crFrom)) {
									objGraphics.FillRectangle(objBrush, rcShadowCenterRectangle);
								}
							}
						}

						// Paint top-left corner.
						if (boolTopLeft || (boolTop && boolLeft)) {
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Left, rcRectangle.Top, fltShadowSize, fltShadowSize);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								float fltOffsetLeft = 0f;
								float fltOffsetTop = 0;
								// Translating the brush moves the circle's centre onto the inner
								// corner of the tile. The translation is undone afterwards so the
								// next corner starts from the same origin.
								objBrushCorner.TranslateTransform(fltOffsetLeft, fltOffsetTop);
								objGraphics.FillRectangle(objBrushCorner, rcShadowTileRectangle);
								objBrushCorner.TranslateTransform(-fltOffsetLeft, -fltOffsetTop);
							}
						}

						// Paint top side.
						if (boolTop) {
							// A side is shortened wherever a corner is drawn, so the side and
							// corner tiles do not overlap.
							float fltLeftOffset = (boolLeft || boolTopLeft) ? fltShadowSize : 0;
							float fltRightOffset = (boolRight || boolTopRight) ? fltShadowSize : 0;
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Left + fltLeftOffset, rcRectangle.Top - 0, rcRectangle.Width - fltLeftOffset - fltRightOffset, fltShadowSize);

							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								// The brush rectangle is expressed relative to the tile, and the
								// graphics is translated to the tile's position. The gradient is
								// therefore always aligned with the tile's own edge.
								RectangleF rcBrushRectangle = RectangleUtility.GetRelativeRectangleF(rcShadowTileRectangle);

								// The brush is one pixel larger than the shadow size. TileFlipY
								// mirrors the gradient beyond its bounds, so the gradient has no
								// hard band at the edge.
								using (LinearGradientBrush objBrush = new LinearGradientBrush(new RectangleF(rcBrushRectangle.Left, rcBrushRectangle.Top - szDoublePixel.Width, fltShadowSize + szDoublePixel.Width, rcBrushRectangle.Height), crTo, crFrom, LinearGradientMode.Vertical)) {
									objBrush.SetSigmaBellShape(1f);
									objBrush.WrapMode = WrapMode.TileFlipY;

									objGraphics.TranslateTransform(rcShadowTileRectangle.Left, rcShadowTileRectangle.Top);
									objGraphics.FillRectangle(objBrush, rcBrushRectangle);
									objGraphics.TranslateTransform(-rcShadowTileRectangle.Left, -rcShadowTileRectangle.Top);
								}
							}
						}

						// Paint top-right corner.
						if (boolTopRight || (boolTop && boolRight)) {
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Right - fltShadowSize, rcRectangle.Top, fltShadowSize, fltShadowSize);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								// The offset moves the circle from the left edge to the right
								// edge. For example, with a width of 100 and a size of 10, the
								// offset is 80, so the circle spans Right-20 to Right and its
								// centre lies on the tile's inner corner.
								float fltOffsetLeft = rcRectangle.Width - fltShadowSize * 2;
								float fltOffsetTop = 0;
								objBrushCorner.TranslateTransform(fltOffsetLeft, fltOffsetTop);
								objGraphics.FillRectangle(objBrushCorner, rcShadowTileRectangle);
								objBrushCorner.TranslateTransform(-fltOffsetLeft, -fltOffsetTop);
							}
						}

						// Paint left side.
						if (boolLeft) {
							float fltTopOffset = (boolTop || boolTopLeft) ? fltShadowSize : 0;
							float fltBottomOffset = (boolBottom || boolBottomLeft) ? fltShadowSize : 0;
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Left - 0, rcRectangle.Top + fltTopOffset, fltShadowSize, rcRectangle.Height - fltTopOffset - fltBottomOffset);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								RectangleF rcBrushRectangle = RectangleUtility.GetRelativeRectangleF(rcShadowTileRectangle);

								// The left side runs from crTo to crFrom, and the right side uses
								// the opposite order. Either way, the gradient always fades
								// towards the inside of the rectangle.
								using (LinearGradientBrush objBrush = new LinearGradientBrush(new RectangleF(rcBrushRectangle.Left, rcBrushRectangle.Top, rcBrushRectangle.Width + szDoublePixel.Width, fltShadowSize), crTo, crFrom, LinearGradientMode.Horizontal)) {
									objBrush.SetSigmaBellShape(1f);
									objBrush.WrapMode = WrapMode.TileFlipX;

									objGraphics.TranslateTransform(rcShadowTileRectangle.Left, rcShadowTileRectangle.Top);
									objGraphics.FillRectangle(objBrush, rcBrushRectangle);
									objGraphics.TranslateTransform(-rcShadowTileRectangle.Left, -rcShadowTileRectangle.Top);
								}
							}
						}

						// Paint right side.
						if (boolRight) {
							float fltTopOffset = (boolTop || boolTopRight) ? fltShadowSize : 0;
							float fltBottomOffset = (boolBottom || boolBottomRight) ? fltShadowSize : 0;
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Right - 0 - fltShadowSize, rcRectangle.Top + fltTopOffset, fltShadowSize, rcRectangle.Height - fltTopOffset - fltBottomOffset);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								RectangleF rcBrushRectangle = RectangleUtility.GetRelativeRectangleF(rcShadowTileRectangle);

								using (LinearGradientBrush objBrush = new LinearGradientBrush(new RectangleF(rcBrushRectangle.Left, rcBrushRectangle.Top, rcBrushRectangle.Width + szDoublePixel.Width, fltShadowSize), crFrom, crTo, LinearGradientMode.Horizontal)) {
									objBrush.SetSigmaBellShape(1f);
									objBrush.WrapMode = WrapMode.TileFlipX;

									objGraphics.TranslateTransform(rcShadowTileRectangle.Left, rcShadowTileRectangle.Top);
									objGraphics.FillRectangle(objBrush, rcBrushRectangle);
									objGraphics.TranslateTransform(-rcShadowTileRectangle.Left, -rcShadowTileRectangle.Top);
								}
							}
						}

						// Paint bottom-left corner.
						if (boolBottomLeft || (boolBottom && boolLeft)) {
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Left, rcRectangle.Bottom - fltShadowSize, fltShadowSize, fltShadowSize);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								float fltOffsetLeft = 0f;
								// The vertical offset works the same way as the horizontal one for
								// the right-hand corners, but uses the height.
								float fltOffsetTop = rcRectangle.Height - fltShadowSize * 2;
								objBrushCorner.TranslateTransform(fltOffsetLeft, fltOffsetTop);
								objGraphics.FillRectangle(objBrushCorner, rcShadowTileRectangle);
								objBrushCorner.TranslateTransform(-fltOffsetLeft, -fltOffsetTop);
							}
						}

						// Paint bottom side.
						if (boolBottom) {
							float fltLeftOffset = (boolLeft || boolBottomLeft) ? fltShadowSize : 0;
							float fltRightOffset = (boolRight || boolBottomRight) ? fltShadowSize : 0;
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Left + fltLeftOffset, rcRectangle.Bottom - 0 - fltShadowSize, rcRectangle.Width - fltLeftOffset - fltRightOffset, fltShadowSize);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								RectangleF rcBrushRectangle = RectangleUtility.GetRelativeRectangleF(rcShadowTileRectangle);

								using (LinearGradientBrush objBrush = new LinearGradientBrush(new RectangleF(rcBrushRectangle.Left, rcBrushRectangle.Top, fltShadowSize + szDoublePixel.Width, rcBrushRectangle.Height + szDoublePixel.Width), crFrom, crTo, LinearGradientMode.Vertical)) {
									objBrush.SetSigmaBellShape(1f);
									objBrush.WrapMode = WrapMode.TileFlipY;

									objGraphics.TranslateTransform(rcShadowTileRectangle.Left, rcShadowTileRectangle.Top);
									objGraphics.FillRectangle(objBrush, rcBrushRectangle);
									objGraphics.TranslateTransform(-rcShadowTileRectangle.Left, -rcShadowTileRectangle.Top);
								}
							}
						}

						// Paint bottom-right corner.
						if (boolBottomRight || (boolBottom && boolRight)) {
							RectangleF rcShadowTileRectangle = new RectangleF(rcRectangle.Right - fltShadowSize, rcRectangle.Bottom - fltShadowSize, fltShadowSize, fltShadowSize);
							if (rcShadowTileRectangle.IntersectsWith(rcClipRectangle)) {
								float fltOffsetLeft = rcRectangle.Width - fltShadowSize * 2;
								float fltOffsetTop = rcRectangle.Height - fltShadowSize * 2;
								objBrushCorner.TranslateTransform(fltOffsetLeft, fltOffsetTop);
								objGraphics.FillRectangle(objBrushCorner, rcShadowTileRectangle);
								objBrushCorner.TranslateTransform(-fltOffsetLeft, -fltOffsetTop);
							}
						}
					}
				} finally {
					objGraphics.SmoothingMode = intPreviousSmoothingMode;
				}
			}
		}

		/// <summary>
		/// Paint image and frame.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcBounds">Boundaries of the image.</param>
		/// <param name="intFrameColorFrom">The color the frame starts with.</param>
		/// <param name="intFrameColorTo">The color the frame ends with.</param>
		/// <param name="intImageColorFrom">The color the image starts with.</param>
		/// <param name="intImageColorTo">The color the image ends with.</param>
		/// <param name="objImage">Image to draw.</param>
		/// <param name="intImageAlign">Alignment of the image.</param>
		/// <param name="intImageSizeMode">Size mode of the image.</param>
		public static void PaintImageAndFrame(Graphics objGraphics, RectangleF rcBounds, Color intFrameColorFrom, Color intFrameColorTo, Color intImageColorFrom, Color intImageColorTo, System.Drawing.Image objImage, System.Drawing.ContentAlignment intImageAlign, PictureBoxSizeMode intImageSizeMode) {
			// The whole graphics state is saved, so the changes to smoothing, clip and transform
			// made below are undone in the finally block.
			GraphicsState objGraphicsState = objGraphics.Save();
			try {
				objGraphics.SmoothingMode = SmoothingMode.HighQuality;
				using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedSidesRectanglePath(in rcBounds, 12, 5)) {
					using (Region objPathRegion = new Region(objPath))
					using (Region objOriginalRegion = objGraphics.Clip) {
						// The shadow is painted before the clip is narrowed to the frame path.
						// Otherwise the offset shadow would be clipped away.
						PaintPathShadow(objGraphics, objPath, new PointF(5, 5));

						objGraphics.IntersectClip(objPathRegion);
						using (LinearGradientBrush objBrush = new LinearGradientBrush(rcBounds, intFrameColorFrom, intFrameColorTo, LinearGradientMode.Vertical)) {
							objGraphics.FillRectangle(objBrush, rcBounds);
						}

						// The picture sits 14 pixels inside the frame on every side. Frames 28
						// pixels or less in either dimension get no picture area and no
						// reflection.
						RectangleF rcIcon = new RectangleF(rcBounds.Left + 14, rcBounds.Top + 14, rcBounds.Width - 28, rcBounds.Height - 28);
						if (rcIcon.Width > 0 && rcIcon.Height > 0) {
							using (GraphicsPath objInnerPath = GraphicsPathFactory.CreateRoundedRectanglePath(in rcIcon, 4)) {
								using (LinearGradientBrush objBrush = new LinearGradientBrush(rcBounds, intImageColorFrom, intImageColorTo, LinearGradientMode.Vertical)) {
									objGraphics.FillPath(objBrush, objInnerPath);
								}
								using (Region objInnerPathRegion = new Region(objInnerPath))
								using (Region objClipRegion = objGraphics.Clip) {
									objGraphics.IntersectClip(objInnerPathRegion);

									if (objImage != null) {
										SizeF szImage = ScaleImage(objImage, rcIcon, intImageSizeMode);
										RectangleF rcObjectBounds = LayoutUtility.GetAlignmentRectangle(in szImage, in rcIcon, intImageAlign);
										// Drawing locks the image, so code that locks the same
										// image elsewhere does not use it at the same time.
										lock (objImage) {
											objGraphics.DrawImage(objImage, rcObjectBounds);
										}
									}
									objGraphics.Clip = objClipRegion;
								}
								using (Pen objPen = new Pen(Color.FromArgb(150, Color.Black))) {
									objGraphics.DrawPath(objPen, objInnerPath);
								}
								// Drawing a white path one pixel outside the dark inner outline
								// gives a bevelled edge.
								RectangleF rcInnerFrame = new RectangleF(rcIcon.Left - 1, rcIcon.Top - 1, rcIcon.Width + 2, rcIcon.Height + 2);
								using (GraphicsPath objInnerFramePath = GraphicsPathFactory.CreateRoundedRectanglePath(in rcInnerFrame, 4)) {
									using (Pen objPen = new Pen(Color.FromArgb(150, Color.White))) {
										objGraphics.DrawPath(objPen, objInnerFramePath);
									}
								}
							}
							PaintEllipseReflection(objGraphics, rcBounds);
						}
						// The original clip is restored before the outer outline is drawn, so the
						// outline is not cut off by the frame path.
						objGraphics.Clip = objOriginalRegion;
					}
					using (Pen objPen = new Pen(Color.FromArgb(150, Color.Black))) {
						objGraphics.DrawPath(objPen, objPath);
					}
				}
				RectangleF rcBoundsInner = new RectangleF(rcBounds.Left + 1, rcBounds.Top + 1, rcBounds.Width - 2, rcBounds.Height - 2);
				using (GraphicsPath objPathInner = GraphicsPathFactory.CreateRoundedSidesRectanglePath(in rcBoundsInner, 12, 5)) {
					using (Pen objPen = new Pen(Color.FromArgb(150, Color.White))) {
						objGraphics.DrawPath(objPen, objPathInner);
					}
				}
			} finally {
				objGraphics.Restore(objGraphicsState);
			}
		}

		/// <summary>
		/// Paints ellipse reflection.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcBounds">Bounds of the ellipse reflection.</param>
		public static void PaintEllipseReflection(Graphics objGraphics, RectangleF rcBounds) {
			if (rcBounds.Width > 0 && rcBounds.Height > 0) {
				// The ellipse is twice as wide as the bounds and centred on them, and its top lies
				// half a height above. For bounds of (0, 0, 100, 60), the ellipse is (-50, -30,
				// 200, 60), so its lower curve reaches y = 30, the middle of the bounds.
				RectangleF rcEllipseBounds = new RectangleF(rcBounds.Left - rcBounds.Width / 2, rcBounds.Top - rcBounds.Height / 2, rcBounds.Width * 2, rcBounds.Height);
				if (rcEllipseBounds.Width > 0 && rcEllipseBounds.Height > 0) {
					// The gradient rectangle is two pixels larger, so the ellipse edge does not
					// reach the brush's wrap boundary.
					RectangleF rcBoundsExtended = new RectangleF(rcEllipseBounds.Location, new SizeF(rcEllipseBounds.Width + 2, rcEllipseBounds.Height + 2));
					if (rcBoundsExtended.Width > 0 && rcBoundsExtended.Height > 0) {
						using (LinearGradientBrush objBrush = new LinearGradientBrush(rcBoundsExtended, Color.FromArgb(255, Color.White), Color.FromArgb(20, Color.White), LinearGradientMode.Vertical)) {
							objBrush.WrapMode = WrapMode.TileFlipXY;
							using (Region objOriginalRegion = objGraphics.Clip) {
								objGraphics.IntersectClip(rcBounds);
								objGraphics.FillEllipse(objBrush, rcEllipseBounds);
								objGraphics.Clip = objOriginalRegion;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Return the size of the image depending on the <see cref="PictureBoxSizeMode"/>.
		/// </summary>
		/// <param name="objImage">Image to size.</param>
		/// <param name="rcBounds">Bounds the image is placed in.</param>
		/// <param name="intImageSizeMode">Size mode of the image.</param>
		/// <returns>A <see cref="SizeF"/> instance.</returns>
		private static SizeF ScaleImage(Image objImage, RectangleF rcBounds, PictureBoxSizeMode intImageSizeMode) {
			// Scale down.
			if (intImageSizeMode == PictureBoxSizeMode.Zoom) {
				// Both factors are computed, and the smaller one is used.
				float fltFactorX = ((float) rcBounds.Width) / objImage.Width;
				float fltFactorY = ((float) rcBounds.Height) / objImage.Height;
				float fltFactor = Math.Min(fltFactorX, fltFactorY);
				return new SizeF(objImage.Width * fltFactor, objImage.Height * fltFactor);
			} 
			return new SizeF(objImage.Width, objImage.Height);
		}

		/// <summary>
		/// Paint shadow for a given path.
		/// </summary>
		/// <param name="objGraphics">Graphics object to draw with.</param>
		/// <param name="objPath">Path to draw shadow for.</param>
		/// <param name="pntShadowOffset">Shadow offset.</param>
		public static void PaintPathShadow(Graphics objGraphics, GraphicsPath objPath, PointF pntShadowOffset) {
			// The shadow is drawn by shifting the graphics, so the path itself is left unchanged.
			// The shift is undone afterwards, but only if no exception is thrown.
			objGraphics.TranslateTransform(pntShadowOffset.X, pntShadowOffset.Y);
			using (Brush objBrush = ShadowUtility.CreateShadowBrush(objPath, Color.FromArgb(255, Color.Black))) {
				objGraphics.FillPath(objBrush, objPath);
			}
			objGraphics.TranslateTransform(-pntShadowOffset.X, -pntShadowOffset.Y);
		}


		/// <summary>
		/// Paint a glowing text.
		/// </summary>
		/// <param name="objGraphics">Graphics object to paint to.</param>
		/// <param name="strValue">Text to write.</param>
		/// <param name="objFont">Font to use.</param>
		/// <param name="rcLayout">Layout rectangle to use.</param>
		/// <param name="objFormat">String format.</param>
		/// <param name="intGlowColor">Glow color.</param>
		/// <param name="intGlowSize">Glow size.</param>
		public static void PaintTextGlow(Graphics objGraphics, string strValue, Font objFont, RectangleF rcLayout, StringFormat objFormat, Color intGlowColor, int intGlowSize) {
			// Nothing is drawn for empty text or a glow size of zero or less.
			if (! string.IsNullOrEmpty(strValue) && intGlowSize > 0) {
				SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
				objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				try {
					using (GraphicsPath objPath = new GraphicsPath()) {
						objPath.AddString(objGraphics, strValue, objFont, in rcLayout, objFormat);
						// A stroke is drawn for each width from 1 to intGlowSize, each at alpha 8.
						// Points near the outline are covered by every stroke, so the glow is
						// densest there and fades outwards. With a size of 5, the innermost band
						// receives 5 layers.
						for (int i = 1; i <= intGlowSize; i ++) {
							using (Pen objPen = new Pen(Color.FromArgb(8, intGlowColor), i)) {
								objPen.LineJoin = LineJoin.Round;
								objGraphics.DrawPath(objPen, objPath);
							}
						}
					}
				} finally {
					objGraphics.SmoothingMode = intSmoothingMode;
				}
			}
		}

		/// <summary>
		/// Paint a round speech bubble.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcBounds">Boundaries.</param>
		/// <param name="fltBalloonCornerSize">Size of the speech corner (the round part).</param>
		/// <param name="intBalloonColorFrom">The first color of the gradient of the balloon.</param>
		/// <param name="intBallonColorTo">The second color of the gradient of the balloon.</param>
		/// <param name="intBorderColor">The color of the border (if it is transparent, no border will be drawn).</param>
		/// <param name="intTailLocation">The location of the tail (where it starts).</param>
		/// <param name="szTailSize">The size of the tail.</param>
		/// <param name="fltTailEdgeOffset">Relative offset of the tail on the edge where it is located.</param>
		/// <param name="intShadow">The location of the drop shadow.</param>
		/// <param name="intBorderSize">The size of the border.</param>
		public static void PaintRoundedSpeechBubble(Graphics objGraphics, in Rectangle rcBounds, float fltBalloonCornerSize, Color intBalloonColorFrom, Color intBallonColorTo, Color intBorderColor, ESpeechBalloonTailLocation intTailLocation, SizeF szTailSize, float fltTailEdgeOffset, ESpeechBalloonShadow intShadow, int intBorderSize) {
			if (rcBounds.Width > 0 && rcBounds.Height > 0) {
				using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedSpeechBalloon(rcBounds, fltBalloonCornerSize, intTailLocation, szTailSize, fltTailEdgeOffset, intShadow, intBorderSize)) {
					GraphicsState objGraphicsState = objGraphics.Save();
					try {
						// A pen is centred on the path, so half of its width would fall outside
						// the bounds. The shift by half the border size keeps the border inside
						// them.
						int intBorderOffset = intBorderSize / 2;
						objGraphics.TranslateTransform(intBorderOffset, intBorderOffset);

						if (intShadow != ESpeechBalloonShadow.None) {
							PointF pntShadowOffset = default(PointF);
							switch (intShadow) {
								case ESpeechBalloonShadow.TopLeft:
									pntShadowOffset = new PointF(-5, -5);
									break;
								case ESpeechBalloonShadow.BottomRight:
									pntShadowOffset = new PointF(5, 5);
									break;
							}
							// For a top-left shadow at (-5, -5), the balloon is first moved by (5,
							// 5), so the shadow lands at the original origin instead of above and
							// to the left of the bounds. A bottom-right shadow needs no shift.
							objGraphics.TranslateTransform(Math.Max(0, -pntShadowOffset.X), Math.Max(0, -pntShadowOffset.Y));
							PaintPathShadow(objGraphics, objPath, pntShadowOffset);
						}
						RectangleF rcPathBounds = objPath.GetBounds();
						if (rcPathBounds.Width > 0 && rcPathBounds.Height > 0) {
							using (LinearGradientBrush objBrush = new LinearGradientBrush(rcPathBounds, intBalloonColorFrom, intBallonColorTo, LinearGradientMode.Vertical)) {
								objBrush.WrapMode = WrapMode.TileFlipXY;
								objGraphics.FillPath(objBrush, objPath);
							}
						}
						// A transparent border colour means no border is drawn.
						if (! intBorderColor.IsTransparent()) {
							using (Pen objPen = new Pen(intBorderColor, intBorderSize)) {
								objGraphics.DrawPath(objPen, objPath);
							}
						}
						objGraphics.TranslateTransform(-intBorderOffset, -intBorderOffset);
					} finally {
						objGraphics.Restore(objGraphicsState);
					}
				}
			}
		}

		/// <summary>
		/// Paint a light area.
		/// </summary>
		/// <param name="objGraphics">Graphics object to use.</param>
		/// <param name="rcBounds">Boundaries in which the light is visible.</param>
		/// <param name="intLightColor">Light color.</param>
		public static void PaintLightArea(Graphics objGraphics, Rectangle rcBounds, Color intLightColor) {
			using (GraphicsPath objPath = new GraphicsPath()) {
				// The light area extends one width to the left of the bounds. Only the part inside
				// rcBounds is visible, because of the clip applied below.
				Rectangle rcLightBounds = new Rectangle(rcBounds.Left - rcBounds.Width, rcBounds.Top, rcBounds.Width * 2, rcBounds.Height);
				if (rcLightBounds.Width > 0 && rcLightBounds.Height > 0 && rcBounds.Width >= 2) {
					// The arc is a half-ellipse on the right side of the bounds. Joining it to the
					// far left edge closes the figure, so the gradient brush gets its shape from
					// that outline.
					objPath.AddArc(new Rectangle(rcBounds.Left + rcBounds.Width / 2, rcBounds.Top, rcBounds.Width / 2, rcBounds.Height), -90, 180);
					objPath.AddLine(new Point(rcLightBounds.Left, rcLightBounds.Bottom), new Point(rcLightBounds.Left, rcLightBounds.Top));
					objPath.CloseAllFigures();

					using (PathGradientBrush objBrush = new PathGradientBrush(objPath)) {
						objBrush.WrapMode = WrapMode.Clamp;
						// The outer 30 percent of the gradient fades from transparent at the
						// outline to the full light colour, and the inside is filled solidly.
						objBrush.InterpolationColors = new ColorBlend(3) {
							Colors = new Color[] { Color.Transparent, intLightColor, intLightColor },
							Positions = new float[] { 0, 0.3f, 1 },
						};
						using (Region objOriginalRegion = objGraphics.Clip) {
							objGraphics.IntersectClip(rcBounds);
							objGraphics.FillRectangle(objBrush, rcLightBounds);
							objGraphics.Clip = objOriginalRegion;
						}
					}
				}
			}
		}

		/// <summary>
		/// Configure the specified graphic object for best performance at the cost of a lower image quality.
		/// </summary>
		/// <param name="objGraphics">The graphic object to configure.</param>
		public static void FastRenderOptions(Graphics objGraphics) {
			// These settings persist on the graphics object. Callers that need the previous
			// quality must save and restore the graphics state themselves.
			objGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			objGraphics.SmoothingMode = SmoothingMode.None;
			objGraphics.PixelOffsetMode = PixelOffsetMode.None;
			objGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
			objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
		}

		/// <summary>
		/// Native methods used by the painting helpers.
		/// </summary>
		private static class NativeMethods {
			#region SendMessage
			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
			#endregion

			#region BitBlt
			[DllImport("Gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern bool BitBlt(IntPtr hDC, int x, int y, int nWidth, int nHeight, HandleRef hSrcDC, int xSrc, int ySrc, int dwRop);
			#endregion

			#region SetWindowOrgEx
			[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
			public static extern bool SetWindowOrgEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);
			#endregion
		}
	}
}
