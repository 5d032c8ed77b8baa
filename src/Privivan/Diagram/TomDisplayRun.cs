/*
 * Abstract base for a piece of paragraph text laid out in one style. A run points into its
 * paragraph's Text through CharOffset and CharLength; subclasses supply the length along with
 * measuring, hit-testing and painting. It finds its paragraph and its row through the owner chain.
 * It keeps attribute flags for splitting, white space and paragraph end, and CanJoin decides
 * whether two runs may merge.
 */
using Privivan.Drawing;
using Privivan.Text;
using System.Drawing;

namespace Privivan.Diagram
{
    public abstract class TomDisplayRun : TomDisplayItem
    {
        /// <summary>
        /// Gets
        /// </summary>
        public abstract bool IsSplittable { get; }

        /// <summary>
        /// Number of characters of the paragraph Text that the run covers, starting at CharOffset.
        /// </summary>
        public abstract int CharLength { get; set; }

        public abstract float GetPointFromCharOffset(Graphics objGraphics, EScaleUnit intUnit, int intCharOffset);

        public abstract int GetCharOffsetFromPoint(Graphics objGraphics, EScaleUnit intUnit, float fltX, bool bClosests);

        public abstract void Paint(TomDisplayItemPaintArgs e, TomDisplayRow objRow);

        protected TomDisplayRun(TomDisplayParagraph objOwner)
            : base(objOwner)
        {
        }

        /// <summary>
        /// Gets
        /// </summary>
        public int Index
        {
            // -1 when the run has no paragraph; otherwise its position in the paragraph's Runs.
            get
            {
                TomDisplayParagraph objOwner = this.Paragraph;
                if (objOwner != null)
                    return objOwner.Runs.IndexOf(this);
                return -1;
            }
        }

        /// <summary>
        /// Gets
        /// </summary>
        public int EditorCharOffset
        {
            // Offset in the whole editor text: a paragraph at 120 with the run at 7 gives 127. A
            // paragraph must be set.
            get { return this.Paragraph.CharOffset + this.CharOffset; }
        }

        public TomDisplayRow GetRow()
        {
            TomDisplayRow objRow;
            int intRunIndex;
            // The index output is discarded; only the row matters.
            if (TryGetRow(out objRow, out intRunIndex))
                return objRow;
            throw new System.InvalidOperationException("Row was not found for run!");
        }

        /// <summary>
        /// Scans the paragraph's rows in order and returns the first row whose Runs contains this
        /// run, together with the run's position in that row. On failure it reports a null row and
        /// index 0.
        /// </summary>
        public bool TryGetRow(out TomDisplayRow objOutRow, out int intOutIndex)
        {
            TomDisplayParagraph objParagraph = this.Paragraph;
            if (objParagraph != null && objParagraph.HasRows)
            {
                var arrRows = objParagraph.Rows;
                for (int x = 0; x < arrRows.Count; x++)
                {
                    TomDisplayRow objRow = arrRows[x];
                    if (objRow.HasRuns)
                    {
                        intOutIndex = objRow.Runs.IndexOf(this);
                        if (intOutIndex >= 0)
                        {
                            objOutRow = objRow;
                            return true;
                        }
                    }
                }
            }
            objOutRow = null;
            intOutIndex = 0;
            return false;
        }

        #region Attributes

        /// <summary>
        /// Starts with no flags. UpdateAttributes recomputes the splitting and white-space bits and
        /// leaves the other bits as they are.
        /// </summary>
        private ETomDisplayRunAttributes m_intAttributes = ETomDisplayRunAttributes.None;
        /// <summary>
        /// Gets
        /// </summary>
        public ETomDisplayRunAttributes Attributes
        {
            get { return m_intAttributes; }
            set { m_intAttributes = value; }
        }

        public bool IsEndOfParagraph
        {
            // True only when the EndParagraph bit is set; other bits are ignored.
            get { return (this.Attributes & ETomDisplayRunAttributes.EndParagraph) == ETomDisplayRunAttributes.EndParagraph; }
        }

        public virtual void UpdateCharacterBounds()
        {
        }

