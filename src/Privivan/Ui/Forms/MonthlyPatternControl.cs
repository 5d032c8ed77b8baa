/*
 * Edits a monthly repeat through two radio options, each with its own row: a day of the month, or
 * a week position and weekday, and each row has its own month interval box. OnInitialized first
 * sets defaults taken from StartDateTime and then overwrites them from a stored pattern, if there
 * is one. CreateRecurrenceInfo reads only the checked option's row, builds the matching pattern
 * through RecurrencePatternFactory and passes Interval to the inherited overload. GetEndByDate and
 * Interval also follow whichever option is checked.
 */
using System;
using System.ComponentModel;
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
		private CalendarNumericUpDown txtDayOfMonthInterval;
		private RadioButtonEx optDayOfWeek;
		private FlowLayoutPanel pnlDayOfWeek;
		private WeekIndexComboBox cboWeekIndex;
		private WeekdayComboBox cboWeekday;
		private CalendarNumericUpDown txtDayOfWeekInterval;

		public MonthlyPatternControl()
		{
			InitializeComponent();
		}

		/// <summary>Gets the number of months between two occurrences of the chosen option.</summary>
		[Browsable(false)]
		public int Interval
		{
			// Only the checked option's interval box counts; the other one may hold any value.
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
			SetNumber(txtDayOfMonth, dtStart.Day);
			// Defaults come before the stored pattern is read, so a new repeat shows the start's
			// day, every 1 month, with the first option checked.
			txtDayOfMonthInterval.Value = 1;
			txtDayOfWeekInterval.Value = 1;
			optDayOfMonth.Checked = true;

			// Without RecurrenceInfo nothing below matches, and the defaults stay.
			IRecurrencePattern objPattern = RecurrenceInfo != null ? RecurrenceInfo.Pattern : null;
			IMonthlyRecurrencePattern objDayOfMonth = objPattern as IMonthlyRecurrencePattern;
			IMonthlyMovableDayOfWeekRecurrencePattern objDayOfWeek = objPattern as IMonthlyMovableDayOfWeekRecurrencePattern;
			// The day-of-month test comes first, so a pattern that implemented both interfaces
			// would be shown as a day-of-month repeat.
			if (objDayOfMonth != null)
			{
				SetNumber(txtDayOfMonth, objDayOfMonth.DayOfMonth);
				SetNumber(txtDayOfMonthInterval, objDayOfMonth.Interval);
			}
			else if (objDayOfWeek != null)
			{
				optDayOfWeek.Checked = true;
				cboWeekday.SelectedInfoValue = (DayOfWeek)(int)objDayOfWeek.DayOfWeek;
				cboWeekIndex.SelectedInfoValue = objDayOfWeek.WeekIndex;
				// The weekday pattern's interval is read only if it also implements the interval
				// interface; otherwise the box keeps 1.
				IIntervalRecurrencePattern objInterval = objPattern as IIntervalRecurrencePattern;
				if (objInterval != null)
				{
					SetNumber(txtDayOfWeekInterval, objInterval.Interval);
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
			return CreateRecurrenceInfo(objPattern, Interval, dtStartDateTime, dtEndDateTime, bHasMaxOccurences, intNumberOfOccurences);
		}

		/// <summary>
		/// The day <paramref name="intInterval"/> repeat steps of the chosen months after the start.
		/// </summary>
		public override DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
		{
			// AddMonths clamps to the last day of the target month: a start on 31 January with one
			// step of one month gives 28 or 29 February. With 3 steps of 2 months it adds 6
			// months.
			return dtStartDate.AddMonths(intInterval * Interval);
		}

		/// <summary>
		/// Builds both option rows first, then puts them into the option table and adds it inside
		/// one SuspendLayout and ResumeLayout pass.
		/// </summary>
		private void InitializeComponent()
		{
			optDayOfMonth = CreateOption("MonthlyPattern", "optDayOfMonth", "Day");
			txtDayOfMonth = CreateNumber("txtDayOfMonth", 31);
			txtDayOfMonthInterval = CreateNumber("txtDayOfMonthInterval", 99);
			pnlDayOfMonth = CreateRow("pnlDayOfMonth", txtDayOfMonth, CreateLabel("lblDayOfMonthEvery", "of every"), txtDayOfMonthInterval, CreateLabel("lblDayOfMonthMonths", "month(s)"));

			optDayOfWeek = CreateOption("MonthlyPattern", "optDayOfWeek", "The");
			cboWeekIndex = Sized(new WeekIndexComboBox(), "cboWeekIndex", 80);
			cboWeekday = Sized(new WeekdayComboBox(), "cboWeekday", 100);
			txtDayOfWeekInterval = CreateNumber("txtDayOfWeekInterval", 99);
			pnlDayOfWeek = CreateRow("pnlDayOfWeek", cboWeekIndex, cboWeekday, CreateLabel("lblDayOfWeekEvery", "of every"), txtDayOfWeekInterval, CreateLabel("lblDayOfWeekMonths", "month(s)"));

			SuspendLayout();
			tblPattern = CreateOptionTable(optDayOfMonth, pnlDayOfMonth, optDayOfWeek, pnlDayOfWeek);
			Controls.Add(tblPattern);
			Name = "MonthlyPatternControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
