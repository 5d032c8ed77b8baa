using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Calendar;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Editor of a monthly repeat: either a day of the month, or a weekday at a week position
	/// (for example the second Tuesday), every n months.
	/// </summary>
	public class MonthlyPatternControl : RecurrencePatternControl
	{
		private TableLayoutPanel tblPattern;
		private RadioButtonEx optDayOfMonth;
		private FlowLayoutPanel pnlDayOfMonth;
		private CalendarNumericUpDown txtDayOfMonth;
		private Label lblDayOfMonthEvery;
		private CalendarNumericUpDown txtDayOfMonthInterval;
		private Label lblDayOfMonthMonths;
		private RadioButtonEx optDayOfWeek;
		private FlowLayoutPanel pnlDayOfWeek;
		private WeekIndexComboBox cboWeekIndex;
		private WeekdayComboBox cboWeekday;
		private Label lblDayOfWeekEvery;
		private CalendarNumericUpDown txtDayOfWeekInterval;
		private Label lblDayOfWeekMonths;

		public MonthlyPatternControl()
		{
			InitializeComponent();
		}

		/// <summary>Gets the number of months between two occurrences of the chosen option.</summary>
		[Browsable(false)]
		public int Interval
		{
			get { return (int)(optDayOfWeek.Checked ? txtDayOfWeekInterval.Value : txtDayOfMonthInterval.Value); }
		}

		/// <summary>
		/// Fills the lists from the start, then shows a stored monthly pattern: a day of month
		/// pattern checks the first option, a weekday pattern the second.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			DateTime dtStart = StartDateTime;
			FillWeekdays(cboWeekday, dtStart);
			FillWeekIndices(cboWeekIndex, dtStart);
			txtDayOfMonth.Value = Math.Min(txtDayOfMonth.Maximum, Math.Max(decimal.One, dtStart.Day));
			txtDayOfMonthInterval.Value = 1;
			txtDayOfWeekInterval.Value = 1;
			optDayOfMonth.Checked = true;

			IRecurrencePattern objPattern = RecurrenceInfo != null ? RecurrenceInfo.Pattern : null;
			IMonthlyRecurrencePattern objDayOfMonth = objPattern as IMonthlyRecurrencePattern;
			IMonthlyMovableDayOfWeekRecurrencePattern objDayOfWeek = objPattern as IMonthlyMovableDayOfWeekRecurrencePattern;
			if (objDayOfMonth != null)
			{
				txtDayOfMonth.Value = Math.Min(txtDayOfMonth.Maximum, Math.Max(decimal.One, objDayOfMonth.DayOfMonth));
				txtDayOfMonthInterval.Value = Math.Min(txtDayOfMonthInterval.Maximum, Math.Max(decimal.One, objDayOfMonth.Interval));
			}
			else if (objDayOfWeek != null)
			{
				optDayOfWeek.Checked = true;
				cboWeekday.SelectedInfoValue = (DayOfWeek)(int)objDayOfWeek.DayOfWeek;
				cboWeekIndex.SelectedInfoValue = objDayOfWeek.WeekIndex;
				IIntervalRecurrencePattern objInterval = objPattern as IIntervalRecurrencePattern;
				if (objInterval != null)
				{
					txtDayOfWeekInterval.Value = Math.Min(txtDayOfWeekInterval.Maximum, Math.Max(decimal.One, objInterval.Interval));
				}
			}
		}

		public override RecurrenceInfo CreateRecurrenceInfo(DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
		{
			IIntervalRecurrencePattern objPattern;
			if (optDayOfWeek.Checked)
			{
				objPattern = (IIntervalRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.MonthlyMovableDayOfWeek);
				IMonthlyMovableDayOfWeekRecurrencePattern objDayOfWeek = (IMonthlyMovableDayOfWeekRecurrencePattern)objPattern;
				objDayOfWeek.DayOfWeek = (ECalendarDayOfWeek)(short)cboWeekday.SelectedInfoValue;
				objDayOfWeek.WeekIndex = cboWeekIndex.SelectedInfoValue;
			}
			else
			{
				objPattern = (IIntervalRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.Monthly);
				((IMonthlyRecurrencePattern)objPattern).DayOfMonth = (int)txtDayOfMonth.Value;
			}
			objPattern.Interval = Interval;
			objPattern.HasMaxOccurences = bHasMaxOccurences;
			if (bHasMaxOccurences)
			{
				objPattern.NumberOfOccurrences = intNumberOfOccurences;
			}
			return new RecurrenceInfo(objPattern, dtStartDateTime, dtEndDateTime);
		}

		/// <summary>
		/// The day <paramref name="intInterval"/> repeat steps of the chosen months after the start.
		/// </summary>
		public override DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
		{
			return dtStartDate.AddMonths(intInterval * Interval);
		}

		private void Option_CheckedChanged(object sender, EventArgs e)
		{
			// Only the row of the checked option can be edited.
			pnlDayOfMonth.Enabled = optDayOfMonth.Checked;
			pnlDayOfWeek.Enabled = optDayOfWeek.Checked;
		}

		private static CalendarNumericUpDown CreateNumber(string strName, int intMaximum)
		{
			CalendarNumericUpDown txtNumber = new CalendarNumericUpDown();
			txtNumber.Margin = new Padding(0, 0, 4, 0);
			txtNumber.Maximum = intMaximum;
			txtNumber.Name = strName;
			txtNumber.Size = new Size(45, 20);
			txtNumber.Value = 1;
			return txtNumber;
		}

		private void InitializeComponent()
		{
			optDayOfMonth = new RadioButtonEx();
			optDayOfMonth.AutoSize = true;
			// A group of its own, so the options do not clear the range options of the editor around.
			optDayOfMonth.GroupName = "MonthlyPattern";
			optDayOfMonth.Name = "optDayOfMonth";
			optDayOfMonth.Text = "Day";
			optDayOfMonth.CheckedChanged += Option_CheckedChanged;
			txtDayOfMonth = CreateNumber("txtDayOfMonth", 31);
			lblDayOfMonthEvery = CreateLabel("lblDayOfMonthEvery", "of every");
			txtDayOfMonthInterval = CreateNumber("txtDayOfMonthInterval", 99);
			lblDayOfMonthMonths = CreateLabel("lblDayOfMonthMonths", "month(s)");
			pnlDayOfMonth = CreateRow("pnlDayOfMonth", txtDayOfMonth, lblDayOfMonthEvery, txtDayOfMonthInterval, lblDayOfMonthMonths);

			optDayOfWeek = new RadioButtonEx();
			optDayOfWeek.AutoSize = true;
			optDayOfWeek.GroupName = "MonthlyPattern";
			optDayOfWeek.Name = "optDayOfWeek";
			optDayOfWeek.Text = "The";
			optDayOfWeek.CheckedChanged += Option_CheckedChanged;
			cboWeekIndex = new WeekIndexComboBox();
			cboWeekIndex.Margin = new Padding(0, 0, 4, 0);
			cboWeekIndex.Name = "cboWeekIndex";
			cboWeekIndex.Size = new Size(80, 21);
			cboWeekday = new WeekdayComboBox();
			cboWeekday.Margin = new Padding(0, 0, 4, 0);
			cboWeekday.Name = "cboWeekday";
			cboWeekday.Size = new Size(100, 21);
			lblDayOfWeekEvery = CreateLabel("lblDayOfWeekEvery", "of every");
			txtDayOfWeekInterval = CreateNumber("txtDayOfWeekInterval", 99);
			lblDayOfWeekMonths = CreateLabel("lblDayOfWeekMonths", "month(s)");
			pnlDayOfWeek = CreateRow("pnlDayOfWeek", cboWeekIndex, cboWeekday, lblDayOfWeekEvery, txtDayOfWeekInterval, lblDayOfWeekMonths);

			tblPattern = new TableLayoutPanel();
			tblPattern.SuspendLayout();
			SuspendLayout();
			tblPattern.AutoSize = true;
			tblPattern.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tblPattern.ColumnCount = 2;
			tblPattern.ColumnStyles.Add(new ColumnStyle());
			tblPattern.ColumnStyles.Add(new ColumnStyle());
			tblPattern.Controls.Add(optDayOfMonth, 0, 0);
			tblPattern.Controls.Add(pnlDayOfMonth, 1, 0);
			tblPattern.Controls.Add(optDayOfWeek, 0, 1);
			tblPattern.Controls.Add(pnlDayOfWeek, 1, 1);
			tblPattern.Dock = DockStyle.Top;
			tblPattern.Name = "tblPattern";
			tblPattern.RowCount = 2;
			tblPattern.RowStyles.Add(new RowStyle());
			tblPattern.RowStyles.Add(new RowStyle());

			Controls.Add(tblPattern);
			Name = "MonthlyPatternControl";
			optDayOfMonth.Checked = true;
			tblPattern.ResumeLayout(false);
			tblPattern.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
