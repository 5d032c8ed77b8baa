/*
 * Base control for editing one recurrence pattern. Initialize stores a pattern factory and
 * existing recurrence data, then calls the OnInitialized hook so a derived control can load them.
 * Static helpers build the layout (labels, sized number boxes, options and two-row option tables)
 * and fill the weekday, month and week-index lists with the entry for a date preselected. The
 * static CreateRecurrenceInfo overload sets the interval and occurrence cap on a pattern and pairs
 * it with the range dates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
    public class RecurrencePatternControl : CalendarControl
    {
        private RecurrenceInfo m_objRecurrenceInfo;
        private IRecurrencePatternFactory m_objFactory;
        /// <summary>
        /// Stays DateTime.MinValue until StartDateTime is assigned; nothing in this class reads it
        /// except the property.
        /// </summary>
        private DateTime m_dtStartDateTime = DateTime.MinValue;

        private IContainer components;

        public RecurrencePatternControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        [Browsable(false)]
        public IRecurrencePatternFactory RecurrencePatternFactory
        {
            get { return m_objFactory; }
        }

        public void Initialize(IRecurrencePatternFactory objFactory, RecurrenceInfo objRecurrenceInfo)
        {
            // Both references are stored before the hook runs, so an OnInitialized override can
            // read RecurrenceInfo and RecurrencePatternFactory.
            m_objFactory = objFactory;
            m_objRecurrenceInfo = objRecurrenceInfo;
            OnInitialized(EventArgs.Empty);
        }

        protected virtual void OnInitialized(EventArgs e)
        {
        }

        protected RecurrenceInfo RecurrenceInfo
        {
            get { return m_objRecurrenceInfo; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime StartDateTime
        {
            get { return m_dtStartDateTime; }
            set { m_dtStartDateTime = value; }
        }

        public virtual RecurrenceInfo CreateRecurrenceInfo(
            DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
        {
            throw new NotImplementedException("CreateRecurrenceInfo");
        }

        protected void FillWeekdays(WeekdayComboBox objComboBox, DateTime dtCurrentDate)
        {
            // Clearing first lets the list be refilled for another date without duplicate entries.
            objComboBox.Items.Clear();

            // The weekday order starts at the day GetFirstDayOfWeek returns; the selection below
            // is made by value, so it does not depend on that order.
            WeekdayInfo[] arrWeekdays = RecurrencePatternUtility.GetWeekdays(GetFirstDayOfWeek());

            foreach (WeekdayInfo objWeek in arrWeekdays)
            {
                objComboBox.Items.Add(objWeek);
            }

            // Picks the entry for the date's weekday, so a Wednesday selects DayOfWeek.Wednesday;
            // if no entry carries that value, the list stays unselected after the clear.
            objComboBox.SelectedInfoValue = dtCurrentDate.DayOfWeek;
        }

        protected void FillMonths(MonthComboBox objComboBox, DateTime dtCurrenDate)
        {
            objComboBox.Items.Clear();

            MonthInfo[] arrMonths = RecurrencePatternUtility.GetMonths();

            foreach (MonthInfo objMonth in arrMonths)
            {
                objComboBox.Items.Add(objMonth);
            }

            // The month number 1 to 12 is cast through byte to the enum, so a date in March sets
            // the value (ECalendarMonth)3.
            objComboBox.SelectedInfoValue = (ECalendarMonth) (byte) dtCurrenDate.Month;
        }

        protected void FillWeekIndices(WeekIndexComboBox objComboBox, DateTime dtCurrentDate)
        {
            objComboBox.Items.Clear();

            WeekIndexInfo[] arrWeekIndices = RecurrencePatternUtility.GetWeekIndices();

            for (int i = 0; i < arrWeekIndices.Length; i++)
            {
                objComboBox.Items.Add(arrWeekIndices[i]);
            }

            // Which week of its month the date falls in is worked out by
            // RecurrencePatternUtility.GetWeekIndex, not here.
            objComboBox.SelectedInfoValue = RecurrencePatternUtility.GetWeekIndex(dtCurrentDate);
        }

        public virtual DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
        {
            return DateTime.Today;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed check stops a second Dispose call from repeating the cleanup, while
            // base.Dispose still runs on every call.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }

                    // Dropping the references means this control no longer keeps the recurrence
                    // data and factory alive.
                    m_objRecurrenceInfo = null;
                    m_objFactory = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// A label that sizes itself to its text, for the rows of the pattern controls.
        /// </summary>
        protected static Label CreateLabel(string strName, string strText)
        {
            Label lblText = new Label();
            lblText.AutoSize = true;
            // No left margin, 3 pixels above and 4 to the right, so the label sits just ahead of
            // the next control in its row.
            lblText.Margin = new Padding(0, 3, 4, 0);
            lblText.Name = strName;
            lblText.Text = strText;
            return lblText;
        }

        /// <summary>
        /// One row of controls that grows with its content and does not wrap.
        /// </summary>
        protected static FlowLayoutPanel CreateRow(string strName, params Control[] arrControls)
        {
            FlowLayoutPanel pnlRow = new FlowLayoutPanel();
            pnlRow.AutoSize = true;
            pnlRow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlRow.Margin = new Padding(0, 0, 0, 6);
            pnlRow.Name = strName;
            // Without wrapping, the row widens to fit all its controls instead of breaking onto a
            // second line.
            pnlRow.WrapContents = false;
            pnlRow.Controls.AddRange(arrControls);
            return pnlRow;
        }

        /// <summary>
        /// Sets the interval and the occurrence cap of a new pattern and wraps it with the range.
        /// </summary>
        protected static RecurrenceInfo CreateRecurrenceInfo(IIntervalRecurrencePattern objPattern, int intInterval,
            DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
        {
            objPattern.Interval = intInterval;
            objPattern.HasMaxOccurences = bHasMaxOccurences;
            if (bHasMaxOccurences)
            {
                // With no cap, the pattern's NumberOfOccurrences is left as it was, not reset.
                objPattern.NumberOfOccurrences = intNumberOfOccurences;
            }
            return new RecurrenceInfo(objPattern, dtStartDateTime, dtEndDateTime);
        }

        /// <summary>
        /// Sets a number box to the value, kept between one and its maximum.
        /// </summary>
        protected static void SetNumber(CalendarNumericUpDown txtNumber, int intValue)
        {
            // Clamps into the range one to Maximum: with Maximum 99, a value of 0 gives 1 and 150
            // gives 99. The lower bound is fixed at one, not read from the box.
            txtNumber.Value = Math.Min(txtNumber.Maximum, Math.Max(decimal.One, intValue));
        }

        /// <summary>
        /// A control of the given width in a row of the pattern controls.
        /// </summary>
        protected static T Sized<T>(T objControl, string strName, int intWidth) where T : Control
        {
            // Only a 4-pixel right margin, so sized controls in a row are spaced evenly.
            objControl.Margin = new Padding(0, 0, 4, 0);
            objControl.Name = strName;
            objControl.Width = intWidth;
            return objControl;
        }

        /// <summary>
        /// A number box from one to <paramref name="intMaximum"/> that starts at one.
        /// </summary>
        protected static CalendarNumericUpDown CreateNumber(string strName, int intMaximum)
        {
            CalendarNumericUpDown txtNumber = Sized(new CalendarNumericUpDown(), strName, 45);
            txtNumber.Maximum = intMaximum;
            txtNumber.Value = 1;
            return txtNumber;
        }

        /// <summary>
        /// An option of a group of its own, so the options do not clear the range options of the
        /// editor around.
        /// </summary>
        protected static RadioButtonEx CreateOption(string strGroupName, string strName, string strText)
        {
            RadioButtonEx optOption = new RadioButtonEx();
            optOption.AutoSize = true;
            optOption.GroupName = strGroupName;
            optOption.Name = strName;
            optOption.Text = strText;
            return optOption;
        }

        /// <summary>
        /// Two options, each before its row, docked at the top; the first option is checked, and
        /// only the row of the checked option can be edited.
        /// </summary>
        protected static TableLayoutPanel CreateOptionTable(RadioButtonEx optFirst, Control pnlFirst, RadioButtonEx optSecond, Control pnlSecond)
        {
            // One handler serves both options: a change to either sets each row's Enabled from its
            // own option, so the rows follow whichever option ends up checked.
            EventHandler objEnableRows = delegate
            {
                pnlFirst.Enabled = optFirst.Checked;
                pnlSecond.Enabled = optSecond.Checked;
            };
            optFirst.CheckedChanged += objEnableRows;
            optSecond.CheckedChanged += objEnableRows;

            TableLayoutPanel tblPattern = new TableLayoutPanel();
            // Layout is suspended while cells and styles are added, then resumed without forcing
            // an immediate layout pass.
            tblPattern.SuspendLayout();
            tblPattern.AutoSize = true;
            tblPattern.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tblPattern.ColumnCount = 2;
            tblPattern.ColumnStyles.Add(new ColumnStyle());
            tblPattern.ColumnStyles.Add(new ColumnStyle());
            // Column 0 holds the options and column 1 their rows, with the first pair in row 0 and
            // the second in row 1.
            tblPattern.Controls.Add(optFirst, 0, 0);
            tblPattern.Controls.Add(pnlFirst, 1, 0);
            tblPattern.Controls.Add(optSecond, 0, 1);
            tblPattern.Controls.Add(pnlSecond, 1, 1);
            tblPattern.Dock = DockStyle.Top;
            tblPattern.Name = "tblPattern";
            tblPattern.RowCount = 2;
            tblPattern.RowStyles.Add(new RowStyle());
            tblPattern.RowStyles.Add(new RowStyle());
            // Checked is set after the handlers are attached, so the change it raises also sets
            // the rows' enabled state.
            optFirst.Checked = true;
            tblPattern.ResumeLayout(false);
            return tblPattern;
        }

        #region Component Designer generated code

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #endregion
    }
}
