/*
 * Implements an editable rich text block for diagram shapes. The text is held as a list of
 * paragraphs, each with its own text and a list of runs that address slices of that text by
 * paragraph-relative CharOffset and CharLength, while each paragraph's CharOffset places it in the
 * whole text. Keyboard and mouse handlers turn input into calls that insert, split, join or delete
 * runs and paragraphs. Edits that change the text length shift the offsets of everything after
 * them with PropagateCharOffset, keep the two selection cursors on valid runs, and mark touched
 * paragraphs dirty. GetContentSize then lays every paragraph out again, wrapping runs into rows,
 * re-anchoring cursors and moving the caret. Painting and hit testing walk the paragraph, row and
 * run bounds that layout built, and the selection end doubles as the caret, which the host draws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Text;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    /// <summary>
    /// Owns the paragraph list, selection, caret state and default style of one editable text
    /// block, and takes input, layout, paint and hit-test calls for it; the host supplies focus,
    /// mouse capture, caret, repaint and layout services.
    /// </summary>
    public class TomTextEditor : DisposableObject
    {
        public const float            CaretWidthInInches   = 0.020833334f;
        /// <summary>
        /// Selection mode in force until the first mouse press changes it; Position lets mouse
        /// moves with the left button held extend the selection.
        /// </summary>
        public const ETomTextEditorSelectionType DefaultSelectionType = ETomTextEditorSelectionType.Position;
        public const bool                        DefaultReadOnly      = false;
        /// <summary>
        /// Set to Position on a left press and to None on mouse release; OnMouseMove extends the
        /// selection only while it is not None.
        /// </summary>
        private      ETomTextEditorSelectionType m_intSelectionType = DefaultSelectionType;

        /// <summary>
        /// Host that the editor forwards focus, mouse capture, caret, repaint and layout requests
        /// to; cleared on dispose.
        /// </summary>
        private ITomTextEditorHost            m_objHost;
        /// <summary>
        /// Paragraphs in text order; each paragraph's CharOffset is its position in the whole text,
        /// and its runs use offsets relative to the paragraph. Created lazily by Paragraphs.
        /// </summary>
        private TomDisplayParagraphCollection m_objParagraphs;
        /// <summary>
        /// Paragraphs marked for relayout, kept ordered by CharOffset by
        /// AddMarkedParagraphInternal; layout refills it with every paragraph before reading it.
        /// </summary>
        private TomDisplayParagraphCollection m_objDirtyParagraphs;
        /// <summary>
        /// Anchor end of the selection; together with m_objSelectionEnd these are the only cursors
        /// that edits keep pointing at valid runs.
        /// </summary>
        private TomCursorLocation             m_objSelectionStart;
        /// <summary>
        /// Moving end of the selection, which is also the caret position returned by
        /// GetCaretLocation.
        /// </summary>
        private TomCursorLocation             m_objSelectionEnd;
        /// <summary>
        /// Mirrors whether the host caret is shown, so show and hide requests reach the host only
        /// on a change; creating or destroying the caret resets it to false.
        /// </summary>
        private bool                          m_bIsCaretVisible;
        /// <summary>
        /// Backing field of both DefaultCharStyle, which fills it lazily, and CharStyle, which
        /// reads and replaces it directly.
        /// </summary>
        private TomTextStyle                  m_objDefaultCharStyle;
        private TomFontManager                m_objFontManager;
        /// <summary>
        /// Height of the default font in page units, computed on the first GetMinimumContentHeight
        /// call and reused afterwards.
        /// </summary>
        private float?                        m_fltDefaultLineSpacing;
        /// <summary>
        /// Backing field of IsEditing; Back and Delete are claimed and acted on only while it is
        /// true.
        /// </summary>
        private bool                          m_bIsEditingText;
        private bool                          m_bIsReadOnly;

        //================================================================================
        // Provider Functions
        public bool IsFocused(CanvasPageView objPageView)
        {
            return Host.IsFocused(objPageView);
        }

        public void OnGotFocus(VisualElementGotLostFocusEventArgs e)
        {
            // Focus turns editing on and places the caret, using a Graphics created for the page
            // view and disposed once the caret is updated.
            IsEditing = true;
            UpdateCaretInternal(e.PageView);
        }

        public void OnLostFocus(VisualElementGotLostFocusEventArgs e)
        {
            // Losing focus ends editing and removes the caret: it is hidden first, which reaches
            // the host only if it was shown, then destroyed.
            IsEditing = false;
            HideCaretInternal();
            DestroyCaretInternal();
        }

        public SizeF GetContentSize(Graphics objGraphics, ShapePageView objPageView, float fltAvailableWidth)
        {
            // Without paragraphs no layout runs and the size is empty.
            if (HasParagraphs)
            {
                // Lays out every paragraph again for the given width, which also re-anchors the
                // cursors and moves the caret.
                UpdateParagraphLayoutsInternal(objGraphics, objPageView, fltAvailableWidth);
                ListUtility.GetFirst<TomDisplayParagraph>(Paragraphs);
                // Paragraphs stack downward, so the last paragraph's bottom-right corner gives the
                // reported width and height; e.g. a last paragraph at (0, 1.2) of size 3 x 0.4
                // yields 3 x 1.6.
                RectangleF lastBounds  = ListUtility.GetLast<TomDisplayParagraph>(Paragraphs).GetBounds();
                
                float fltWidth = lastBounds.Right;
                float fltHeight = lastBounds.Bottom;
                
                return new SizeF(fltWidth, fltHeight);
            }

            return SizeF.Empty;
        }

        /// <summary>
        /// Wraps each paragraph's runs into rows no wider than fltAvailableWidth, places paragraphs
        /// one under another, then re-anchors the selection cursors and moves the caret.
        /// </summary>
        private void UpdateParagraphLayoutsInternal(Graphics objGraphics, CanvasPageView objPageView, float fltAvailableWidth)
        {
            // The dirty list is replaced by the whole paragraph list, so every call lays out all
            // paragraphs, not only the ones marked by edits.
            DirtyParagraphs.Clear();
            DirtyParagraphs.AddRange(Paragraphs);

            // With no paragraphs nothing happens here, including the cursor and caret updates at
            // the end.
            if (m_objDirtyParagraphs != null && m_objDirtyParagraphs.Count > 0)
            {
                GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

                EScaleUnit intUnit = objPageView.Page.Unit;

                // Measurement is done with anti-aliased text rendering; the caller's hint is saved
                // here and put back after the loop.
                TextRenderingHint intTextRenderingHint = objGraphics.TextRenderingHint;
                objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;

                // Dirty Paragraphs
                for (int intIndex = 0; intIndex < m_objDirtyParagraphs.Count; intIndex++)
                {
                    TomDisplayParagraph objParagraph         = m_objDirtyParagraphs[intIndex];
                    PointF              pntParagraphLocation = PointF.Empty;

                    // Each paragraph starts at the bottom-left of the one before it, which was
                    // laid out earlier in this same loop; the first paragraph starts at the
                    // origin.
                    int intParagraphIndex = Paragraphs.IndexOf(objParagraph);
                    if (intParagraphIndex > 0)
                    {
                        RectangleF bounds = Paragraphs[intParagraphIndex - 1].GetBounds();
                        pntParagraphLocation = bounds.GetBottomLeft();
                    }

                    // Size and rows are reset so the paragraph is rebuilt from its runs; a
                    // paragraph without runs keeps an empty size.
                    objParagraph.Location = pntParagraphLocation;
                    objParagraph.Size     = SizeF.Empty;

                    objParagraph.Rows.Clear();

                    if (objParagraph.HasRuns)
                    {
                        objParagraph.Runs.Join();
                        
                        // Runs are placed relative to the current row, starting at X 0, and the
                        // first row is placed at (0, 0).
                        PointF pntRowOrigin   = pntParagraphLocation;
                        PointF pntRowLocation = PointF.Empty;
                        TomDisplayRow objRow = new TomDisplayRow(objParagraph) { Location = pntRowLocation };
                        PointF pntRunLocation = PointF.Empty;
                        objParagraph.Rows.Add(objRow);

                        // The index advances only inside the branches: a run pushed to a new row
                        // is measured again on that row, and when a run is split the remainder,
                        // inserted right after it, is handled on the next pass.
                        for (int intRunIndex = 0; intRunIndex < objParagraph.Runs.Count; )
                        {
                            TomDisplayRun objRun           = objParagraph.Runs[intRunIndex];
                            // Width left on the current row; e.g. an available width of 4 with
                            // runs already reaching X 2.5 leaves 1.5.
                            float         fltAvailableWith = fltAvailableWidth - pntRunLocation.X;
                            
                            TomDisplayTextRun objTextRun = objRun as TomDisplayTextRun;
                            if (objTextRun != null)
                            {
                                Font  objRunFont     = objTextRun.GetFont();
                                // Measures the run against the width left and reports how many of
                                // its characters fit.
                                SizeF szRun          = objTextRun.MeasureText(objGraphics, intUnit, fltAvailableWith, out int intRunCharFit);

                                // The paragraph's end run is placed on whatever row is current,
                                // without wrapping, even if it does not fit.
                                if (objRun.IsEndOfParagraph)
                                {
                                    // No need to calculate if we are at the end of the paragraph
                                    AddRunToRowInternal(intUnit, objDpiProvider, objRow, objTextRun, objRunFont, in szRun, ref pntRunLocation);

                                    intRunIndex++;
                                    continue;
                                }

                                // Fewer characters fit than the run holds, so the run has to wrap.
                                if (intRunCharFit < objTextRun.CharLength)
                                {
                                    // Nothing fits: on an empty row the run is placed anyway at
                                    // its full width, as no wider row is available; otherwise a
                                    // new row is started and the same run is tried again there.
                                    if (intRunCharFit == 0)
                                    {
                                        if (objRow.Runs.Count == 0)
                                        {
                                            // No line is fit, we need to measure without bounds
                                            szRun = objTextRun.MeasureText(objGraphics, intUnit);

                                            // Just let the run overlap
                                            AddRunToRowInternal(intUnit, objDpiProvider, objRow, objTextRun, objRunFont, in szRun, ref pntRunLocation);
                                            
                                            // A row is opened only while runs remain, so no empty
                                            // trailing row is left behind.
                                            if (intRunIndex + 1 < objParagraph.Runs.Count)
                                            {
                                                //  When we have text left to add to the paragraph, we need to add another row to it.
                                                AddRowInternal(objParagraph, in pntRowOrigin, fltAvailableWidth, ref objRow, ref pntRowLocation, ref pntRunLocation);
                                            }

                                            intRunIndex++;
                                        }
                                        else
                                        {
                                            // the run doesn't fit, continue it on a new row
                                            AddRowInternal(objParagraph, in pntRowOrigin, fltAvailableWidth, ref objRow, ref pntRowLocation, ref pntRunLocation);
                                        }
                                    }
                                    else
                                    {
                                        // break at the last white space that fits

                                        int intBreakIndex = StringUtility.LastIndexOfWhiteSpace(objTextRun.GetFormattedRunText(0), intRunCharFit - 1);
                                        intBreakIndex++; // one index after white space

                                        // A break right after a white space is preferred; when the
                                        // search gives -1 the index becomes 0 and the break falls
                                        // back to the count that fits. E.g. "hello world foo" with
                                        // 13 fitting: the last white space at or before index 12
                                        // is at 11, so 12 characters, "hello world ", stay and
                                        // "foo" moves on.
                                        int intCharsToFit = intBreakIndex > 0 ? intBreakIndex : intRunCharFit;

                                        // The run is cut in two and the second part is inserted
                                        // directly after it in the paragraph, where the loop
                                        // reaches it next.
                                        TomDisplayTextRun objNewTextRun = objTextRun.Split(intCharsToFit);
                                        objParagraph.Runs.Insert(intRunIndex + 1, objNewTextRun);

                                        objTextRun.GetFormattedRunText(0);

                                        // Render the first part
                                        szRun = objTextRun.MeasureText(objGraphics, intUnit);

                                        // The first part is placed with its unbounded size, then a
                                        // new row is opened for the remainder.
                                        AddRunToRowInternal(intUnit, objDpiProvider, objRow, objTextRun, objRunFont, in szRun, ref pntRunLocation);
                                        AddRowInternal(objParagraph, in pntRowOrigin, fltAvailableWidth, ref objRow, ref pntRowLocation, ref pntRunLocation);

                                        intRunIndex++;
                                    }
                                }
                                else
                                {
                                    // The whole run fits: it is placed and the pen moves right by
                                    // its width.
                                    AddRunToRowInternal(intUnit, objDpiProvider, objRow, objTextRun, objRunFont, in szRun, ref pntRunLocation);
                                    intRunIndex++;
                                }
                            }
                            else
                            {
                                // Only text runs can be laid out; any other run kind stops layout
                                // with NotSupportedException.
                                throw new NotSupportedException();
                            }
                        }

                        // The last row is not closed by AddRowInternal, so its size, and then the
                        // paragraph's size, are computed here.
                        objRow.CalculateSize(fltAvailableWidth);
                        objParagraph.CalculateSize();
                    }

                    // The ReWrap flag is cleared for every paragraph laid out, including those
                    // without runs.
                    objParagraph.Attributes &= ~ETomDisplayParagraphAttributes.ReWrap;
                }

                objGraphics.TextRenderingHint = intTextRenderingHint;

                // Runs may have been split or moved during wrapping, so cursors are re-anchored
                // before the caret position is computed from them.
                UpdateCursorsInternal();
                UpdateCaretLocationInternal(objPageView, objGraphics);
            }
        }

        /// <summary>
        /// Re-anchors each selection cursor after layout. A cursor whose run no longer has a row is
        /// placed again from its paragraph-relative offset; a cursor whose offset runs past its run
        /// is carried into the following runs. When no run can take the offset, the cursor is left
        /// with a null run and offset -1.
        /// </summary>
        private void UpdateCursorsInternal()
        {
            TomCursorLocation[] cursors = GetCursorsInternal();
            if (cursors != null)
            {
                for (int intCursorIndex = 0; intCursorIndex < cursors.Length; intCursorIndex++)
                {
                    TomCursorLocation cursor = cursors[intCursorIndex];
                    if (cursor != null)
                    {
                        TomDisplayRun objRun = cursor.Run;
                        TomDisplayRow objRow;
                        int           intOffset;

                        if (objRun.TryGetRow(out objRow, out intOffset) == false)
                        {
                            // The editor has changed and the paragraph no longer holds the cursor's run
                            TomDisplayParagraph objParagraph = cursor.Paragraph;
                            // The paragraph-relative position is rebuilt from the stale run; e.g.
                            // run CharOffset 5 and cursor offset 2 give 7, and with runs of
                            // lengths 4 and 6 the loop skips the first (7 > 4, leaving 3) and
                            // lands at offset 3 of the second.
                            int intCursorCharOffset          = objRun.CharOffset + cursor.RunCharOffset;

                            // Cleared first so a position past every run leaves the cursor
                            // unanchored rather than on its old run.
                            cursor.Run           = null;
                            cursor.RunCharOffset = -1;

                            for (int intRunIndex = 0; intRunIndex < objParagraph.Runs.Count; intRunIndex++)
                            {
                                TomDisplayRun run = objParagraph.Runs[intRunIndex];

                                if (intCursorCharOffset <= run.CharLength)
                                {
                                    cursor.Run           = run;
                                    cursor.RunCharOffset = intCursorCharOffset;
                                    break;
                                }

                                intCursorCharOffset -= run.CharLength;
                            }
                        }
                        else
                        {
                            // The cursor may lie beyond its run, move it to one of the following runs
                            if (cursor.RunCharOffset > objRun.CharLength)
                            {
                                TomDisplayParagraph objParagraph = cursor.Paragraph;
                                int                 intRunIndex  = objParagraph.Runs.IndexOf(objRun);
                                // Only the overflow beyond the run's end is carried forward; e.g.
                                // offset 9 in a run of length 6 continues as offset 3 into the
                                // next run.
                                int                 intCursorCharOffset = cursor.RunCharOffset - objRun.CharLength;

                                cursor.Run           = null;
                                cursor.RunCharOffset = -1;

                                for (int i = intRunIndex + 1; i < objParagraph.Runs.Count; i++)
                                {
                                    TomDisplayRun run = objParagraph.Runs[i];
                                    if (intCursorCharOffset <= run.CharLength)
                                    {
                                        cursor.Run           = run;
                                        cursor.RunCharOffset = intCursorCharOffset;
                                        break;
                                    }

                                    intCursorCharOffset -= run.CharLength;
                                }
                            }
                        }
                    }
                }
            }
        }

        public float GetMinimumContentHeight(Graphics objGraphics, ShapePageView objPageView)
        {
            // Only the first call measures; later calls return the cached height whatever page
            // view or Graphics they pass, and replacing CharStyle does not reset it.
            if(m_fltDefaultLineSpacing.HasValue == false)
            {
                EScaleUnit intUnit = objPageView.Page.Unit;

                // Height of the default character style's font, converted to the page's unit
                // through the DPI of the given Graphics.
                Font objFont = DefaultCharStyle.Font.Font;
                m_fltDefaultLineSpacing = FontUtility.GetHeightInScaleUnits(objFont, intUnit, new GraphicsDpiProvider(objGraphics));
            }

            return m_fltDefaultLineSpacing.Value;
        }

        #region Run & Paragraph from Cursor

        /// <summary>
        /// Chooses the style for new text: with a selection, the style of the run at its earlier
        /// end; otherwise the style of the text just before the cursor.
        /// </summary>
        private TomTextStyle GetInsertStyleInternal(TomCursorLocation objCursor)
        {
            if (HasSelection)
            {
                TomCursorLocation startCursor, endCursor;
                GetSelection(out startCursor, out endCursor);
                // The earlier end is used because GetSelection returns the cursors in text order.
                return startCursor.Run.Style;
            }

            TomDisplayRun objRun = objCursor.Run;
            TomTextStyle objStyle;
            // Cursor is not at 0, use the style from current cursor
            if (objCursor.RunCharOffset > 0)
            {
                objStyle = objRun.Style;
            }
            // Cursor is a 0, we need the style from the previous run
            else
            {
                // At a run's start the preceding run's style is used, so typing continues the text
                // on the left; the first run of a paragraph falls back to its own style.
                TomDisplayRun objPreviousRun = objRun.FindPreviousRunInParagraph();
                objStyle = objPreviousRun == null ? objRun.Style : objPreviousRun.Style;
            }

            return objStyle;
        }

        #endregion

        //================================================================================
        // Event Functions

        private void HandleEnterInternal()
        {
            // Enter inserts a paragraph break at the caret in the style typing would use there.
            TomCursorLocation       caretLocation = GetCaretLocation();
            TomDisplayParagraph     paragraph     = caretLocation.Paragraph;
            TomTextStyle            style         = GetInsertStyleInternal(caretLocation);

            // In a numbered paragraph the break takes the style of the current paragraph's last
            // run instead.
            if (paragraph.Numbering > 0)
            {
                TomDisplayRun run = paragraph.GetLastRun();
                if (run != null)
                {
                    // Apply style of the last run
                    style = run.Style;
                }
            }

            // With Shift held nothing is inserted.
            if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
            {
                InsertTextFromCursor(caretLocation, "\r", style);
            }
        }
        

        //================================================================================
        // Insertion

        public unsafe void InsertTextFromCursor(TomCursorLocation objCursor, string strText, TomTextStyle objStyle)
        {
            // Inserted text replaces any selection, which is deleted before insertion starts.
            if (HasSelection)
            {
                DeleteSelectionInternal();
            }

            Paragraphs.GetTextLength();
            // Count of characters not yet consumed; after each pass it drops by how far pchTextEnd
            // moved.
            long intLeft         = strText.Length;
            
            // The string is pinned and walked with two pointers: pchTextStart marks the start of
            // the current segment and pchTextEnd scans forward from it.
            fixed (char* pchText = strText)
            {
                char* pchTextStart = pchText;
                char* pchTextEnd = pchText;

                while (intLeft > 0)
                {
                    // Scans up to the next CR, LF or tab, bounded by the characters left; e.g.
                    // "ab\rcd" yields "ab", then the CR, then "cd".
                    while (pchTextEnd - pchTextStart < intLeft && (*pchTextEnd != '\r' && *pchTextEnd != '\n' && *pchTextEnd != '\t'))
                    {
                        pchTextEnd++;
                    }
                    
                    // Ordinary text between breaks becomes a single run inserted at the cursor.
                    if (pchTextEnd != pchTextStart)
                    {
                        InsertRunFromCursor(objCursor, new string(pchTextStart, 0, (int)(pchTextEnd - pchTextStart)), objStyle, ETomDisplayRunAttributes.None);
                    }
                    else
                    {
                        if (*pchTextEnd == '\t')
                        {
                            InsertRunFromCursor(objCursor, "\t", objStyle, ETomDisplayRunAttributes.Tab);
                        }
                        else
                        {
                            int intLength;
                            // Line breaks are measured here: CR LF counts as 2 characters, CR CR
                            // LF as 3, and a lone CR as 1.
                            if (*pchTextEnd == '\r')
                            {
                                if (intLeft > 1 && pchTextEnd[1] == '\n')
                                {
                                    intLength = 2;
                                }
                                else if (intLeft > 2 && pchTextEnd[1] == '\r' && pchTextEnd[2] == '\n')
                                {
                                    intLength = 3;
                                }
                                else
                                {
                                    intLength = 1;
                                }
                            }
                            else
                            {
                                // A bare '\n' is a one-character paragraph break, so only the
                                // '\n' itself is consumed.
                                intLength = 1;
                            }

                            pchTextEnd += intLength;
                            // A CR CR LF sequence is inserted as a single space instead of a
                            // paragraph break.
                            if (intLength == 3)
                            {
                                InsertRunFromCursor(objCursor, " ", objStyle, ETomDisplayRunAttributes.None);
                            }
                            else
                            {
                                // Chooses the run the new paragraph starts with: the next run when
                                // the cursor sits at a run's end, or the second half of a run
                                // split at the cursor.
                                TomDisplayRun objRun = objCursor.Run;
                                if (objCursor.IsEndOfRun)
                                {
                                    TomDisplayRun next = objRun.FindNextRunInParagraph();
                                    if (next != null)
                                    {
                                        objRun = next;
                                    }
                                }
                                else if (objCursor.IsInsideRun)
                                {
                                    SplitRunSimple(objCursor);
                                    objRun = objCursor.Run;
                                }

                                TomDisplayParagraph objParagraph = objRun.Paragraph;
                                // Whatever the break's length in the input, the old paragraph gets
                                // a one-character CR end run; e.g. CR LF in the input leaves a
                                // single CR in the text.
                                SplitParagraphInternal(objRun, objStyle, "\r", ETomDisplayParagraphAttributes.None);

                                {
                                    // After the split the old paragraph ends with the new end run;
                                    // a cursor at the end of the run before it belongs on the new
                                    // paragraph's first run, so it is moved to offset 0 of that
                                    // run.
                                    TomDisplayRun lastRun     = objParagraph.GetLastRun();
                                    TomDisplayRun newLastRun  = lastRun.FindPreviousRunInParagraph();

                                    if(newLastRun != null)
                                    {
                                        TomCursorLocation[]  cursors   = GetCursorsInternal();
                                        if (cursors != null)
                                        {
                                            for (int intTextCursorIndex = 0; intTextCursorIndex < cursors.Length; intTextCursorIndex++)
                                            {
                                                TomCursorLocation textCursor = cursors[intTextCursorIndex];
                                                if(textCursor != null)
                                                {
                                                    // The run before the end run is matched, since the
                                                    // end run was just created and no cursor can be on
                                                    // it yet.
                                                    if(textCursor.Run == newLastRun && textCursor.IsEndOfRun)
                                                    {
                                                        textCursor.Run              = objRun;
                                                        textCursor.RunCharOffset    = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }


                            }
                        }
                    }

                    // Consumes the characters pchTextEnd moved past and starts the next segment
                    // there.
                    intLeft -= pchTextEnd - pchTextStart;
                    pchTextStart = pchTextEnd;
                }
            }
        }

        /// <summary>
        /// Inserts strText as a new run at the cursor and returns it. The run goes before an
        /// anchor: the next run when the cursor is at a run's end (or that run itself when none
        /// follows), the second half of a split run when the cursor is inside one, or the cursor's
        /// run at its start.
        /// </summary>
        private TomDisplayTextRun InsertRunFromCursor(TomCursorLocation objCursor, string strText, TomTextStyle objStyle, ETomDisplayRunAttributes intAttributes)
        {
            TomDisplayRun       objRun = objCursor.Run;
            TomDisplayParagraph objParagraph = objRun.Paragraph;

            if (objCursor.IsEndOfRun)
            {
                TomDisplayRun next = objCursor.Run.FindNextRunInParagraph();
                if (next != null)
                {
                    objRun = next;
                }
            }
            else if(objCursor.IsInsideRun)
            {
                SplitRunSimple(objCursor);
                objRun = objCursor.Run;
            }

            int intLength = strText.Length;
            // The new run takes over the anchor's paragraph-relative offset; the anchor and every
            // later run are pushed right below.
            TomDisplayTextRun     objNewRun      = new TomDisplayTextRun(objParagraph)
                
                                                   {
                
                                                       Style = objStyle, 
                                                       Attributes = intAttributes, 
                                                       CharOffset = objRun.CharOffset, 
                                                       CharLength = intLength
                
                                                   };

            // The paragraph text gets the characters at the same offset, so the run and the text
            // it addresses stay aligned.
            objParagraph.InsertText(objNewRun.CharOffset, strText);
            objParagraph.Runs.InsertBefore(objRun, objNewRun);

            // Shifts the anchor, the runs after it and every later paragraph by the inserted
            // length; e.g. inserting 3 characters before an anchor at 10 moves it to 13.
            PropagateCharOffset(objRun, intLength);

            // Marks the paragraph dirty with ReWrap for the next layout.
            ReWrapParagraphInternal(objParagraph);

            {
                // A cursor at the end of the run just before the new one moves to the end of the
                // new run, so the caret follows typed text; e.g. typing "x" with the caret at
                // offset 3 of "abc" puts the caret at offset 1 of the "x" run.
                TomDisplayRun lastRun = objNewRun.FindPreviousRunInParagraph();

                if (lastRun != null)
                {
                    TomCursorLocation[] cursors = GetCursorsInternal();
                    if (cursors != null)
                    {
                        for (int intTextCursorIndex = 0; intTextCursorIndex < cursors.Length; intTextCursorIndex++)
                        {
                            TomCursorLocation textCursor = cursors[intTextCursorIndex];
                            if (textCursor != null)
                            {
                                if (textCursor.Run == lastRun && textCursor.IsEndOfRun)
                                {
                                    textCursor.Run = objNewRun;
                                    textCursor.RunCharOffset = intLength;
                                }
                            }
                        }
                    }
                }
            }

            return objNewRun;
        }

        //================================================================================
        // Splitting & Joining

        public void PropagateCharOffset(TomDisplayRun objRun, int intOffset)
        {
            // Adds intOffset to the given run and all runs after it in its paragraph, then to the
            // CharOffset of every later paragraph; runs of later paragraphs are left as they are,
            // because their offsets are relative to their paragraph.
            TomDisplayParagraph objParagraph = objRun.Paragraph;
            for (int intRunIndex = objParagraph.Runs.IndexOf(objRun); intRunIndex < objParagraph.Runs.Count; intRunIndex++)
            {
                objParagraph.Runs[intRunIndex].CharOffset += intOffset;
            }

            TomDisplayParagraph nextParagraph = Paragraphs.FindNext(objParagraph);
            if(nextParagraph != null)
            {
                PropagateCharOffset(nextParagraph, intOffset);
            }
        }

        public void PropagateCharOffset(TomDisplayParagraph objParagraph, int intOffset)
        {
            // Adds intOffset to the given paragraph and every paragraph after it; negative values
            // are passed after deletions and joins.
            for (int intParagraphIndex = Paragraphs.IndexOf(objParagraph); intParagraphIndex < Paragraphs.Count; intParagraphIndex++)
            {
                Paragraphs[intParagraphIndex].CharOffset += intOffset;
            }
        }


        /// <summary>
        /// Splits the cursor's text run at the cursor without touching the paragraph text and
        /// returns the first part. The cursor and any selection cursor at or past the split point
        /// move to the new second run; the run has to be a TomDisplayTextRun or the cast throws.
        /// </summary>
        private TomDisplayTextRun SplitRunSimple(TomCursorLocation objCursor)
        {
            TomDisplayParagraph objParagraph = objCursor.Paragraph;

            TomDisplayRun objPreviousRun = objCursor.Run;
            TomDisplayTextRun objFirstRun = (TomDisplayTextRun)objPreviousRun;

            int intOffset = objCursor.RunCharOffset;
            // E.g. a run at offset 10 of length 8 split at cursor offset 3 keeps offset 10 with
            // length 3, and a new run at 13 of length 5 with the same style follows it.
            TomDisplayTextRun objNewRun = new TomDisplayTextRun(objParagraph)
                                          {
                                              Style      = objFirstRun.Style, 
                                              CharOffset = objFirstRun.CharOffset + intOffset, 
                                              CharLength = objFirstRun.CharLength - intOffset
                                          };

            objFirstRun.CharLength = intOffset;
            objFirstRun.UpdateCharacterBounds();

            // The splitting cursor moves first, so the loop below no longer finds it on the first
            // run.
            objCursor.Run = objNewRun;
            objCursor.RunCharOffset = 0;

            objParagraph.Runs.InsertAfter(objPreviousRun, objNewRun);

            objFirstRun.UpdateAttributes();
            objNewRun.UpdateAttributes();

            TomCursorLocation[] cursors = GetCursorsInternal();
            if(cursors != null && cursors.Length > 0)
            {
                for (int intIndex = 0; intIndex < cursors.Length; intIndex++)
                {
                    TomCursorLocation cursor = cursors[intIndex];
                    // E.g. with a split at 3, a cursor at offset 6 moves to offset 3 of the new
                    // run, and one exactly at 3 moves to its start.
                    if(cursor != null && cursor.Run == objFirstRun && cursor.RunCharOffset >= intOffset)
                    {
                        cursor.Run = objNewRun;
                        cursor.RunCharOffset -= intOffset;
                    }
                }
            }

            // Marked for rewrap so the next layout rebuilds the rows with both parts.
            ReWrapParagraphInternal(objCursor.Paragraph);

            return objFirstRun;
        }

        /// <summary>
        /// Moves objRun and every run after it into a new paragraph inserted after the old one,
        /// splitting the text at objRun's offset, and ends the old paragraph with a new end run
        /// holding strEndOfLine. E.g. a paragraph at 100 with "abcdef\r" split at a run at 3 with
        /// "\r" becomes "abc\r" at 100 and "def\r" at 104.
        /// </summary>
        private TomDisplayParagraph SplitParagraphInternal(TomDisplayRun objRun, TomTextStyle objStyle, string strEndOfLine, ETomDisplayParagraphAttributes intAttributes)
        {
            int intOffset = objRun.CharOffset;

            TomDisplayParagraph objOldParagraph = objRun.Paragraph;
            // The new paragraph starts at the split position in whole-text terms and is flagged
            // for rewrap.
            TomDisplayParagraph objParagraph    = new TomDisplayParagraph()
                                                  {
                                                      Attributes = ETomDisplayParagraphAttributes.ReWrap,
                                                      CharOffset = objOldParagraph.CharOffset + intOffset
                                                  };
            
            Paragraphs.InsertAfter(objOldParagraph, objParagraph);

            // Both halves are marked dirty for relayout.
            AddMarkedParagraphInternal(objOldParagraph);
            AddMarkedParagraphInternal(objParagraph);

            string strText = objOldParagraph.Text;
            objOldParagraph.Text = strText.Substring(0, intOffset);
            objParagraph.Text = strText.Substring(intOffset, strText.Length - intOffset);

            // Removing at the same index shifts the next run into place, so the loop runs until
            // the old paragraph holds only the runs before objRun; each moved run is rebased onto
            // the new paragraph.
            int intRunIndex = objOldParagraph.Runs.IndexOf(objRun);
            while (intRunIndex < objOldParagraph.Runs.Count)
            {
                TomDisplayRun run = objOldParagraph.Runs[intRunIndex];
                run.CharOffset -= intOffset;
                run.Paragraph = objParagraph;
                objOldParagraph.Runs.RemoveAt(intRunIndex);
                objParagraph.Runs.Add(run);
            }

            // The end run addresses the end-of-line characters appended to the old text, starting
            // at the split offset.
            TomDisplayTextRun objEndRun = new TomDisplayTextRun(objOldParagraph)
                                          {
                                              CharOffset = intOffset, 
                                              Style = objStyle, 
                                              Attributes = ETomDisplayRunAttributes.EndParagraph,
                                              CharLength = strEndOfLine.Length
                                          };

            objOldParagraph.Text += strEndOfLine;
            objOldParagraph.Runs.Add(objEndRun);

            // The added end-of-line characters push the new paragraph and all later ones back by
            // their length.
            PropagateCharOffset(objParagraph, strEndOfLine.Length);

            return objParagraph;
        }

        /// <summary>
        /// Merges the paragraph after objFirstParagraph into it, dropping the first paragraph's end
        /// run and its characters; with no following paragraph nothing changes.
        /// </summary>
        private void JoinParagraphs(TomDisplayParagraph objFirstParagraph, bool bKeepFirstParagraphFormat)
        {
            TomDisplayParagraph objLastParagraph = Paragraphs.FindNext(objFirstParagraph);
            if(objLastParagraph != null)
            {
                TomDisplayRun objLastRun              = objFirstParagraph.GetLastRun();
                int           intLastRunLength        = objLastRun.CharLength;
                
                // The joined text is the first paragraph's text up to its end run, followed by the
                // whole text of the next paragraph.
                string        strText                 = objFirstParagraph.Text.Substring(0, objLastRun.CharOffset);
                strText += objLastParagraph.Text;
                objFirstParagraph.Text                = strText;
                
                // Position in the joined text where the next paragraph's runs begin; e.g. a first
                // paragraph at 0 with "abc\r" and the next at 4 give 4 - 0 - 1 = 3.
                int           intOffset               = objLastParagraph.CharOffset - objFirstParagraph.CharOffset - intLastRunLength;

                TomDisplayRun objFirstLastParagraphRun = objLastParagraph.GetFirstRun();
                
                {
                    TomCursorLocation[]         cursors     = GetCursorsInternal();
                    if(cursors != null)
                    {
                        for (int intIndex = 0; intIndex < cursors.Length; intIndex++)
                        {
                            TomCursorLocation cursor = cursors[intIndex];
                            if(cursor != null)
                            {
                                // Cursors on the end run that is about to go are moved to the
                                // start of the next paragraph's first run, which is the same text
                                // position after the join.
                                if(cursor.Run == objLastRun)
			                    {
                                    cursor.Run              = objFirstLastParagraphRun;
                                    cursor.RunCharOffset    = 0;
			                    }
                            }
                        }                        
                    }
                }

                // The end run is removed only after the cursor check, which compares against it.
                ListUtility.RemoveLast<TomDisplayRun>(objFirstParagraph.Runs);

                // The next paragraph's runs are rebased by intOffset and moved over in order.
                for (int intRunIndex = 0; intRunIndex < objLastParagraph.Runs.Count; intRunIndex++)
                {
                    TomDisplayRun objRun = objLastParagraph.Runs[intRunIndex];
                    objRun.CharOffset += intOffset;
                    objRun.Paragraph = objFirstParagraph;
                    objFirstParagraph.Runs.Add(objRun);
                }

                // The emptied paragraph is removed, and the paragraphs after it lose the removed
                // end run's length.
                objLastParagraph.Runs.Clear();

                Paragraphs.Remove(objLastParagraph);


                TomDisplayParagraph objNextParagraph = Paragraphs.FindNext(objFirstParagraph);
                if(objNextParagraph != null)
                {
		            // Propagate char offset
		            PropagateCharOffset(objNextParagraph, -intLastRunLength);
                }

                // The merged paragraph is marked for relayout.
                AddMarkedParagraphInternal(objFirstParagraph);
            }
        }

        /// <summary>
        /// Deletes intCharacters characters from the cursor's position in the whole text, working
        /// backwards from the end of the range one run piece at a time, and returns whether it went
        /// ahead. The count is clamped to the text left, e.g. 5 from offset 8 of a 10-character
        /// text deletes 2; a zero count returns false unless bForce is set.
        /// </summary>
        private bool DeleteTextInternal(TomCursorLocation objStartCursor, int intCharacters, bool bForce)
        {
            int intStartOffset = objStartCursor.EditorCharOffset;
            int intLength      = Paragraphs.GetTextLength();
            int intOriginalChars = intCharacters;
            intCharacters    = Math.Max(0, Math.Min(intCharacters, intLength - intStartOffset));

            TomDisplayParagraph firstParagraph = objStartCursor.Paragraph;

            if(!bForce && intCharacters <= 0)
            {
                return false;
            }

            // The selection cursors are fetched once and adjusted in place as runs shrink.
            TomCursorLocation[] cursors = GetCursorsInternal();

            while(intCharacters > 0)
            {
                // Locates the end of the part still to delete; each pass removes characters before
                // this point.
                TomCursorLocation startCursor = Paragraphs.GetCursorLocationFromCharOffset(intStartOffset + intCharacters);

                // Occurs when current cursor is at the end of a run.
                // Change it to the previous run.
                if(startCursor.IsStartOfRun)
                {
                    // A position at the start of a run is moved to the end of the previous run, so
                    // the characters to delete lie before the cursor in the same run.
                    if(intStartOffset + intCharacters == startCursor.EditorCharOffset)
                    {
                        TomDisplayRun prev = startCursor.Run.FindPreviousRunInParagraph();
                        startCursor.Run = prev;
                        startCursor.RunCharOffset = prev.CharLength;
                    }
                }

                TomDisplayRun run = startCursor.Run;
                // On a paragraph end run the deletion crosses a paragraph break, which is removed
                // by joining with the next paragraph.
                if(run.IsEndOfParagraph)
                {
                    // In the last paragraph there is nothing to join, so deletion stops and any
                    // remaining count is dropped.
                    if(Paragraphs.FindNext(run.Paragraph) == null)
                    {
                        // Don't delete, can't join paragraphs

                        return true;
                    }

                    int length = run.CharLength;

                    bool bKeepFirstParagraphFormat = intOriginalChars == intCharacters && intCharacters <= length && run.CharOffset > 0;

                    JoinParagraphs(run.Paragraph, bKeepFirstParagraphFormat);

                    // The count drops by the end run's length, e.g. by 1 for a one-character CR.
                    intCharacters -= Math.Min(length, intCharacters);
                }
                else
                {
                    // Deletes at most the characters between the run's start and the cursor; e.g.
                    // 3 to delete with the cursor at offset 5 removes offsets 2 to 4 and moves the
                    // cursor to 2.
                    int character = Math.Min(intCharacters, startCursor.RunCharOffset);
		
		            // The cursor moves back first, so the splice below starts at the new cursor
		            // offset.
		            startCursor.RunCharOffset -= character;
                    AddMarkedParagraphInternal(startCursor.Paragraph);

                    intCharacters -= character;

                    string strParagraphText = run.Paragraph.Text;

                    // The paragraph text is spliced around the deleted span, which starts at the
                    // run's offset plus the moved cursor offset.
                    string strStart = strParagraphText.Substring(0, run.CharOffset + startCursor.RunCharOffset);
                    string strEnd   = strParagraphText.Substring(run.CharOffset + startCursor.RunCharOffset + character);

                    run.Paragraph.Text = strStart + strEnd;
                    run.CharLength -= character;

                    // Bounds and attributes are refreshed only for a run that still holds
                    // characters; an emptied run is removed below.
                    if(run.CharLength > 0)
                    {
                        run.UpdateCharacterBounds();
                        run.UpdateAttributes();
                    }

                    // Index -1 handles the working cursor itself before the selection cursors.
                    for(int intIndex = -1; intIndex < cursors.Length; intIndex++)
                    {
                        TomCursorLocation textcursor = intIndex == -1 ? startCursor : cursors[intIndex];

                        if(textcursor != null && textcursor.Run == startCursor.Run)
                        {
                            // Cursors past the deletion start on the same run move back by the
                            // deleted count, or to the deletion start when they were inside the
                            // deleted span.
                            if(textcursor.RunCharOffset > startCursor.RunCharOffset)
                            {
                                if(textcursor.RunCharOffset - startCursor.RunCharOffset < character)
                                {
                                    textcursor.RunCharOffset = startCursor.RunCharOffset;
                                }
                                else
                                {
                                    textcursor.RunCharOffset -= character;
                                }
                            }

                            // A cursor left at the end of the run moves to the start of the next
                            // run in the paragraph when there is one.
                            if(textcursor.IsEndOfRun)
                            {
                                TomDisplayRun next = textcursor.Run.FindNextRunInParagraph();
                                if(next != null)
                                {
                                    textcursor.Run = next;
                                    textcursor.RunCharOffset = 0;
                                }
                            }
                        }
                    }

                    // The next run is looked up before a possibly empty run is removed, so offsets
                    // can still be shifted from it.
                    TomDisplayRun objNextRun = run.FindNextRunInParagraph();

                    // An emptied run is removed from its paragraph; its characters were already
                    // cut from the text above.
                    if(run.CharLength <= 0)
                    {
                        run.Paragraph.Runs.Remove(run);
                    }

                    // Later runs and paragraphs, or only later paragraphs when this was the
                    // paragraph's last run, are shifted back by the deleted count.
                    if(objNextRun != null)
                    {
                        PropagateCharOffset(objNextRun, -character);
                    }
                    else
                    {
                        TomDisplayParagraph objNextParagraph = Paragraphs.FindNext(run.Paragraph);
                        if(objNextParagraph != null)
                        {
                            PropagateCharOffset(objNextParagraph, -character);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the ordered selection span and collapses the selection where it started.
        /// </summary>
        private void DeleteSelectionInternal()
        {
            TomCursorLocation objStartCursor;
            TomCursorLocation objEndCursor;

            GetSelection(out objStartCursor, out objEndCursor);

            // The start offset is read before deletion, since the cursors change while text is
            // removed.
            int intStartOffset = objStartCursor.EditorCharOffset;

            DeleteTextInternal(objStartCursor, objEndCursor.EditorCharOffset - objStartCursor.EditorCharOffset, false);
            
            // The collapsed selection is built again from the saved offset rather than from the
            // edited cursors.
            SetSelection(intStartOffset, intStartOffset);
        }

        public void SetCharFormat(TomCursorLocation objStartCursor, TomCursorLocation objEndCursor)
        {
        }

        /// <summary>
        /// Flags a paragraph for rewrap and adds it to the dirty list.
        /// </summary>
        private void ReWrapParagraphInternal(TomDisplayParagraph objParagraph)
        {
            objParagraph.Attributes |= ETomDisplayParagraphAttributes.ReWrap;
            AddMarkedParagraphInternal(objParagraph);
        }

        /// <summary>
        /// Inserts the paragraph into the dirty list in CharOffset order. The scan stops at the
        /// same paragraph, which is then not added twice, or before the first entry with a larger
        /// offset; a paragraph with the largest offset is appended.
        /// </summary>
        private void AddMarkedParagraphInternal(TomDisplayParagraph objParagraph)
        {
            for (int intIndex = 0; intIndex < DirtyParagraphs.Count; intIndex++)
            {
                TomDisplayParagraph dirtyParagraph = DirtyParagraphs[intIndex];
                if(dirtyParagraph == objParagraph)
                {
                    return;
                }

                if (objParagraph.CharOffset < dirtyParagraph.CharOffset)
                {
                    DirtyParagraphs.Insert(intIndex, objParagraph);
                    return;
                }
            }

            DirtyParagraphs.Add(objParagraph);
        }

        //================================================================================
        // Keyboard

        public void QueryIsInputKey(CanvasElementPreKeyEventArgs e)
        {
            // Back and Delete are claimed only when the text can be edited and editing is on;
            // other keys are left alone.
            if (ReadOnly == false && IsEditing)
            {
                Keys intKeyData = e.KeyData;
                if (intKeyData == Keys.Back || intKeyData == Keys.Delete)
                {
                    e.Handled = true;
                }
            }
        }

        public void QueryIsInputChar(CanvasElementPreKeyPressEventArgs e)
        {
            // Tab, LF and CR are claimed whenever the editor is not read-only, whether or not it
            // is editing.
            if (ReadOnly == false)
            {
                switch (e.KeyChar)
                {
                    case '\t':
                    case '\n':
                    case '\r':
                        e.Handled = true;
                        break;
                }
            }
        }

        public void OnKeyDown(CanvasElementKeyEventArgs e)
        {
            CanvasPageView objPageView = e.PageView;
            // Keys are ignored while the host holds mouse capture for this page view.
            if (Host.HasMouseCapture(objPageView) == false)
            {
                switch (e.KeyCode)
                {
                    // Return is only marked handled; paragraph breaks are inserted by OnKeyPress
                    // when it gets CR or LF.
                    case Keys.Return:
                        e.Handled = true;
                        break;

                    case Keys.Back:
                        if (ReadOnly == false && IsEditing)
                        {
                            e.Handled          = true;
                            e.SuppressKeyPress = true;

                            Graphics objGraphics = e.Graphics;
                            if (HasSelection)
                            {
                                DeleteSelectionInternal();
                                UpdateCaretInternal(objPageView, objGraphics);
                            }
                            else
                            {
                                // Without a selection Back removes one character before the caret;
                                // the count is clamped to the distance between the located start
                                // and the caret, so nothing is deleted when that start is not
                                // before the caret.
                                int               intCharacters  = 1;
                                TomCursorLocation caretLocation  = GetCaretLocation();
                                int               intCaretOffset = caretLocation.EditorCharOffset;
                                TomCursorLocation startLocation  = Paragraphs.GetCursorLocationFromCharOffset(intCaretOffset - intCharacters);

                                intCharacters = Math.Min(intCharacters, caretLocation.EditorCharOffset - startLocation.EditorCharOffset);
                                if (intCharacters > 0)
                                {
                                    DeleteTextInternal(startLocation, intCharacters, false);
                                }
                            }

                            // Layout and repaint are requested after either deletion path.
                            PerformLayout();
                            Invalidate();
                        }
                        break;

                    case Keys.Delete:
                        if (ReadOnly == false && IsEditing)
                        {
                            e.Handled          = true;
                            e.SuppressKeyPress = true;

                            Graphics objGraphics = e.Graphics;
                            if (HasSelection)
                            {
                                DeleteSelectionInternal();
                                UpdateCaretInternal(objPageView, objGraphics);
                            }
                            else
                            {
                                // Delete removes the character at the caret; at the end of the
                                // text the count clamps to 0 and nothing changes.
                                TomCursorLocation caretLocation = GetCaretLocation();
                                DeleteTextInternal(caretLocation, 1, false);
                            }

                            PerformLayout();
                            Invalidate();
                        }
                        break;
                }
            }
        }

        public void OnKeyUp(CanvasElementKeyEventArgs e)
        {
        }

        public void OnKeyPress(CanvasElementKeyPressEventArgs e)
        {
            if (ReadOnly == false)
            {
                CanvasPageView objPageView = e.PageView;
                if (Host.HasMouseCapture(objPageView) == false)
                {
                    // A key press while not editing starts editing with the caret at the end of
                    // the text.
                    if (IsEditing == false)
                    {
                        IsEditing = true;
                        TomCursorLocation endLocation = Paragraphs.GetEndCursorLocation();
                        SetSelection(endLocation, endLocation);
                    }

                    char chKey = e.KeyChar;
                    // CR or LF inserts a paragraph break through HandleEnterInternal.
                    if (chKey == '\r' || chKey == '\n')
                    {
                        e.Handled = true;
                        HandleEnterInternal();
                        PerformLayout();
                        Invalidate();
                        return;
                    }

                    // Other control characters, tab among them, are ignored; printable characters
                    // are inserted at the caret in the style of the text before it.
                    if (chKey >= ' ')
                    {
                        e.Handled = true;
                        TomCursorLocation caretLocation = GetCaretLocation();
                        TomTextStyle      style         = GetInsertStyleInternal(caretLocation);
                        InsertTextFromCursor(caretLocation, chKey.ToString(), style);
                        PerformLayout();
                        Invalidate();
                    }
                }
            }
        }

        //================================================================================
        // Mouse

        public Cursor GetCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
        {
            // The I-beam cursor is shown over the whole text area.
            return Cursors.IBeam;
        }

        public void OnMouseDown(CanvasElementMouseEventArgs e)
        {
            ShapePageView objPageView = (ShapePageView)e.PageView;
            PointF        pntLocation = e.Location;

            if (e.Button == MouseButtons.Left)
            {
                Graphics   objGraphics = e.Graphics;
                CanvasPage objPage     = objPageView.Page;

                // A left press starts editing, takes focus and captures the mouse so that later
                // moves can extend the selection.
                IsEditing = true;
                Host.Focus(objPageView);
                Host.SetMouseCapture(objPageView, true);

                bool bHasSelection = HasSelection;
                bool bShift        = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

                TomCursorLocation hitLocation = HitTest(objGraphics, objPage.Unit, pntLocation);
                // Without Shift the selection collapses at the clicked position.
                if (bShift == false)
                {
                    m_intSelectionType = ETomTextEditorSelectionType.Position;
                    SetSelection(hitLocation, hitLocation);
                }
                else if (bHasSelection == false)
                {
                    // Shift with no selection extends from the current caret to the click; Shift
                    // with a selection leaves it unchanged.
                    TomCursorLocation startCursor, endCursor;
                    GetSelection(out startCursor, out endCursor);
                    m_intSelectionType = ETomTextEditorSelectionType.Position;
                    SetSelection(endCursor, hitLocation);
                }

                Invalidate();
                // The caret is hidden instead of placed when the click leaves a selection, e.g.
                // after a Shift click.
                UpdateCaretInternal(objPageView, objGraphics);
                e.Handled = true;
            }
        }

        public void OnMouseMove(CanvasElementMouseEventArgs e)
        {
            CanvasPageView objPageView = e.PageView;
            CanvasPage     objPage     = objPageView.Page;
            PointF         pntLocation = e.Location;

            // Dragging updates only the selection end, which is also the caret, so the anchor set
            // by the press stays fixed.
            if (e.Button == MouseButtons.Left && Host.HasMouseCapture(objPageView) && m_intSelectionType != ETomTextEditorSelectionType.None)
            {
                Graphics          objGraphics = e.Graphics;
                TomCursorLocation hitLocation = HitTest(objGraphics, objPage.Unit, pntLocation);
                // A position on a paragraph end run is clamped to its start, keeping the caret
                // before the break.
                if (hitLocation != null && hitLocation.Run.IsEndOfParagraph)
                {
                    hitLocation.RunCharOffset = 0;
                }

                m_objSelectionEnd = hitLocation;
                UpdateCaretInternal(objPageView, objGraphics);
                Invalidate();
            }

            e.Handled = true;
        }

        public void OnMouseUp(CanvasElementMouseEventArgs e)
        {
            // Releasing any button stops drag selection until the next left press.
            m_intSelectionType = ETomTextEditorSelectionType.None;
            e.Handled = true;
        }

        //================================================================================
        // Construction & Properties

        public TomTextEditor(ITomTextEditorHost objHost)
        {
            m_objHost = objHost;
        }

        public ITomTextEditorHost Host
        {
            get
            {
                return m_objHost;
            }
        }

        public TomFontManager FontManager
        {
            get
            {
                // Created on first use and disposed with the editor.
                if (m_objFontManager == null)
                {
                    m_objFontManager = new TomFontManager();
                }

                return m_objFontManager;
            }
        }

        public TomTextStyle DefaultCharStyle
        {
            get
            {
                // Built on first read from the system default font, with black text on a
                // transparent background.
                if (m_objDefaultCharStyle == null)
                {
                    TomFont objFont = FontManager.GetFont(SystemFonts.DefaultFont);
                    m_objDefaultCharStyle = new TomTextStyle(objFont) { ForeColor = Color.Black, BackColor = Color.Transparent };
                }

                return m_objDefaultCharStyle;
            }
        }

        public void Invalidate()
        {
            Host.Invalidate(null);
        }

        public void PerformLayout()
        {
            Host.PerformLayout();
        }

        [DefaultValue(DefaultReadOnly)]
        public bool ReadOnly
        {
            get
            {
                return m_bIsReadOnly;
            }
            set
            {
                // Repaints only when the value changes.
                if (value != m_bIsReadOnly)
                {
                    m_bIsReadOnly = value;
                    Invalidate();
                }
            }
        }

        public bool IsEditing
        {
            get
            {
                return m_bIsEditingText;
            }
            set
            {
                m_bIsEditingText = value;
            }
        }

        //================================================================================
        // Caret

        public TomCursorLocation GetCaretLocation()
        {
            // With no caret yet, the caret starts at the beginning of the text; only the selection
            // end is set, not the start.
            if (m_objSelectionEnd == null)
            {
                m_objSelectionEnd = Paragraphs.GetStartCursorLocation();
            }

            return m_objSelectionEnd;
        }

        private void HideCaretInternal()
        {
            if (m_bIsCaretVisible)
            {
                m_bIsCaretVisible = false;
                Host.ShowCaret(false);
            }
        }

        private void DestroyCaretInternal()
        {
            // The host caret is destroyed unconditionally and the flag reset, so the next show
            // request reaches the host.
            Host.DestroyCaret();
            m_bIsCaretVisible = false;
        }

        private void ShowCaretInternal()
        {
            if (m_bIsCaretVisible == false)
            {
                m_bIsCaretVisible = true;
                Host.ShowCaret(true);
            }
        }

        private void CreateCaretInternal(TomCursorLocation objCaretLocation, CanvasPageView objPageView, Graphics objGraphics)
        {
            // The caret is sized to the height at the caret location, and a newly created caret
            // counts as hidden.
            float fltHeight = objCaretLocation.GetHeight();
            Host.CreateCaret(objPageView, objGraphics, fltHeight);
            m_bIsCaretVisible = false;
        }

        private void UpdateCaretInternal(CanvasPageView objPageView, Graphics objGraphics)
        {
            // With a selection the caret is hidden instead of moved.
            if (HasSelection)
            {
                HideCaretInternal();
                return;
            }

            UpdateCaretLocationInternal(objPageView, objGraphics);
            ShowCaretInternal();
        }

        private void UpdateCaretLocationInternal(CanvasPageView objPageView, Graphics objGraphics)
        {
            TomCursorLocation caretLocation = GetCaretLocation();
            if (caretLocation != null)
            {
                EScaleUnit intUnit     = objPageView.Page.Unit;
                // The caret is recreated on every location update, which resets visibility, so it
                // is shown again if it was visible before.
                bool       bWasVisible = m_bIsCaretVisible;

                CreateCaretInternal(caretLocation, objPageView, objGraphics);

                PointF pntCaretLocation = caretLocation.GetLocation(objGraphics, intUnit);
                // The location is computed in page units from the caret cursor and handed to the
                // host.
                Host.SetCaretLocation(pntCaretLocation);

                if (bWasVisible)
                {
                    ShowCaretInternal();
                }
            }
        }

        private void UpdateCaretInternal(CanvasPageView objPageView)
        {
            // A Graphics is created for the page view only for this update and disposed right
            // after.
            using (Graphics objGraphics = objPageView.CreateGraphics())
            {
                UpdateCaretInternal(objPageView, objGraphics);
            }
        }

        //================================================================================
        // Content

        public TomTextStyle CharStyle
        {
            // Shares its field with DefaultCharStyle but without lazy creation, so it returns null
            // until a style is set or DefaultCharStyle has been read.
            get
            {
                return m_objDefaultCharStyle;
            }
            set
            {
                m_objDefaultCharStyle = value;
            }
        }

        public bool HasParagraphs
        {
            get
            {
                // True only when the collection exists and holds paragraphs; reading Paragraphs
                // instead would create an empty one.
                return m_objParagraphs != null && m_objParagraphs.Count > 0;
            }
        }

        public TomDisplayParagraphCollection Paragraphs
        {
            get
            {
                if (m_objParagraphs == null)
                {
                    m_objParagraphs = new TomDisplayParagraphCollection();
                }

                return m_objParagraphs;
            }
        }

        private TomDisplayParagraphCollection DirtyParagraphs
        {
            get
            {
                if (m_objDirtyParagraphs == null)
                {
                    m_objDirtyParagraphs = new TomDisplayParagraphCollection();
                }

                return m_objDirtyParagraphs;
            }
        }

        //================================================================================
        // Selection

        public bool HasSelection
        {
            get
            {
                // Two cursors on different runs count as a selection even at the same text
                // position, e.g. the end of one run and the start of the next.
                return m_objSelectionStart != null && m_objSelectionEnd != null && (m_objSelectionStart.Run != m_objSelectionEnd.Run || m_objSelectionStart.RunCharOffset != m_objSelectionEnd.RunCharOffset);
            }
        }

        /// <summary>
        /// Returns the selection as offsets into the whole text in ascending order, reading a
        /// missing cursor as 0; the result is false when start and end had to be swapped, e.g. a
        /// selection from 9 back to 4 gives 4, 9 and false.
        /// </summary>
        public bool GetSelection(out int intOutSelectionStart, out int intOutSelectionEnd)
        {
            intOutSelectionStart = m_objSelectionStart != null ? m_objSelectionStart.EditorCharOffset : 0;
            intOutSelectionEnd   = m_objSelectionEnd != null ? m_objSelectionEnd.EditorCharOffset : 0;

            if (intOutSelectionStart <= intOutSelectionEnd)
            {
                return true;
            }

            MathUtility.Swap<int>(ref intOutSelectionStart, ref intOutSelectionEnd);
            return false;
        }

        /// <summary>
        /// Returns the two cursors ordered by their offset in the whole text, and false when they
        /// were swapped. At equal offsets, with both cursors present, the order is kept when the
        /// start's run offset is not smaller than the end's, e.g. the end of one run before the
        /// start of the next.
        /// </summary>
        public bool GetSelection(out TomCursorLocation objOutSelectionStart, out TomCursorLocation objOutSelectionEnd)
        {
            int intStart = m_objSelectionStart != null ? m_objSelectionStart.EditorCharOffset : 0;
            int intEnd   = m_objSelectionEnd != null ? m_objSelectionEnd.EditorCharOffset : 0;

            objOutSelectionStart = m_objSelectionStart;
            objOutSelectionEnd   = m_objSelectionEnd;

            if (intStart < intEnd)
            {
                return true;
            }

            if (intStart == intEnd && objOutSelectionStart != null && objOutSelectionEnd != null && objOutSelectionStart.RunCharOffset >= objOutSelectionEnd.RunCharOffset)
            {
                return true;
            }

            MathUtility.Swap<TomCursorLocation>(ref objOutSelectionStart, ref objOutSelectionEnd);
            return false;
        }

        public int SelectionStart
        {
            get
            {
                int intStart, intEnd;
                GetSelection(out intStart, out intEnd);
                return intStart;
            }
        }

        public int SelectionEnd
        {
            get
            {
                int intStart, intEnd;
                GetSelection(out intStart, out intEnd);
                return intEnd;
            }
        }

        public int SelectionLength
        {
            get
            {
                // Never negative, since both ends come from the same ordered pair.
                return SelectionEnd - SelectionStart;
            }
        }

        public ETomTextEditorSelectionType SelectionType
        {
            get
            {
                return m_intSelectionType;
            }
        }

        /// <summary>
        /// Sets the selection from offsets into the whole text, treating any negative value as -1:
        /// (0, -1) selects everything, (-1, -1) collapses at the end, a negative start with a
        /// non-negative end collapses the start onto the current caret, and a negative end means
        /// the text length.
        /// </summary>
        public void SetSelection(int intSelectionStart, int intSelectionEnd)
        {
            if (intSelectionStart < 0)
            {
                intSelectionStart = -1;
            }

            if (intSelectionEnd < 0)
            {
                intSelectionEnd = -1;
            }

            if (intSelectionStart == 0 && intSelectionEnd < 0)
            {
                m_objSelectionStart = Paragraphs.GetStartCursorLocation();
                m_objSelectionEnd   = Paragraphs.GetEndCursorLocation();
                return;
            }

            if (intSelectionStart == intSelectionEnd && intSelectionEnd < 0)
            {
                m_objSelectionStart = Paragraphs.GetEndCursorLocation();
                m_objSelectionEnd   = m_objSelectionStart;
                return;
            }

            if (intSelectionStart < 0)
            {
                m_objSelectionStart = m_objSelectionEnd;
                return;
            }

            if (intSelectionEnd < 0)
            {
                intSelectionEnd = Paragraphs.GetTextLength();
            }

            // Reversed offsets are swapped so the stored selection runs forward; e.g. (9, 4)
            // selects from 4 to 9.
            if (intSelectionStart > intSelectionEnd)
            {
                MathUtility.Swap<int>(ref intSelectionStart, ref intSelectionEnd);
            }

            // The end is found by moving the start cursor forward by the selection length.
            m_objSelectionStart = Paragraphs.GetCursorLocationFromCharOffset(intSelectionStart);
            m_objSelectionEnd   = m_objSelectionStart?.Move(this, intSelectionEnd - intSelectionStart);
        }

        /// <summary>
        /// Stores the two cursors, which must be non-null because their runs are read first, and
        /// orders them by their offset in the whole text, returning false when they were swapped.
        /// </summary>
        public bool SetSelection(TomCursorLocation objSelectionStart, TomCursorLocation objSelectionEnd)
        {
            // Positions on a paragraph end run are moved to offset 0 of that run in new cursor
            // objects, so neither end sits after a paragraph break.
            if (objSelectionStart.Run.IsEndOfParagraph && objSelectionStart.RunCharOffset != 0)
            {
                objSelectionStart = new TomCursorLocation(objSelectionStart.Run, 0);
            }

            if (objSelectionEnd.Run.IsEndOfParagraph)
            {
                objSelectionEnd = new TomCursorLocation(objSelectionEnd.Run, 0);
            }

            m_objSelectionStart = objSelectionStart;
            m_objSelectionEnd   = objSelectionEnd;

            // When start and end compare equal, the selection is collapsed and needs no ordering.
            if (m_objSelectionStart == m_objSelectionEnd)
            {
                return true;
            }

            int intStart = objSelectionStart.EditorCharOffset;
            int intEnd   = objSelectionEnd.EditorCharOffset;

            if (intStart < intEnd)
            {
                return true;
            }

            if (intStart == intEnd && m_objSelectionStart != null && m_objSelectionStart != null && m_objSelectionStart.RunCharOffset >= m_objSelectionStart.RunCharOffset)
            {
                return true;
            }

            MathUtility.Swap<TomCursorLocation>(ref m_objSelectionStart, ref m_objSelectionEnd);
            return false;
        }

        /// <summary>
        /// The selection cursors are the only ones edits keep in step; either entry may be null,
        /// which callers check.
        /// </summary>
        private TomCursorLocation[] GetCursorsInternal()
        {
            return new TomCursorLocation[] { m_objSelectionStart, m_objSelectionEnd };
        }

        private ETomDisplayItemMeasureStates MeasureState { get; set; }

        //================================================================================
        // Painting & Hit Testing

        public void OnPaint(ShapePaintEventArgs e, EScaleUnit intUnit)
        {
            Graphics objGraphics = e.Graphics;
            // Only paragraphs whose bounds meet the clip rectangle are painted.
            if (m_objParagraphs != null && m_objParagraphs.Count > 0)
            {
                RectangleF                 clipBounds = objGraphics.ClipBounds;
                TomDisplayItemPaintContext objContext = new TomDisplayItemPaintContext(e, this);

                for (int intIndex = 0; intIndex < m_objParagraphs.Count; intIndex++)
                {
                    TomDisplayParagraph objParagraph    = m_objParagraphs[intIndex];
                    RectangleF          paragraphBounds = objParagraph.GetBounds();

                    if (clipBounds.IntersectsWith(paragraphBounds))
                    {
                        // The Graphics is moved to the paragraph origin and the clip converted
                        // into the same coordinates, then the translation is undone before the
                        // next paragraph; e.g. clip X 5 with a paragraph at X 2 becomes X 3.
                        objGraphics.TranslateTransform(paragraphBounds.X, paragraphBounds.Y);

                        RectangleF paragraphClip = new RectangleF(clipBounds.X - paragraphBounds.X, clipBounds.Y - paragraphBounds.Y, clipBounds.Width, clipBounds.Height);
                        objParagraph.Paint(new TomDisplayItemPaintArgs(objContext, in paragraphClip));

                        objGraphics.TranslateTransform(-paragraphBounds.X, -paragraphBounds.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a point in editor coordinates to a cursor by descending through paragraph, row and
        /// run bounds, moving the point into each level's local coordinates. Returns null when
        /// there is no paragraphs collection or the matched paragraph or row is empty, and the end
        /// of the text when the point is below every paragraph.
        /// </summary>
        public TomCursorLocation HitTest(Graphics objGraphics, EScaleUnit intUnit, PointF pntLocation)
        {
            if (m_objParagraphs == null)
            {
                return null;
            }

            for (int intIndex = 0; intIndex < m_objParagraphs.Count; intIndex++)
            {
                TomDisplayParagraph paragraph = m_objParagraphs[intIndex];
                
                RectangleF paragraphBounds = paragraph.GetBounds();

                // The first paragraph whose bottom is at or below the point takes it, since layout
                // stacks paragraphs from top to bottom.
                if (pntLocation.Y <= paragraphBounds.Bottom)
                {
                    if(paragraph.HasRows  == false)
                    {
                        return null;
                    }

                    // The point is moved into paragraph coordinates, in which row bounds are
                    // tested.
                    pntLocation.X    -= paragraphBounds.X;
                    pntLocation.Y    -= paragraphBounds.Y;

                    for(int rowIndex = 0; rowIndex < paragraph.Rows.Count; rowIndex++)
                    {
                        TomDisplayRow row = paragraph.Rows[rowIndex];

                        RectangleF rowBounds = row.GetBounds();

                        // Point is in the row
                        if (pntLocation.Y <= rowBounds.Bottom)
                        {
                            // Points left of a row map to the start of its first run, and points
                            // right of it to the end of its last run.
                            if (pntLocation.X < rowBounds.Left)
                            {
                                TomDisplayRun run = row.GetFirstRun();
                                if (run != null) 
                                {
                                    return run.GetStartCursorLocation();
                                }
                            }
                            else if (pntLocation.X > rowBounds.Right)
                            {
                                TomDisplayRun run = row.GetLastRun();
                                if (run != null)
                                {
                                    return run.GetEndCursorLocation();
                                }
                            }
                            else
                            {
                                if (row.HasRuns == false)
                                {
                                    return null;
                                }

                                // calculate from left to right
                                // Adapt the location from a paragraph-based location to a row-based location
                                pntLocation.X -= rowBounds.X;
                                pntLocation.Y -= rowBounds.Y;

                                for (int intRunIndex = 0; intRunIndex < row.Runs.Count; intRunIndex++)
                                {
                                    TomDisplayRun run = row.Runs[intRunIndex];

                                    RectangleF runBounds = run.GetBounds();

                                    // The first run whose right edge is at or beyond the point
                                    // takes it.
                                    if (pntLocation.X <= runBounds.Right)
                                    {
                                        // Adapt the location from a row-based location to a run-based location
                                        pntLocation.X -= runBounds.X;
                                        pntLocation.Y -= runBounds.Y;

                                        int intCharOffset = run.GetCharOffsetFromPoint(objGraphics, intUnit, pntLocation.X, true);
                                        
                                        // A hit past the run's last character maps to the start of
                                        // the next run in the row, if there is one; e.g. offset 3
                                        // in a 3-character run becomes offset 0 of the next run.
                                        if (intCharOffset >= run.CharLength)
                                        {
                                            if(intRunIndex +1 < row.Runs.Count)
                                            {
                                                // If searching is inside a run, and beyond the last char, we return the first char from the next run
                                                run = row.Runs[intRunIndex + 1];
                                                intCharOffset = 0;
                                            }

                                        }

                                        return new TomCursorLocation(run, intCharOffset);
                                    }
                                }

                                {
                                    // Points inside the row but past every run map to the end of
                                    // the row's last run.
                                    TomDisplayRun run = row.GetLastRun();
                                    if (run != null)
                                    {
                                        return run.GetEndCursorLocation();
                                    }
                                }
                            }
                        }
                    }

                    {
                        // Points below every row of the matched paragraph map to the end of its
                        // last run.
                        TomDisplayRun run = paragraph.GetLastRun();
                        if (run != null)
                        {
                            return run.GetEndCursorLocation();
                        }
                    }
                }
            }

            // Beyond the last paragraph, use the end of the document
            return Paragraphs.GetEndCursorLocation();
        }

        /// <summary>
        /// Releases the font manager and drops held references only once; the base Dispose runs on
        /// every call.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if(IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    if (m_objFontManager != null)
                    {
                        m_objFontManager.Dispose();
                        m_objFontManager = null;
                    }

                    m_objSelectionStart = null;
                    m_objSelectionEnd = null;
                    m_objParagraphs = null;
                    m_objDirtyParagraphs = null;
                    m_objDefaultCharStyle = null;
                    m_objHost = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        //================================================================================
        // Layout Helpers

        internal static void AddRunToRowInternal(EScaleUnit intUnit, IDpiProvider objDpiProvider, TomDisplayRow objRow, TomDisplayTextRun objTextRun, Font objRunFont, in SizeF szRunSize, ref PointF pntInOutRunLocation)
        {
            // Places a text run at the current pen position on the row with the given size and its
            // font's ascent and descent in page units, then advances the pen; e.g. a run of width
            // 0.5 at X 1.0 leaves the pen at 1.5.
            float fltAscent, fltDescent;
            FontUtility.GetAscentDescentInScaleUnits(objRunFont, intUnit, objDpiProvider, out fltAscent, out fltDescent);

            objTextRun.Location = pntInOutRunLocation;
            objTextRun.Size     = szRunSize;
            objTextRun.Ascent   = fltAscent;
            objTextRun.Descent  = fltDescent;

            objRow.Runs.Add(objTextRun);

            pntInOutRunLocation.X += szRunSize.Width;
        }

        /// <summary>
        /// Closes the current row by computing its size, then starts a new row directly below it at
        /// the X of the given paragraph location and resets the run pen to 0, so runs are placed
        /// relative to their row; e.g. a row at Y 0 with height 0.2 is followed by one at Y 0.2.
        /// The caller's row and row location are replaced.
        /// </summary>
        internal static void AddRowInternal(TomDisplayParagraph objParagraph, in PointF pntParagraphLocation, float fltAvailableWidth, ref TomDisplayRow objInOutRow, ref PointF pntInOutRowLocation, ref PointF pntInOutRunLocation)
        {
            objInOutRow.CalculateSize(fltAvailableWidth);

            PointF        pntRowLocation = new PointF(pntParagraphLocation.X, pntInOutRowLocation.Y + objInOutRow.Height);
            TomDisplayRow objRow         = new TomDisplayRow(objParagraph) { Location = pntRowLocation, Size = SizeF.Empty };

            objParagraph.Rows.Add(objRow);

            objInOutRow         = objRow;
            pntInOutRowLocation = pntRowLocation;
            pntInOutRunLocation = PointF.Empty;
        }
    }
}
