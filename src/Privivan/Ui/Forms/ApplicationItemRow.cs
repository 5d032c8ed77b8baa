/*
 * Stores a fixed set of four cell values and paints them left to right across the column widths
 * given in the paint args. Each cell is either drawn or, when e.Measure is set, only measured.
 * Image cells take 16×16 pixels; other values are drawn as text through ToString. While painting,
 * the row keeps a running height that each cell can raise. After the cells, top and bottom padding
 * are added and the result is stored, so GetRowHeight returns the height from the last OnPaint
 * call.
 */
using System;
using System.Drawing;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public class ApplicationItemRow
    {
        #region constructors (1)
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationItemRow" /> class.
        /// </summary>
        public ApplicationItemRow()
            : base()
        {

        }
        #endregion structors

        #region properties (1)
        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> at the specified column.
        /// </summary>
        /// <value></value>
        public object this[int intColumn]
        {
            // Indexer access is range-checked: only columns 0 to COLUMN_COUNT - 1 (0 to 3) are
            // valid, and any other index throws ArgumentOutOfRangeException.
            get
            {
                return GetValue(intColumn);
            }
            set
            {
                SetValue(intColumn, value);
            }
        }
        #endregion properties

        #region methods (6)

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="intColumn">The int column.</param>
        /// <returns></returns>
        private object GetValue(int intColumn)
        {
            if (intColumn < 0 || intColumn >= m_arrColumnValues.Length)
            {
                throw new System.ArgumentOutOfRangeException("intColumn");
            }

            return m_arrColumnValues[intColumn];            
        }
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="intColumn">The int column.</param>
        /// <param name="objValue">The obj value.</param>
        private void SetValue(int intColumn, object objValue)
        {
            if (intColumn < 0 || intColumn >= m_arrColumnValues.Length)
            {
                throw new System.ArgumentOutOfRangeException("intColumn");
            }

            m_arrColumnValues[intColumn] = objValue;
        }
        /// <summary>
        /// Called when [paint].
        /// </summary>
        /// <param name="gDraw">The g draw.</param>
        /// <param name="e">The <see cref="ApplicationPaintArgs"/> instance containing the event data.</param>
        protected internal virtual void OnPaint(Graphics gDraw, ApplicationPaintArgs e)
        {
            // The running height starts at DEFAULT_ROW_HEIGHT (5) on every paint, so heights from
            // earlier paints never carry over.
            int intRowHeight = 0;

            intRowHeight = DEFAULT_ROW_HEIGHT;

            // Example: the tallest cell is text measuring 15.6, which is truncated to 15, and
            // adding padding 2 + 8 stores 25. A row of only images stores 16 + 10 = 26, and a row
            // of null cells stores 5 + 10 = 15.
            this.PaintRow(gDraw, e, ref intRowHeight);
            this.SetRowHeight(intRowHeight);
        }
        private void PaintRow(Graphics gDraw, ApplicationPaintArgs e, ref int intRowHeight)
        {
            // The caller's transform is saved so that the per-cell horizontal shifts and the
            // top-padding shift are undone before returning.
            var objMatrix = gDraw.Transform;

            gDraw.TranslateTransform(0, ROW_PADDING_TOP);
            for (int i = 0; i < m_arrColumnValues.Length; i++)
            {
                // e.ColumnWidth is indexed for all four columns, so it must hold at least
                // COLUMN_COUNT entries.
                int intColumnWidth = e.ColumnWidth[i];
                object objColumnValue = m_arrColumnValues[i];

                // The column index is set before the cell paints, because the font and alignment
                // choices in OnPaintCell depend on it.
                e.SetColumnIndex(i);
                OnPaintCell(gDraw, e, intColumnWidth, ref intRowHeight, objColumnValue);

                // Moves the origin right by this column's width, so the next cell starts where
                // this one ends.
                gDraw.TranslateTransform(intColumnWidth, 0);
            }
            intRowHeight += ROW_PADDING_BOTTOM + ROW_PADDING_TOP;

            gDraw.Transform = objMatrix;
        }
        /// <summary>
        /// Called when [paint cell].
        /// </summary>
        /// <param name="gDraw">The g draw.</param>
        /// <param name="e">The <see cref="ApplicationPaintArgs"/> instance containing the event data.</param>
        /// <param name="intColumnWidth">Width of the int column.</param>
        /// <param name="intRowHeight">Height of the int row.</param>
        /// <param name="objValue">The obj value.</param>
        protected internal virtual void OnPaintCell(Graphics gDraw, ApplicationPaintArgs e, int intColumnWidth, ref int intRowHeight, object objValue)
        {
            // A null cell draws nothing and leaves the running height unchanged.
            if (objValue == null)
            {
                return;
            }

            // Images are drawn at the cell origin at a fixed 16×16, whatever the column width.
            // They raise the running height to at least 16.
            if (objValue is Image)
            {
                Image imgIcon = (Image)objValue;

                if (!e.Measure)
                {
                    gDraw.DrawImage(imgIcon, 0, 0, 16, 16);
                }

                if (16 > intRowHeight)
                {
                    intRowHeight = 16;
                }
            }
            else
            {
                // The highlight font is used only for column 1 of row 0 of a selected item. Every
                // other cell uses the normal font.
                Font objFont = e.IsSelected && e.ColumnIndex == 1 && e.RowIndex == 0 ? e.HighlightFont: e.NormalFont;
                Color objColor = e.IsSelected && e.Focused ? e.SelectTextColor : SystemColors.ControlText;

                using (StringFormat objTypographicFormat = StringFormatUtility.CreateTypographic())
                {
                    objTypographicFormat.LineAlignment = StringAlignment.Center;
                    objTypographicFormat.Alignment = StringAlignment.Near;

                    // Columns 0 and 1 are left-aligned, columns 2 and up right-aligned, and all
                    // text is vertically centred.
                    if (e.ColumnIndex > 1)
                    {
                        objTypographicFormat.Alignment = StringAlignment.Far;
                    }

                    string strValue = objValue.ToString();

                    // Measuring with the column width as the layout width lets long text wrap, so
                    // a narrow column yields a taller cell. The height is cast to int, which drops
                    // the fraction.
                    SizeF sizString = gDraw.MeasureString(strValue, objFont, intColumnWidth, objTypographicFormat);
                    if (sizString.Height > intRowHeight)
                    {
                        intRowHeight = (int)(sizString.Height);
                    }

                    if (!e.Measure)
                    {
                        using (Brush objBrush = new SolidBrush(objColor))
                        {
                            // The text rectangle uses the row height reached so far, so the text
                            // is centred against this cell's height and those of the cells before
                            // it.
                            gDraw.DrawString(strValue, objFont, objBrush, new RectangleF(0, 0, intColumnWidth, intRowHeight), objTypographicFormat);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the height stored by the last OnPaint. Before any paint it is the field's
        /// initial 10.
        /// </summary>
        public virtual int GetRowHeight()
        {
            return m_intRowHeight;
        }
        protected void SetRowHeight(int intRowHeight)
        {
            m_intRowHeight = intRowHeight;
        }
        #endregion methods

        #region fields (5)

        /// <summary>
        /// Always exactly COLUMN_COUNT slots, all null until set through the indexer.
        /// </summary>
        private object[] m_arrColumnValues = new object[COLUMN_COUNT];
        /// <summary>
        /// Starts at the padding total, 2 + 8 = 10.
        /// </summary>
        private int m_intRowHeight = ROW_PADDING_BOTTOM + ROW_PADDING_TOP;

        internal const int COLUMN_COUNT = 4;
        internal const int DEFAULT_ROW_HEIGHT = 5;
        internal const int ROW_PADDING_X = 0;
        internal const int ROW_PADDING_TOP = 2;
        internal const int ROW_PADDING_BOTTOM = 8;
        #endregion fields
    }
}
