using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Base panel for repeat editors; holds the factory, the repeat settings and the start time,
    /// and fills the shared drop-downs.
    /// </summary>
    public class RecurrencePatternControl : CalendarControl
    {
        private RecurrenceInfo m_objRecurrenceInfo;
        private IRecurrencePatternFactory m_objFactory;
        /// <summary>
        /// DateTime.MinValue means no start time has been set.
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

        /// <summary>
        /// Stores both values before raising OnInitialized, so overrides can read RecurrenceInfo
        /// and RecurrencePatternFactory there.
        /// </summary>
        public void Initialize(IRecurrencePatternFactory objFactory, RecurrenceInfo objRecurrenceInfo)
        {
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

        /// <summary>
        /// Derived editors override this; the base version always throws.
        /// </summary>
        public virtual RecurrenceInfo CreateRecurrenceInfo(
            DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
        {
            throw new NotImplementedException("CreateRecurrenceInfo");
        }

        protected void FillWeekdays(WeekdayComboBox objComboBox, DateTime dtCurrentDate)
        {
            objComboBox.Items.Clear();

            // The weekday order follows GetFirstDayOfWeek, so the list starts on that day.
            WeekdayInfo[] arrDamyWeekdays = RecurrencePatternUtility.GetWeekdays(GetFirstDayOfWeek());

            foreach (WeekdayInfo objWeek in arrDamyWeekdays)
            {
                objComboBox.Items.Add(objWeek);
            }

            // Items must be added first, because selecting a value only searches the current
            // items.
            objComboBox.SelectedInfoValue = dtCurrentDate.DayOfWeek;
        }

        protected void FillMonths(MonthComboBox objComboBox, DateTime dtCurrenDate)
        {
            objComboBox.Items.Clear();

            MonthInfo[] arrDamyMonthes = RecurrencePatternUtility.GetMonths();

            foreach (MonthInfo objMonth in arrDamyMonthes)
            {
                objComboBox.Items.Add(objMonth);
            }

            // The month number maps to the enum through a byte cast, so January (1) selects the
            // enum value 1.
            objComboBox.SelectedInfoValue = (ECalendarMonth) (byte) dtCurrenDate.Month;
        }

        protected void FillWeekIndices(WeekIndexComboBox objComboBox, DateTime dtCurrentDate)
        {
            objComboBox.Items.Clear();

            WeekIndexInfo[] arrDamyWeekIndicies = RecurrencePatternUtility.GetWeekIndices();

            for (int i = 0; i < arrDamyWeekIndicies.Length; i++)
            {
                objComboBox.Items.Add(arrDamyWeekIndicies[i]);
            }

            // Selects the week position that RecurrencePatternUtility computes for the given date.
            objComboBox.SelectedInfoValue = RecurrencePatternUtility.GetWeekIndex(dtCurrentDate);
        }

        /// <summary>
        /// The base version ignores both arguments and returns today's date.
        /// </summary>
        public virtual DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
        {
            return DateTime.Today;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // Guards against a second Dispose call releasing the components again.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }

                    // Clears references so the factory and settings are not held after disposal.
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
            pnlRow.WrapContents = false;
            pnlRow.Controls.AddRange(arrControls);
            return pnlRow;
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
