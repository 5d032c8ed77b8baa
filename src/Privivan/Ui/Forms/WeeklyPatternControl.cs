using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Calendar;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Editor of a weekly repeat: every n weeks on the ticked weekdays, listed from the first day
	/// of the week.
	/// </summary>
	public class WeeklyPatternControl : RecurrencePatternControl
	{
		private FlowLayoutPanel pnlInterval;
		private CalendarNumericUpDown txtInterval;
		private FlowLayoutPanel pnlWeekdays;

		public WeeklyPatternControl()
		{
			InitializeComponent();
		}

		/// <summary>Gets the number of weeks between two occurrences.</summary>
		[Browsable(false)]
		public int Interval
		{
			get { return (int)txtInterval.Value; }
		}

		/// <summary>
		/// Gets the ticked weekdays as flags.
		/// </summary>
		[Browsable(false)]
		public ECalendarDaysOfTheWeek DaysOfTheWeek
		{
			get
			{
				ECalendarDaysOfTheWeek intDays = ECalendarDaysOfTheWeek.None;
				foreach (Control objControl in pnlWeekdays.Controls)
				{
					WeekdayCheckBox chkDay = objControl as WeekdayCheckBox;
					if (chkDay != null && chkDay.Checked)
					{
						intDays |= ToFlag(chkDay.DayOfWeek);
					}
				}
				return intDays;
			}
		}

		private static ECalendarDaysOfTheWeek ToFlag(DayOfWeek intDay)
		{
			// Sunday is the lowest bit, as DayOfWeek counts from Sunday.
			return (ECalendarDaysOfTheWeek)(1 << (int)intDay);
		}

		/// <summary>
		/// Lists the weekdays from the first day of the week and ticks those of a stored weekly
		/// pattern; anything else ticks the weekday of the start.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			IWeeklyRecurrencePattern objPattern = RecurrenceInfo != null ? RecurrenceInfo.Pattern as IWeeklyRecurrencePattern : null;
			int intInterval = 1;
			ECalendarDaysOfTheWeek intDays = ToFlag(StartDateTime.DayOfWeek);
			if (objPattern != null)
			{
				intInterval = objPattern.Interval;
				intDays = objPattern.DaysOfTheWeek;
			}
			SetNumber(txtInterval, intInterval);

			pnlWeekdays.SuspendLayout();
			try
			{
				while (pnlWeekdays.Controls.Count > 0)
				{
					Control objOld = pnlWeekdays.Controls[0];
					pnlWeekdays.Controls.RemoveAt(0);
					objOld.Dispose();
				}
				foreach (WeekdayInfo objDay in RecurrencePatternUtility.GetWeekdays(GetFirstDayOfWeek()))
				{
					WeekdayCheckBox chkDay = new WeekdayCheckBox();
					chkDay.AutoSize = true;
					chkDay.DayOfWeek = objDay.Value;
					chkDay.Text = objDay.DisplayName;
					chkDay.Checked = (intDays & ToFlag(objDay.Value)) != ECalendarDaysOfTheWeek.None;
					pnlWeekdays.Controls.Add(chkDay);
				}
			}
			finally
			{
				pnlWeekdays.ResumeLayout(true);
			}
		}

		/// <summary>
		/// With no weekday ticked the weekday of the start is taken, since a weekly repeat needs
		/// at least one.
		/// </summary>
		public override RecurrenceInfo CreateRecurrenceInfo(DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
		{
			IWeeklyRecurrencePattern objPattern = (IWeeklyRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.Weekly);
			ECalendarDaysOfTheWeek intDays = DaysOfTheWeek;
			if (intDays == ECalendarDaysOfTheWeek.None)
			{
				intDays = ToFlag(dtStartDateTime.DayOfWeek);
			}
			objPattern.DaysOfTheWeek = intDays;
			return CreateRecurrenceInfo(objPattern, Interval, dtStartDateTime, dtEndDateTime, bHasMaxOccurences, intNumberOfOccurences);
		}

		/// <summary>
		/// The day <paramref name="intInterval"/> repeat steps of the chosen weeks after the start.
		/// </summary>
		public override DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
		{
			return dtStartDate.AddDays(7.0 * intInterval * Interval);
		}

		private void InitializeComponent()
		{
			txtInterval = CreateNumber("txtInterval", 99);
			pnlInterval = CreateRow("pnlInterval", CreateLabel("lblEvery", "Recur every"), txtInterval, CreateLabel("lblWeeks", "week(s) on:"));
			pnlInterval.Dock = DockStyle.Top;
			pnlWeekdays = new FlowLayoutPanel();
			pnlWeekdays.AutoSize = true;
			pnlWeekdays.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			pnlWeekdays.Dock = DockStyle.Top;
			pnlWeekdays.Name = "pnlWeekdays";
			pnlWeekdays.Padding = new Padding(0, 8, 0, 0);
			pnlWeekdays.TabIndex = 1;
			SuspendLayout();
			Controls.Add(pnlWeekdays);
			Controls.Add(pnlInterval);
			Name = "WeeklyPatternControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
