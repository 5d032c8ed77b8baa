/*
 * Keeps an ordered list of rows and paints them stacked top to bottom, adding each row's height
 * into an item height that callers read through ItemHeight. An unselected item paints only its
 * first row. A selected item first runs a measuring pass over all rows, so the total height is
 * known before anything is drawn. When painting is requested, it then fills and outlines a
 * highlight of that height and paints all rows again on top of it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public class ApplicationItem 
    {
        #region constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationItem" /> class.
        /// </summary>
        public ApplicationItem()
            : base()
        {
            // The collection is handed this item as its parent.
            m_colRows = new ApplicationItemRowCollection(this);

            if (m_colRows == null)
            {
                throw new System.OutOfMemoryException("Unable to allocate colelction of rows!");
            }
        }
        #endregion structors

        #region properties (2)

        /// <summary>
        /// Gets the rows.
        /// </summary>
        /// <value>The rows.</value>
        public ApplicationItemRowCollection Rows
        {
            get
            {
                return m_colRows;
            }
        }

        /// <summary>
        /// Holds the value from the last OnPaint call: 5 when there are no rows, otherwise the sum
        /// of the heights of the rows painted.
        /// </summary>
        internal int ItemHeight
        {
            get
            {
                return m_intItemHeight;
            }
        }
        #endregion properties

        #region methods (5)

        /// <summary>
        /// Called after a row was removed.
        /// </summary>
        /// <param name="objItem">The item.</param>
        private void Rows_AfterRemoveItem(ApplicationItemRow objItem)
        {

        }
        /// <summary>
        /// Called after a row was inserted.
        /// </summary>
        /// <param name="objItem">The item.</param>
        private void Rows_AfterInsertItem(ApplicationItemRow objItem)
        {

        }
        /// <summary>
        /// Called after a row was updated.
        /// </summary>
        /// <param name="objItem">The item.</param>
        private void Rows_AfterUpdateItem(ApplicationItemRow objItem)
        {

        }
        /// <summary>
        /// Called when [paint].
        /// </summary>
        /// <param name="gDraw">The g draw.</param>
        /// <param name="e">The <see cref="Privivan.Ui.Forms.ApplicationPaintArgs"/> instance containing the event data.</param>
        protected internal virtual void OnPaint(Graphics gDraw, ApplicationPaintArgs e)
        {
            // With no rows nothing is drawn and the height falls back to 5.
            if (m_colRows.Count == 0)
            {
                m_intItemHeight  = 5;

                return;
            }

            // The height is reset here because PaintRow adds to it.
            m_intItemHeight = 0;
            if (!e.IsSelected)
            {
                if (m_colRows.Count > 0)
                {
                    // Unselected items show only row 0, so ItemHeight becomes that row's height
                    // alone.
                    PaintRow(gDraw, e, 0);
                }
            }
            else
            {
                Color colSelectBack = e.Focused ? e.SelectColor : e.InactiveColor;
                Color colSelectBorder = e.Focused ? e.SelectBorderColor : e.InactiveBorderColor;

                // Measuring pass: the rows compute their heights without drawing, which gives
                // m_intItemHeight for the highlight rectangle. PaintRow shifts the transform down
                // one row at a time, so the transform is saved first and restored afterwards to
                // return to the item's top edge.
                e.SetMeasure(true);
                var objMatrixBackup = gDraw.Transform;

                PaintAllRows(gDraw, e);

                gDraw.Transform = objMatrixBackup;

                if (e.Paint)
                {
                    // Draw highlight for all inner items
                    Rectangle rcHiglight = new Rectangle(0, 0, e.RowWidth - 1, m_intItemHeight + 1);

                    using (Brush objBrush = new SolidBrush(colSelectBack))
                    {
                        gDraw.FillRectangle(objBrush, rcHiglight);
                    }

                    using (Pen objPen = new Pen(colSelectBorder))
                    {
                        gDraw.DrawRectangle(objPen, rcHiglight);
                    }

                    // Second pass with measuring off draws the text and images over the highlight.
                    // It leaves the transform shifted down by the item height.
                    e.SetMeasure(false);

                    PaintAllRows(gDraw, e);
                }
            }        
        }
        /// <summary>
        /// Resets the height so that repeated passes do not add up.
        /// </summary>
        private void PaintAllRows(Graphics gDraw, ApplicationPaintArgs e)
        {
            m_intItemHeight = 0;
            for (int j = 0; j < m_colRows.Count; j++)
            {
                PaintRow(gDraw, e, j);
            }
        }
        /// <summary>
        /// The row index is set in the paint args before the row paints, so the cell code can read
        /// it. The height is read only after the row's OnPaint, because that call is what stores
        /// it. The translation then moves the next row directly below this one.
        /// </summary>
        private void PaintRow(Graphics gDraw, ApplicationPaintArgs e, int intRow)
        {
            var objRow = m_colRows[intRow];

            e.SetRowIndex(intRow);
            objRow.OnPaint(gDraw, e);

            int intRowHeight = objRow.GetRowHeight();

            m_intItemHeight += intRowHeight;

            gDraw.TranslateTransform(0, intRowHeight);
        }
        #endregion methods

        #region fields (3)
        private ApplicationItemRowCollection m_colRows;
        private int m_intItemHeight;
        #endregion fields

    }
}