        public void UpdateAttributes()
        {
            // set for splitting
            if (this.IsSplittable)
                m_intAttributes |= ETomDisplayRunAttributes.Splittable;
            else
                m_intAttributes &= ~ETomDisplayRunAttributes.Splittable;
            // set for start and end white spaces
            if ((m_intAttributes & ETomDisplayRunAttributes.NoJoin) == ETomDisplayRunAttributes.NoJoin)
                m_intAttributes &= ~(ETomDisplayRunAttributes.StartWhiteSpace | ETomDisplayRunAttributes.EndWhiteSpace | ETomDisplayRunAttributes.WhiteSpaces);
            else
            {
                // get run text
                string strRunText = this.GetRunText();
                // set white space
                if (StringUtility.IsWhiteSpaces(strRunText))
                    m_intAttributes |= ETomDisplayRunAttributes.StartWhiteSpace | ETomDisplayRunAttributes.EndWhiteSpace | ETomDisplayRunAttributes.WhiteSpaces;
                else
                {
                    // Otherwise the whole-run flag is cleared, and the start and end flags are set
                    // from their own checks, independently of each other.
                    m_intAttributes &= ~ETomDisplayRunAttributes.WhiteSpaces;
                    // set start white space
                    if (StringUtility.IsStartWhiteSpace(strRunText))
                        m_intAttributes |= ETomDisplayRunAttributes.StartWhiteSpace;
                    else
                        m_intAttributes &= ~ETomDisplayRunAttributes.StartWhiteSpace;
                    // set end white space
                    if (StringUtility.IsEndWhiteSpace(strRunText))
                        m_intAttributes |= ETomDisplayRunAttributes.EndWhiteSpace;
                    else
                        m_intAttributes &= ~ETomDisplayRunAttributes.EndWhiteSpace;
                }
            }
        }

        #endregion
        #region Layout

        /// <summary>
        /// Gets
        /// </summary>
        public float Ascent { get; set; }
        /// <summary>
        /// Gets
        /// </summary>
        public float Descent { get; set; }

        public float Height
        {
            // Sum of Ascent and Descent, the same total a row uses for its height.
            get { return this.Ascent + this.Descent; }
        }

        #endregion
        #region Relations

        /// <summary>
        /// Gets
        /// </summary>
        public TomDisplayParagraph Paragraph
        {
            get { return (TomDisplayParagraph)this.Owner; }
            // Setting Paragraph replaces the owner, which Index, TryGetRow and the text methods
            // depend on.
            set { this.Owner = value; }
        }

        /// <summary>
        /// Gets - Style of displayed text
        /// </summary>
        public TomTextStyle Style { get; set; }

        #endregion
        #region Text

        public int CharOffset { get; set; }

        public string GetFormattedRunText(int intCharIndex = 0)
        {
            // The end-of-paragraph run always renders as a single space, whatever its CharLength.
            if (this.IsEndOfParagraph)
                return " ";
            return this.GetRunText(intCharIndex);
        }

        public string GetRunText(int intCharIndex = 0)
        {
            // Reads from the paragraph Text: with CharOffset 5, CharLength 4 and intCharIndex 1 it
            // returns Substring(6, 3). A zero or negative remaining length gives null, not an
            // empty string.
            int intLength = this.CharLength - intCharIndex;
            if (intLength > 0)
                return this.Paragraph.Text.Substring(this.CharOffset + intCharIndex, intLength);
            return null;
        }

        #endregion
        #region Support functions

        public TomCursorLocation GetStartCursorLocation()
        {
            return new TomCursorLocation(this, 0);
        }

        public TomCursorLocation GetEndCursorLocation()
        {
            // For the end-of-paragraph run the end equals the start, so the cursor stays in front
            // of it.
            if (this.IsEndOfParagraph)
                return new TomCursorLocation(this, 0);
            return new TomCursorLocation(this, this.CharLength);
        }

        public TomDisplayRun FindPreviousRunInParagraph()
        {
            TomDisplayParagraph objParagraph = this.Paragraph;
            if (objParagraph != null)
                return objParagraph.Runs.FindPrevious(this);
            return null;
        }

        public TomDisplayRun FindNextRunInParagraph()
        {
            TomDisplayParagraph objParagraph = this.Paragraph;
            if (objParagraph != null)
                return objParagraph.Runs.FindNext(this);
            return null;
        }

        /// <summary>
        /// Only two text runs can join, and only when neither has IncludePrevious or IncludeNext
        /// set and their styles compare equal; any other run type gives false.
        /// </summary>
        public static bool CanJoin(TomDisplayRun objRun1, TomDisplayRun objRun2)
        {
            TomDisplayTextRun objTextRun1 = objRun1 as TomDisplayTextRun;
            if (objTextRun1 != null)
            {
                TomDisplayTextRun objTextRun2 = objRun2 as TomDisplayTextRun;
                if (objTextRun2 != null)
                {
                    // one of run-1 or run-2 has include attribute
                    if ((((ushort)objRun1.Attributes | (ushort)objRun2.Attributes) & (ushort)(ETomDisplayRunAttributes.IncludePrevious | ETomDisplayRunAttributes.IncludeNext)) != 0)
                        return false;
                    // check style
                    if (objTextRun1.Style != objTextRun2.Style)
                        return false;
                    // ok
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
