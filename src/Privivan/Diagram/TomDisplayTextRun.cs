/*
 * Holds a span of styled text inside a paragraph and does its measuring, hit testing and painting.
 * Per-character bounds are measured once through GDI+ character ranges and cached until
 * UpdateCharacterBounds clears them. Caret x positions, hit tests and run widths are all read from
 * the right edges in that cache. Painting converts the editor selection to run-relative offsets,
 * draws the highlighted part first, and clips it out before the background and normal text are
 * drawn.
 */
using prop = System.Reflection.PropertyAttributes;

using SD = System.Drawing;
using SDD = System.Drawing.Drawing2D;
using SDT = System.Drawing.Text;
using SW = System.Windows;
using SG = System.Globalization;
using ST = System.Text;
using SR = System.Runtime;
using SL = System;
using SIO = System.IO;
using CM = System.ComponentModel;
using SCG = System.Collections.Generic;
using SRR = System.Runtime.Remoting;
using STH = System.Threading;
using SRS = System.Runtime.Serialization;
using System.Diagnostics;
using Privivan.Drawing;
using Privivan.Text;
using Privivan.Diagram.Shapes;
using System.Collections.Concurrent;

namespace Privivan.Diagram {
	[DebuggerDisplay("{GetType().Name}, Index = {Index}, CharOffset = {CharOffset}, CharLength = {CharLength}, RunText = {GetRunText()}, Attributes = {Attributes}, End-of-Paragraph = { IsEndOfParagraph }")]
	public sealed class TomDisplayTextRun: TomDisplayRun {
		public const string EOL = "\r";

		/// <summary>
		/// Bounds of each character in scale units, indexed by position in the run; null until
		/// first needed and again after UpdateCharacterBounds.
		/// </summary>
		private SD::RectangleF[] m_arrCharacterBounds;
		

		public TomDisplayTextRun(TomDisplayParagraph objOwner)
				: base(objOwner) {
		}

		public sealed override int CharLength {
			get;
			set;
		}

		public SD::Font GetFont() {
			return this.Style.Font.Font;
		}

		/// <summary>
		/// Measures and draws on one line with trailing spaces counted and no clipping, so spaces
		/// at a run's end add to its width.
		/// </summary>
		public static SD::StringFormat CreateStringFormat() {
			SD::StringFormat format = StringFormatUtility.CreateTypographic();
			SD::StringFormatFlags formatFlags = format.FormatFlags;

			formatFlags |= SD::StringFormatFlags.FitBlackBox
									 | SD::StringFormatFlags.MeasureTrailingSpaces
									 | SD::StringFormatFlags.NoWrap
									 | SD::StringFormatFlags.LineLimit
									 | SD::StringFormatFlags.NoClip;

			format.FormatFlags = formatFlags;
			format.Trimming = SD::StringTrimming.Character;
			
			return format;
		}

		public SD::StringFormat GetStringFormat() {
			return CreateStringFormat();
		}

		/// <summary>
		/// Returns null for a transparent color. Otherwise the caller owns the brush and disposes
		/// it, as Paint does with using.
		/// </summary>
		public SD::Brush CreateForeBrush() {
			SD::Color color = this.Style.ForeColor;

			
			if (!color.IsTransparent()) {
				return new SD::SolidBrush(color);
			}
			return null;
		}

		public SD::Brush CreateBackBrush() {
			SD::Color color = this.Style.BackColor;
			if (!color.IsTransparent()) {
				return new SD::SolidBrush(color);
			}
			return null;
		}

		public override void UpdateCharacterBounds() {
			this.m_arrCharacterBounds = null;
		}

		/// <summary>
		/// Measures each character as its own range inside an unbounded layout rectangle. It uses
		/// the AntiAlias hint that Paint also draws with, so measured edges match the drawn text,
		/// and restores the previous hint afterwards.
		/// </summary>
		private void EnsureCharacterBoundsInternal(SD::Graphics objGraphics, EScaleUnit intUnit) {
			if (m_arrCharacterBounds == null) {
				string text = GetFormattedRunText(0);
				int charCount = this.CharLength;

				SD::Font font = GetFont();
				SD::StringFormat format = GetStringFormat();

				SD::CharacterRange[] ranges = new SD::CharacterRange[charCount];
				int i;

				for (i = 0; i < charCount; i++) {
					ranges[i] = new SD::CharacterRange(i, 1);
				}

				SDT::TextRenderingHint oldTextRenderingHint = objGraphics.TextRenderingHint;
				objGraphics.TextRenderingHint = SDT::TextRenderingHint.AntiAlias;
				{
					m_arrCharacterBounds = GraphicsExtension.MeasureCharacterRangeBoundsInScaleUnits(
						objGraphics,
						intUnit,
						text,
						font,
						new SD::RectangleF(0f, 0f, float.MaxValue, float.MaxValue),
						format,
						ranges
					);
				}
				objGraphics.TextRenderingHint = oldTextRenderingHint;
			}
		}

