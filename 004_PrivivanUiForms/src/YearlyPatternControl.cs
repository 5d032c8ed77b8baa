using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Calendar;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Editor of a yearly repeat every n years: either a month and day, or a weekday at a week
	/// position of a month (for example the last Monday of May).
	/// </summary>
	public class YearlyPatternControl : RecurrencePatternControl
	{
		private FlowLayoutPanel pnlInterval;
		private CalendarNumericUpDown txtInterval;
		private TableLayoutPanel tblPattern;
		private RadioButtonEx optDayOfMonth;
		private FlowLayoutPanel pnlDayOfMonth;
		private MonthComboBox cboDayOfMonthMonth;
		private CalendarNumericUpDown txtDayOfMonth;
		private RadioButtonEx optDayOfWeek;
		private FlowLayoutPanel pnlDayOfWeek;
		private WeekIndexComboBox cboWeekIndex;
		private WeekdayComboBox cboWeekday;
		private MonthComboBox cboDayOfWeekMonth;

		public YearlyPatternControl()
		{
			InitializeComponent();
		}

		/// <summary>Gets the number of years between two occurrences.</summary>
		[Browsable(false)]
		public int Interval
		{
			get { return (int)txtInterval.Value; }
		}

		/// <summary>
		/// Fills the lists from the start, then shows a stored yearly pattern: a month and day
		/// pattern checks the first option, a weekday pattern the second.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			DateTime dtStart = StartDateTime;
			FillMonths(cboDayOfMonthMonth, dtStart);
			FillMonths(cboDayOfWeekMonth, dtStart);
			FillWeekdays(cboWeekday, dtStart);
			FillWeekIndices(cboWeekIndex, dtStart);
			txtDayOfMonth.Value = Math.Min(txtDayOfMonth.Maximum, Math.Max(decimal.One, dtStart.Day));
			txtInterval.Value = 1;
			optDayOfMonth.Checked = true;

			IRecurrencePattern objPattern = RecurrenceInfo != null ? RecurrenceInfo.Pattern : null;
			if (objPattern == null)
			{
				return;
			}
			IIntervalRecurrencePattern objInterval = objPattern as IIntervalRecurrencePattern;
			switch (objPattern.RecurrencePatternType)
			{
				case ERecurrencePatternType.Yearly:
				{
					IYearlyMovableDayOfMonthRecurrencePattern objDayOfMonth = (IYearlyMovableDayOfMonthRecurrencePattern)objPattern;
					cboDayOfMonthMonth.SelectedInfoValue = objDayOfMonth.Month;
					txtDayOfMonth.Value = Math.Min(txtDayOfMonth.Maximum, Math.Max(decimal.One, objDayOfMonth.DayOfMonth));
					break;
				}
				case ERecurrencePatternType.YearlyMovableMonthlyDayOfWeek:
				{
					IYearlyMovableMonthlyDayOfWeekRecurrencePattern objDayOfWeek = (IYearlyMovableMonthlyDayOfWeekRecurrencePattern)objPattern;
					optDayOfWeek.Checked = true;
					cboDayOfWeekMonth.SelectedInfoValue = objDayOfWeek.Month;
					cboWeekday.SelectedInfoValue = (DayOfWeek)(int)objDayOfWeek.DayOfWeek;
					cboWeekIndex.SelectedInfoValue = objDayOfWeek.WeekIndex;
					break;
				}
				default:
					return;
			}
			if (objInterval != null)
			{
				txtInterval.Value = Math.Min(txtInterval.Maximum, Math.Max(decimal.One, objInterval.Interval));
			}
		}

		public override RecurrenceInfo CreateRecurrenceInfo(DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
		{
			IIntervalRecurrencePattern objPattern;
			if (optDayOfWeek.Checked)
			{
				objPattern = (IIntervalRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.YearlyMovableMonthlyDayOfWeek);
				IYearlyMovableMonthlyDayOfWeekRecurrencePattern objDayOfWeek = (IYearlyMovableMonthlyDayOfWeekRecurrencePattern)objPattern;
				objDayOfWeek.Month = cboDayOfWeekMonth.SelectedInfoValue;
				objDayOfWeek.DayOfWeek = (ECalendarDayOfWeek)(short)cboWeekday.SelectedInfoValue;
				objDayOfWeek.WeekIndex = cboWeekIndex.SelectedInfoValue;
			}
			else
			{
				objPattern = (IIntervalRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.Yearly);
				IYearlyMovableDayOfMonthRecurrencePattern objDayOfMonth = (IYearlyMovableDayOfMonthRecurrencePattern)objPattern;
				objDayOfMonth.Month = cboDayOfMonthMonth.SelectedInfoValue;
				objDayOfMonth.DayOfMonth = (int)txtDayOfMonth.Value;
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
		/// The day <paramref name="intInterval"/> repeat steps of the chosen years after the start.
		/// </summary>
		public override DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
		{
			return dtStartDate.AddYears(intInterval * Interval);
		}

		private void Option_CheckedChanged(object sender, EventArgs e)
		{
			pnlDayOfMonth.Enabled = optDayOfMonth.Checked;
			pnlDayOfWeek.Enabled = optDayOfWeek.Checked;
		}

		private static T Sized<T>(T objControl, string strName, int intWidth) where T : Control
		{
			objControl.Margin = new Padding(0, 0, 4, 0);
			objControl.Name = strName;
			objControl.Width = intWidth;
			return objControl;
		}

		private void InitializeComponent()
		{
			txtInterval = Sized(new CalendarNumericUpDown(), "txtInterval", 45);
			txtInterval.Maximum = 99;
			txtInterval.Value = 1;
			pnlInterval = CreateRow("pnlInterval", CreateLabel("lblEvery", "Recur every"), txtInterval, CreateLabel("lblYears", "year(s)"));
			pnlInterval.Dock = DockStyle.Top;

			optDayOfMonth = new RadioButtonEx();
			optDayOfMonth.AutoSize = true;
			// A group of its own, so the options do not clear the range options of the editor around.
			optDayOfMonth.GroupName = "YearlyPattern";
			optDayOfMonth.Name = "optDayOfMonth";
			optDayOfMonth.Text = "On";
			optDayOfMonth.CheckedChanged += Option_CheckedChanged;
			cboDayOfMonthMonth = Sized(new MonthComboBox(), "cboDayOfMonthMonth", 100);
			txtDayOfMonth = Sized(new CalendarNumericUpDown(), "txtDayOfMonth", 45);
			txtDayOfMonth.Maximum = 31;
			txtDayOfMonth.Value = 1;
			pnlDayOfMonth = CreateRow("pnlDayOfMonth", cboDayOfMonthMonth, txtDayOfMonth);

			optDayOfWeek = new RadioButtonEx();
			optDayOfWeek.AutoSize = true;
			optDayOfWeek.GroupName = "YearlyPattern";
			optDayOfWeek.Name = "optDayOfWeek";
			optDayOfWeek.Text = "On the";
			optDayOfWeek.CheckedChanged += Option_CheckedChanged;
			cboWeekIndex = Sized(new WeekIndexComboBox(), "cboWeekIndex", 80);
			cboWeekday = Sized(new WeekdayComboBox(), "cboWeekday", 100);
			cboDayOfWeekMonth = Sized(new MonthComboBox(), "cboDayOfWeekMonth", 100);
			pnlDayOfWeek = CreateRow("pnlDayOfWeek", cboWeekIndex, cboWeekday, CreateLabel("lblOf", "of"), cboDayOfWeekMonth);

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
			tblPattern.Padding = new Padding(0, 8, 0, 0);
			tblPattern.RowCount = 2;
			tblPattern.RowStyles.Add(new RowStyle());
			tblPattern.RowStyles.Add(new RowStyle());

			Controls.Add(tblPattern);
			Controls.Add(pnlInterval);
			Name = "YearlyPatternControl";
			optDayOfMonth.Checked = true;
			tblPattern.ResumeLayout(false);
			tblPattern.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
