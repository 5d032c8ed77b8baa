/*
 * Holds one laid-out paragraph for display: its text, its character offset in the editor, its
 * alignment, and two collections created on first access, Runs for the text pieces and Rows for
 * the wrapped lines. Once Rows is filled, CalculateSize stacks the row sizes into the paragraph
 * size. Paint walks the rows and moves the Graphics origin to each visible row before handing
 * drawing to it. Cursor lookup by character offset is passed on to the run collection.
 */
using Privivan.Collections;
using System.Diagnostics;
using System.Drawing;

namespace Privivan.Diagram
{
    [DebuggerDisplay("{GetType().Name}, CharOffset = {CharOffset}, Text = {Text}, Attributes = {Attributes}")]
    public sealed class TomDisplayParagraph : TomDisplayItem
    {
        private TomDisplayRunCollection m_objRuns = null;
        private TomDisplayRowCollection m_objRows = null;

        public TomDisplayParagraph()
        {
        }

        /// <summary>
        /// Gets
        /// </summary>
        public ETomDisplayParagraphAttributes Attributes { get; set; }

        #region Runs

        /// <summary>
        /// Gets
        /// </summary>
        public bool HasRuns
        {
            // Reading this does not create the collection, unlike Runs, and it is false for an
            // empty one.
            get { return m_objRuns != null && m_objRuns.Count > 0; }
        }

        public TomDisplayRunCollection Runs
        {
            get {
                if (m_objRuns == null)
                    m_objRuns = new TomDisplayRunCollection();
                return m_objRuns;
            }
        }

        #endregion
        #region Rows

        /// <summary>
        /// Gets
        /// </summary>
        public bool HasRows
        {
            // Unlike HasRuns, this is true as soon as Rows has been read, even if no row was
            // added; CalculateSize then yields a zero size.
            get { return m_objRows != null; }
        }

        public TomDisplayRowCollection Rows
        {
            get {
                if (m_objRows == null)
                    m_objRows = new TomDisplayRowCollection();
                return m_objRows;
            }
        }

        #endregion

        public string Text { get; set; }

        public int GetTextLength()
        {
            string strText = this.Text;
            // Null and empty text both give 0.
            return string.IsNullOrEmpty(strText) ? 0 : strText.Length;
        }

        /// <summary>
        /// Text must be non-null and intOffset between 0 and its length, or string.Insert throws;
        /// the result replaces Text.
        /// </summary>
        public void InsertText(int intOffset, string strNewText)
        {
            string strText = this.Text;
            strText = strText.Insert(intOffset, strNewText);
            this.Text = strText;
        }

        public int CharOffset { get; set; }

        public int Numbering { get; set; }

        /// <summary>
        /// Gets
        /// </summary>
        public StringAlignment HorizontalAlignment { get; set; }

        public TomCursorLocation GetCursorLocationFromCharOffset(int intCharOffset)
        {
            // Returns null when there are no runs, without creating the collection.
            if (HasRuns)
                return Runs.GetCursorLocationFromCharOffset(intCharOffset);
            return null;
        }

        public TomDisplayRun GetFirstRun()
        {
            // Reading the first or last run never creates the collection.
            if (m_objRuns != null)
                return ListUtility.GetFirst(m_objRuns);
            return null;
        }

        public TomDisplayRun GetLastRun()
        {
            if (m_objRuns != null)
                return ListUtility.GetLast(m_objRuns);
            return null;
        }

        public void CalculateSize()
        {
            // Without a Rows collection the size is SizeF.Empty.
            if (m_objRows != null)
            {
                // Height is the sum of row heights and width is the widest row: rows of 100×12 and
                // 80×14 give 100×26.
                float fltHeight = 0.0f;
                float fltWidth = 0.0f;
                for (int i = 0; i < m_objRows.Count; i++)
                {
                    var row = m_objRows[i];
                    var szRowSize = row.Size;
                    fltHeight += szRowSize.Height;
                    if (fltWidth < szRowSize.Width)
                        fltWidth = szRowSize.Width;
                }
                this.Size = new SizeF(fltWidth, fltHeight);
            }
            else
                this.Size = SizeF.Empty;
        }

        public void Paint(TomDisplayItemPaintArgs e)
        {
            if (m_objRows != null && m_objRows.Count > 0)
            {
                Graphics objGraphics = e.Context.Graphics;
                RectangleF rcClip = e.ClipRectangleInScaleUnits;

                for (int i = 0; i < m_objRows.Count; i++)
                {
                    TomDisplayRow objRow = m_objRows[i];
                    RectangleF rc = objRow.GetBounds();
                    // Rows outside the clip are skipped. For a visible row the origin is moved to
                    // the row's corner and the clip is shifted by the same amount, so a clip at
                    // (50,40) over a row at (10,20) reaches the row as (40,20). The reverse
                    // translation afterwards restores the origin for the next row.
                    if (rcClip.IntersectsWith(rc))
                    {
                        // translate graphics
                        objGraphics.TranslateTransform(rc.X, rc.Y);
                        // paint row
                        objRow.Paint(new TomDisplayItemPaintArgs(e.Context, new RectangleF(
                            rcClip.X - rc.X, rcClip.Y - rc.Y, rcClip.Width, rcClip.Height)));
                        // restore translation
                        objGraphics.TranslateTransform(-rc.X, -rc.Y);
                    }
                }
            }
        }
    }
}