		/// <summary>
		/// Fits characters into a width without rounding up: with right edges 5, 10 and 15 and a
		/// width of 12, 2 characters fit and the returned width is 10.
		/// </summary>
		public SD::SizeF MeasureText(SD::Graphics objGraphics, EScaleUnit intUnit, float fltWidthInScaleUnits, out int intOutCharactersFitted) {
			float height = FontUtility.GetHeightInScaleUnits(GetFont(), intUnit, new GraphicsDpiProvider(objGraphics));
			intOutCharactersFitted = GetCharOffsetFromPoint(objGraphics, intUnit, fltWidthInScaleUnits, false);
			return new SD::SizeF(
				GetPointFromCharOffset(objGraphics, intUnit, intOutCharactersFitted),
				height
			);
		}

		/// <summary>
		/// The full run width is the right edge of the last character; an empty run measures 0 wide
		/// but keeps the font height.
		/// </summary>
		public SD::SizeF MeasureText(SD::Graphics objGraphics, EScaleUnit intUnit) {
			float height = FontUtility.GetHeightInScaleUnits(GetFont(), intUnit, new GraphicsDpiProvider(objGraphics));
			this.EnsureCharacterBoundsInternal(objGraphics, intUnit);

			return new SD::SizeF(
				CharLength > 0 ? m_arrCharacterBounds[CharLength - 1].Right : 0f,
				height
			);
		}

