/*
 * Defines the display model of the rich text editor: plain holders for numbering and borders,
 * paint arguments that bundle the graphics, unit and editor, a cursor location that pairs a run
 * with an offset inside it, and list types for runs, rows and paragraphs. Offsets are layered. A
 * run's CharOffset is relative to its paragraph, a paragraph's CharOffset to the editor, and
 * RunCharOffset to its run, so cursor code adds or subtracts these values before searching the
 * collections.
 */
using Privivan.Collections;
using SD=System.Drawing;
using SDD=System.Drawing.Drawing2D;
using SDT=System.Drawing.Text;
using System.Diagnostics;
using Privivan.Drawing;
using Privivan.Text;
using Privivan.Windows;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram {
	public class TomDisplayParagraphNumbering {
		public TomDisplayParagraphNumbering() {
		}
		
		public TomTextStyle Style {
			get; set;
		}

		public string Text {
			get; set;
		}

		public float Width {
			get; set;
		}

		public SD::PointF Location {
			get; set;
		}
	}

	public sealed class TomRectangleBorder {
		public TomRectangleBorder() {
		}

		public TomBorder Top {
			get; set;
		}

		public TomBorder Left {
			get; set;
		}

		public TomBorder Bottom {
			get; set;
		}

		public TomBorder Right {
			get; set;
		}
	}

	public sealed class TomBorder {
		public TomBorder() {
		}

		public float Width {
			get; set;
		}

		public SD::Color Color {
			get; set;
		}
	}
	
	/// <summary>
	/// Bundles the shape paint arguments with the editor. Graphics and Unit are not stored: each
	/// access reads them from the paint arguments and from their page view's page.
	/// </summary>
	public class TomDisplayItemPaintContext {
		public TomDisplayItemPaintContext(ShapePaintEventArgs e, TomTextEditor objTextEditor) {
			TextEditor = objTextEditor;
			PaintArgs = e;
		}

		public ShapePaintEventArgs PaintArgs {
			get;
			private set;
		}

		public TomTextEditor TextEditor {
			get;
			private set;
		}

		public SD::Graphics Graphics {
			get {
				return PaintArgs.Graphics;
			}
		}

		public EScaleUnit Unit {
			get {
				return PaintArgs.PageView.Page.Unit;
			}
		}
	}

	public class TomDisplayItemPaintArgs {
		public TomDisplayItemPaintArgs(TomDisplayItemPaintContext objContext, in SD::RectangleF rcClipRectangleInScaleUnits) {
			Context = objContext;
			ClipRectangleInScaleUnits = rcClipRectangleInScaleUnits;
		}

		public TomDisplayItemPaintContext Context {
			get;
			private set;
		}

		public SD::RectangleF ClipRectangleInScaleUnits {
			get;
			private set;
		}
	}

	/// <summary>
	/// A caret position given as a run plus an offset inside it, from 0 (before its first
	/// character) to CharLength (after its last). An offset equal to the length counts as the end
	/// of this run, not the start of the next.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, RunIndex = {RunIndex}, RunCharOffset = {RunCharOffset}, EditorCharOffset = {EditorCharOffset}, End-of-Paragraph = { Run.IsEndOfParagraph }")]
	public sealed class TomCursorLocation : System.ICloneable {
		public TomCursorLocation(TomDisplayRun objRun, int intRunCharOffset) {
				Run = objRun;
				RunCharOffset = intRunCharOffset;
		}

		/// <summary>
		/// Adds up the paragraph, row and run locations. The x offset is the right edge of the
		/// character before the cursor, and y puts the run's ascent on the row baseline: a baseline
		/// of 12 and an ascent of 9 give a top 3 below the row.
		/// </summary>
		public SD::PointF GetLocation(SD::Graphics objGraphics, EScaleUnit intUnit) {
			TomDisplayRun run = this.Run;
			TomDisplayParagraph paragraph = run.Paragraph;

			TomDisplayRow row = run.GetRow();

			SD::PointF runLocation = run.Location;
			SD::PointF rowLocation = row.Location;
			SD::PointF paragraphLocation = paragraph.Location;

			float runX = run.GetPointFromCharOffset(objGraphics, intUnit, RunCharOffset);

			float runY = row.Baseline - run.Ascent;

			SD::PointF ptResult = new SD::PointF(
				paragraphLocation.X + rowLocation.X + 0f + runLocation.X + runX,
				paragraphLocation.Y + rowLocation.Y + runY + runLocation.Y + 0f
			);

			return ptResult;
		}

		public float GetHeight() {
			return Run.GetBounds().Height;
		}


		public TomDisplayRun Run {
			get; set;
		}

		public int RunIndex {
			get {
				return Run.Index;
			}
		}

		public int RunCharOffset {
			get; set;
		}

		public int EditorCharOffset {
			get {
				return Run.EditorCharOffset + RunCharOffset;
			}
		}

		public TomDisplayParagraph Paragraph {
			get {
				return Run.Paragraph;
			}
		}

		public bool IsStartOfRun {
			get {
				return RunCharOffset == 0;
			}
		}

		public bool IsEndOfRun {
			get {
				return RunCharOffset == Run.CharLength;
			}
		}

		public bool IsInsideRun {
			get {
				return RunCharOffset != 0 && RunCharOffset < Run.CharLength;
			}
		}

		/// <summary>
		/// Returns a new location moved by a signed number of characters and leaves this one
		/// unchanged. The target is resolved within the run, then within the paragraph, then across
		/// paragraphs, and is clamped to the editor start and to the end of the last paragraph.
		/// </summary>
		public TomCursorLocation Move(TomTextEditor objEditor, int intCharOffsetChange) {
			TomDisplayRun cursorRun = this.Run;
			int cursorOffsetInRun = this.RunCharOffset;

			TomDisplayParagraph cursorParagraph = cursorRun.Paragraph;
			cursorOffsetInRun += intCharOffsetChange;

			// Moving left past the run start first converts to a paragraph offset. Example: a run
			// at paragraph offset 4, cursor at 1 and change -3 give -2, then 2, which is found in
			// an earlier run of the same paragraph.
			if (cursorOffsetInRun < 0) {
				cursorOffsetInRun += cursorRun.CharOffset;
				if (cursorOffsetInRun >= 0) {
					for (int i = cursorParagraph.Runs.IndexOf(cursorRun) - 1; i >= 0; i--) {
						cursorRun = cursorParagraph.Runs[i];
						if (cursorOffsetInRun >= cursorRun.CharOffset) {
							break;
						}
					}

					cursorOffsetInRun -= cursorRun.CharOffset;
					return new TomCursorLocation(cursorRun, cursorOffsetInRun);
				}
				else {
					// Before this paragraph the offset is converted to an editor offset, and zero
					// or less snaps to the editor's start location.
					cursorOffsetInRun += Run.Paragraph.CharOffset;
					if (cursorOffsetInRun <= 0) {
						return objEditor.Paragraphs.GetStartCursorLocation();
					}

					for (int i = objEditor.Paragraphs.IndexOf(cursorParagraph) - 1; i >= 0; i--) {
						cursorParagraph = objEditor.Paragraphs[i];
						if (cursorOffsetInRun >= cursorParagraph.CharOffset) {
							break;
						}
					}

					cursorOffsetInRun -= cursorParagraph.CharOffset;
					return cursorParagraph.Runs.GetCursorLocationFromCharOffset(cursorOffsetInRun);
				}
			}
			else if (cursorOffsetInRun >= cursorRun.CharLength) {
				cursorOffsetInRun += cursorRun.CharOffset;
				// An offset equal to the paragraph's text length does not stay in this paragraph;
				// it goes on to the editor-wide search below.
				if (cursorOffsetInRun < cursorParagraph.GetTextLength()) {
					return cursorParagraph.Runs.GetCursorLocationFromCharOffset(cursorOffsetInRun);
				}
				else {
					cursorOffsetInRun += Run.Paragraph.CharOffset;

					// Scans forward for the first paragraph whose end is at or after the target;
					// past the last paragraph the loop ends on it and the offset is clamped to its end.
					for (int i = objEditor.Paragraphs.IndexOf(cursorParagraph) + 1; i < objEditor.Paragraphs.Count; i++) {
						cursorParagraph = objEditor.Paragraphs[i];
						if (cursorOffsetInRun <= (cursorParagraph.CharOffset + cursorParagraph.GetTextLength())) {
							break;
						}
					}

					cursorOffsetInRun = System.Math.Min(cursorOffsetInRun, cursorParagraph.CharOffset + cursorParagraph.GetTextLength());
					cursorOffsetInRun -= cursorParagraph.CharOffset;
					return cursorParagraph.Runs.GetCursorLocationFromCharOffset(cursorOffsetInRun);
				}
			}
			else {
				return new TomCursorLocation(cursorRun, cursorOffsetInRun);
			}
		}

		/// <summary>
		/// Makes a new location that shares the same run object, so setting RunCharOffset on the
		/// clone does not touch the original.
		/// </summary>
		public TomCursorLocation Clone() {
			return new TomCursorLocation(this.Run, this.RunCharOffset);
		}

		object System.ICloneable.Clone() {
			return this.Clone();
		}
	}

	public abstract class TomDisplayItemCollection<T>: System.Collections.Generic.List<T> where T: TomDisplayItem {
		public TomDisplayItemCollection() {
		}
		
		/// <summary>
		/// Throws ArgumentOutOfRangeException when the anchor item is not in the list.
		/// </summary>
		public void InsertBefore(T objWhere, T objWhat) {
			int index = IndexOf(objWhere);
			if (index < 0) { throw new System.ArgumentOutOfRangeException(nameof(objWhere)); }

			this.Insert(index, objWhat);
		}

		public void InsertAfter(T objWhere, T objWhat) {
			int index = IndexOf(objWhere);
			if (index < 0) { throw new System.ArgumentOutOfRangeException(nameof(objWhere)); }

			this.Insert(index + 1, objWhat);
		}
	
		/// <summary>
		/// Returns null (default) for the first item or for an item not in the list; FindNext does
		/// the same for the last item.
		/// </summary>
		public T FindPrevious(T objCurrent) {
			int index = IndexOf(objCurrent);
			if (index > 0) {
				return this[index - 1];
			}
			else {
				return default(T);
			}
		}

		public T FindNext(T objCurrent) {
			int index = IndexOf(objCurrent);
			if (index >= 0 && index < (this.Count - 1)) {
				return this[index + 1];
			}
			else {
				return default(T);
			}
		}
	}

	public class TomDisplayRunCollection: TomDisplayItemCollection<TomDisplayRun> {
		public TomDisplayRunCollection() {
		}

		/// <summary>
		/// Takes an offset relative to the paragraph and returns the first run whose end is at or
		/// after it, so a boundary goes to the earlier run. Runs covering 0-3 and 3-5 with offset 3
		/// give the first run at offset 3. Returns null when no run reaches the offset.
		/// </summary>
		public TomCursorLocation GetCursorLocationFromCharOffset(int intCharOffset) {
				int count = this.Count;

				if (count > 0) {
					for (int i = 0; i < count; i++) {
						TomDisplayRun run = this[i];
						int runCharOffset = intCharOffset - run.CharOffset;

						if (runCharOffset <= run.CharLength) {
							return new TomCursorLocation(run, runCharOffset);
						}
					}
				}

				return null;
		}

		/// <summary>
		/// Merges runs into their predecessor when CanJoin allows, walking from the end so RemoveAt
		/// never shifts an index still to be visited. A merged run is checked against its own
		/// predecessor on the next step, so a chain of joinable runs collapses into one.
		/// </summary>
		public void Join() {
				for (int i = this.Count - 1; i > 0; i--) {
					TomDisplayRun run = this[i];
					TomDisplayRun previousRun = this[i - 1];
					
					if (TomDisplayRun.CanJoin(previousRun, run)) {
						previousRun.CharLength += run.CharLength;
						this.RemoveAt(i);

						previousRun.UpdateCharacterBounds();
						previousRun.UpdateAttributes();
					}
				}
		}
	}

	public class TomDisplayRowCollection: TomDisplayItemCollection<TomDisplayRow> {
		public TomDisplayRowCollection() {
		}
	}

	public class TomDisplayParagraphCollection: TomDisplayItemCollection<TomDisplayParagraph> {
		public TomDisplayParagraphCollection() {
		}

		public TomDisplayRun FindFirstRun() {
				if (this.Count > 0) {
					TomDisplayParagraph firstPara = this[0];
					if (firstPara.HasRuns) {
						return firstPara.Runs[0];
					}
				}

				return null;
		}

		public TomDisplayRun FindLastRun() {
				int count = this.Count;

				if (count > 0) {
					TomDisplayParagraph lastPara = this[count - 1];
					if (lastPara.HasRuns) {
						return ListUtility.GetLast(lastPara.Runs);
					}
				}

				return null;
		}

		/// <summary>
		/// Crosses paragraph boundaries: returns the next run in the same paragraph, else the first
		/// run of the following paragraph, and null after the last paragraph.
		/// </summary>
		public TomDisplayRun FindNextRun(TomDisplayRun objRun) {
				TomDisplayParagraph paragraph = objRun.Paragraph;
				TomDisplayRun run = paragraph.Runs.FindNext(objRun);

				if (run != null) {
					return run;
				}
				else {
					TomDisplayParagraph nextParagraph = this.FindNext(paragraph);

					if (nextParagraph != null) {
						return ListUtility.GetFirst(nextParagraph.Runs);
					}
				}

				return null;
		}

		public TomCursorLocation GetStartCursorLocation() {
			TomDisplayRun run = this.FindFirstRun();
			
			if (run != null) {
				return run.GetStartCursorLocation();
			}

			return null;
		}

		/// <summary>
		/// Returns offset 0 of the last run of the last paragraph, or null when there is no such
		/// run.
		/// </summary>
		public TomCursorLocation GetEndCursorLocation() {
			TomDisplayRun run = this.FindLastRun();

			if (run != null) {
				return new TomCursorLocation(run, 0);
			}

			return null;
		}

		/// <summary>
		/// Clamps an editor-wide offset to the range 0 through the text length, then picks the
		/// first paragraph whose end is at or after it and passes on the paragraph-relative offset.
		/// An empty collection throws ArgumentException.
		/// </summary>
		public TomCursorLocation GetCursorLocationFromCharOffset(int intCharOffset) {
				if (this.Count > 0) {
					if (intCharOffset < 0) {
						intCharOffset = 0;
					}

					int textLength = this.GetTextLength();

					if (intCharOffset > textLength) {
						intCharOffset = textLength;
					}

					for (int i = 0; i < this.Count; i++) {
						TomDisplayParagraph paragraph = this[i];

						int paragraphOffset = intCharOffset - paragraph.CharOffset;

						if (paragraphOffset <= paragraph.GetTextLength()) {
							return paragraph.GetCursorLocationFromCharOffset(paragraphOffset);
						}
					}

					return this.GetEndCursorLocation();
				}
				else {
					throw new System.ArgumentException("There are no paragraphs!");
				}
		}

		/// <summary>
		/// Uses the editor offset where the last run starts as the length, so that run's own
		/// characters are not added; returns 0 when there are no runs.
		/// </summary>
		public int GetTextLength() {
				TomDisplayRun lastRun = this.FindLastRun();
				if (lastRun != null) {
					return lastRun.EditorCharOffset;
				}

				return 0;
		}
	}
}
