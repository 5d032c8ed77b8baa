/*
 * Edits a yearly repeat every n years, with one interval box shared by two radio options: a month
 * and day, or a week position, weekday and month. OnInitialized sets defaults from StartDateTime,
 * then uses the stored pattern's RecurrencePatternType to pick which option to check and fill.
 * CreateRecurrenceInfo builds the pattern of the checked option through RecurrencePatternFactory
 * and passes Interval to the inherited overload, and GetEndByDate uses the same Interval.
 */
using System;
using System.ComponentModel;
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
			// Both options share this single box, unlike the monthly editor's separate boxes.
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
			// Both month lists and the weekday and week position lists are filled from the start
			// date before any stored pattern is applied.
			FillMonths(cboDayOfMonthMonth, dtStart);
			FillMonths(cboDayOfWeekMonth, dtStart);
			FillWeekdays(cboWeekday, dtStart);
			FillWeekIndices(cboWeekIndex, dtStart);
			SetNumber(txtDayOfMonth, dtStart.Day);
			// Defaults: the start's day, every 1 year, first option checked.
			txtInterval.Value = 1;
			optDayOfMonth.Checked = true;

			IRecurrencePattern objPattern = RecurrenceInfo != null ? RecurrenceInfo.Pattern : null;
			// With no stored pattern the defaults stay as set above.
			if (objPattern == null)
			{
				return;
			}
			// Taken before the switch, but applied only after a matching case.
			IIntervalRecurrencePattern objInterval = objPattern as IIntervalRecurrencePattern;
			// Dispatches on the type value, then casts, so a pattern whose type value and
			// interface disagree throws InvalidCastException.
			switch (objPattern.RecurrencePatternType)
			{
				case ERecurrencePatternType.Yearly:
				{
					IYearlyMovableDayOfMonthRecurrencePattern objDayOfMonth = (IYearlyMovableDayOfMonthRecurrencePattern)objPattern;
					cboDayOfMonthMonth.SelectedInfoValue = objDayOfMonth.Month;
					SetNumber(txtDayOfMonth, objDayOfMonth.DayOfMonth);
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
					// An unknown type returns before the interval step, so the box keeps 1 and the
					// first option stays checked.
					return;
			}
			if (objInterval != null)
			{
				SetNumber(txtInterval, objInterval.Interval);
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
			return CreateRecurrenceInfo(objPattern, Interval, dtStartDateTime, dtEndDateTime, bHasMaxOccurences, intNumberOfOccurences);
		}

		/// <summary>
		/// The day <paramref name="intInterval"/> repeat steps of the chosen years after the start.
		/// </summary>
		public override DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
		{
			// For example, 3 steps at an interval of 2 give AddYears(6); a start on 29 February
			// lands on 28 February when the target year is not a leap year.
			return dtStartDate.AddYears(intInterval * Interval);
		}

		/// <summary>
		/// The interval row is docked to the top, and the option table gets an 8 pixel top padding;
		/// both are added to the control inside one SuspendLayout and ResumeLayout pass.
		/// </summary>
		private void InitializeComponent()
		{
			txtInterval = CreateNumber("txtInterval", 99);
			pnlInterval = CreateRow("pnlInterval", CreateLabel("lblEvery", "Recur every"), txtInterval, CreateLabel("lblYears", "year(s)"));
			pnlInterval.Dock = DockStyle.Top;

			optDayOfMonth = CreateOption("YearlyPattern", "optDayOfMonth", "On");
			cboDayOfMonthMonth = Sized(new MonthComboBox(), "cboDayOfMonthMonth", 100);
			txtDayOfMonth = CreateNumber("txtDayOfMonth", 31);
			pnlDayOfMonth = CreateRow("pnlDayOfMonth", cboDayOfMonthMonth, txtDayOfMonth);

			optDayOfWeek = CreateOption("YearlyPattern", "optDayOfWeek", "On the");
			cboWeekIndex = Sized(new WeekIndexComboBox(), "cboWeekIndex", 80);
			cboWeekday = Sized(new WeekdayComboBox(), "cboWeekday", 100);
			cboDayOfWeekMonth = Sized(new MonthComboBox(), "cboDayOfWeekMonth", 100);
			pnlDayOfWeek = CreateRow("pnlDayOfWeek", cboWeekIndex, cboWeekday, CreateLabel("lblOf", "of"), cboDayOfWeekMonth);

			SuspendLayout();
			tblPattern = CreateOptionTable(optDayOfMonth, pnlDayOfMonth, optDayOfWeek, pnlDayOfWeek);
			tblPattern.Padding = new Padding(0, 8, 0, 0);
			Controls.Add(tblPattern);
			Controls.Add(pnlInterval);
			Name = "YearlyPatternControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