		/// <summary>
		/// Offset n maps to the right edge of character n-1. Offset 0, an empty run, or an offset
		/// beyond the cached characters gives 0.
		/// </summary>
		public override float GetPointFromCharOffset(SD::Graphics objGraphics, EScaleUnit intUnit, int intCharOffset) {
			if (intCharOffset > 0 && CharLength > 0) {
				EnsureCharacterBoundsInternal(objGraphics, intUnit);

				if (intCharOffset > 0 && intCharOffset <= m_arrCharacterBounds.Length) {
					return m_arrCharacterBounds[intCharOffset - 1].Right;
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns the index of the first character whose right edge lies past x, or the character
		/// count when x is past them all; x at or below 0 gives 0.
		/// </summary>
		private static int GetCharOffsetFromPointInternal(SD::RectangleF[] arrCharacterBounds, float fltX) {
			if (fltX > 0 && arrCharacterBounds.Length > 0) {
				for (int i = 0; i < arrCharacterBounds.Length; i++) {
					ref SD::RectangleF rc = ref arrCharacterBounds[i];
					if (fltX < rc.Right) {
						return i;
					}
				}
				return arrCharacterBounds.Length;
			}
			return 0;
		}

		public override int GetCharOffsetFromPoint(SD::Graphics objGraphics, EScaleUnit intUnit, float fltX, bool bClosests) {
			if (fltX > 0) {
				EnsureCharacterBoundsInternal(objGraphics, intUnit);

				if (m_arrCharacterBounds != null) {
					int offset = GetCharOffsetFromPointInternal(m_arrCharacterBounds, fltX);

					// For nearest-boundary hits, rounds to whichever edge of the hit character is
					// closer. With right edges 5 and 10, x 8 hits index 1; it passes the midpoint
					// 7.5, so the result is 2.
					if (bClosests && offset < m_arrCharacterBounds.Length) {
						float leftX = GetPointFromCharOffset(objGraphics, intUnit, offset);
						float rightX = GetPointFromCharOffset(objGraphics, intUnit, offset + 1);

						if (fltX >= (leftX + rightX) / 2) {
							return offset + 1;
						}
					}

					return offset;
				}
			}
			return 0;
		}

		public override void Paint(TomDisplayItemPaintArgs e, TomDisplayRow objRow) {
			if (this.CharLength > 0) {
				SD::Graphics graphics = e.Context.Graphics;
				EScaleUnit scaleUnit = e.Context.Unit;
				string text = this.GetFormattedRunText(0);

				TomTextEditor textEditor = e.Context.TextEditor;

				SD::Font runFont = this.GetFont();
				SD::StringFormat runFormat = this.GetStringFormat();

				int selFirstCharOffset;
				int selLastCharOffset;
				textEditor.GetSelection(out selFirstCharOffset, out selLastCharOffset);

				// Converts the editor selection to offsets inside this run. A selection 10 to 14
				// in a run that starts at 8 (paragraph 5 plus run 3) becomes 2 to 6, which is then
				// clamped to the run length.
				int paragraphCharOffset = this.Paragraph.CharOffset;
				int runCharOffset = paragraphCharOffset + this.CharOffset;

				selFirstCharOffset -= runCharOffset;
				selLastCharOffset -= runCharOffset;

				CanvasPageView pageView = e.Context.PaintArgs.PageView;
				// No highlight is drawn when the editor is not focused in this view, when printing
				// or exporting an image, or when the selection does not touch this run.
				bool hasSelection = (textEditor.IsFocused(pageView)
										&& !e.Context.PaintArgs.IsPrinting
										&& !e.Context.PaintArgs.IsExportToImage
										&& selFirstCharOffset < selLastCharOffset
										&& selFirstCharOffset < this.CharLength
										&& selLastCharOffset >= 0);

				selFirstCharOffset = System.Math.Max(0, selFirstCharOffset);
				selLastCharOffset = System.Math.Max(0, System.Math.Min(selLastCharOffset, this.CharLength));

				SDT::TextRenderingHint oldTextRenderingHint = graphics.TextRenderingHint;
				graphics.TextRenderingHint = SDT::TextRenderingHint.AntiAlias;
				{
					SD::Region highlightClip = null;
					SD::RectangleF rcBounds = this.GetBounds();

					if (hasSelection) {
						if (selFirstCharOffset < selLastCharOffset) {
							float x1 = this.GetPointFromCharOffset(graphics, scaleUnit, selFirstCharOffset);
							float x2 = this.GetPointFromCharOffset(graphics, scaleUnit, selLastCharOffset);

							if (x1 < x2) {
								// Stretches the highlight from the row's top to its bottom instead
								// of just the run's, by adding the gaps above and below the run
								// within the row.
								float rowAscent = objRow.Baseline - this.Ascent;
								float rowDescent = objRow.Height - objRow.Baseline - this.Descent;
								SD::RectangleF rcSelection = new SD::RectangleF(x1, -rowAscent, x2 - x1, rcBounds.Height + rowAscent + rowDescent);

								SD::Brush selBrush = SD::SystemBrushes.Highlight;
								SD::Brush selTextBrush = SD::SystemBrushes.HighlightText;

								if (selBrush != null) {
									SDD::SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
									graphics.SmoothingMode = SDD::SmoothingMode.None;
									graphics.FillRectangle(selBrush, rcSelection);
									graphics.SmoothingMode = oldSmoothingMode;
								}

								// Graphics.Clip returns a copy; it is kept to restore the clip
								// later and is disposed at the end.
								highlightClip = graphics.Clip;
								graphics.IntersectClip(rcSelection);
								{
									if (!this.IsEndOfParagraph) {
										GraphicsExtension.DrawStringInScaleUnits(graphics, scaleUnit, text, runFont, selTextBrush, new SD::PointF(0f, 0f), runFormat);
									}
								}
								graphics.Clip = highlightClip;
								// Excluding the selection stops the background fill and normal
								// text below from painting over the highlighted characters.
								GraphicsExtension.ExcludeClip(graphics, ref rcSelection);
							}
						}
					}

					using (SD::Brush backBrush = this.CreateBackBrush()) {
						if (backBrush != null) {
							graphics.FillRectangle(backBrush, rcBounds);
						}
					}

					if (!this.IsEndOfParagraph) {
						using (SD::Brush foreBrush = this.CreateForeBrush()) {
							if (foreBrush != null) {
								GraphicsExtension.DrawStringInScaleUnits(graphics, scaleUnit, text, runFont, foreBrush, new SD::PointF(0f, 0f), runFormat);
							}
						}
					}

					graphics.TextRenderingHint = oldTextRenderingHint;

					// Puts back the clip held before the selection was excluded, so later painting
					// is not limited by that exclusion.
					if (highlightClip != null) {
						graphics.Clip = highlightClip;
						highlightClip.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Reports true once a whitespace character follows a non-whitespace one; the isWhiteSpace
		/// flag is set by a non-whitespace character. Example: "ab c" is splittable at index 2, and
		/// "  ab" is not.
		/// </summary>
		public sealed override unsafe bool IsSplittable {
			get {
				if (this.CharLength > 0) {
					string text = GetRunText(0);
					if (!string.IsNullOrEmpty(text)) {
						int textLength = text.Length;

						fixed(char* ptrText = text) {
							bool isWhiteSpace = false;

							char* ptrChar = ptrText;

							for (int i = 0; i < textLength; i++) {
								if (StringUtility.IsWhiteSpace(*ptrChar)) {
									if (isWhiteSpace) {
										return true;
									}
								}
								else {
									isWhiteSpace = true;
								}

								ptrChar++;
							}
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Keeps the first intSplitCharOffset characters in this run and moves the rest to a new
		/// run with the same style. A run at 4 with length 10, split at 3, becomes 4-7 plus a new
		/// run 7-14. The new run is only returned, not added to the paragraph's runs.
		/// </summary>
		public TomDisplayTextRun Split(int intSplitCharOffset) {
			TomDisplayTextRun newRun = new TomDisplayTextRun(this.Paragraph);
			{
				newRun.Style = this.Style;
				newRun.CharOffset = this.CharOffset + intSplitCharOffset;
				newRun.CharLength = this.CharLength - intSplitCharOffset;
			}

			this.CharLength = intSplitCharOffset;

			this.UpdateAttributes();
			newRun.UpdateAttributes();

			return newRun;
		}
	}
}
