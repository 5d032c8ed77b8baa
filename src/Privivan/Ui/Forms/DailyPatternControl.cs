using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Editor of a daily repeat: every n days.
	/// </summary>
	public class DailyPatternControl : RecurrencePatternControl
	{
		private FlowLayoutPanel pnlInterval;
		private CalendarNumericUpDown txtInterval;

		public DailyPatternControl()
		{
			InitializeComponent();
		}

		/// <summary>Gets the number of days between two occurrences.</summary>
		[Browsable(false)]
		public int Interval
		{
			get { return (int)txtInterval.Value; }
		}

		/// <summary>
		/// Shows the interval of a stored daily pattern; anything else starts at every day.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			IIntervalRecurrencePattern objPattern = RecurrenceInfo != null ? RecurrenceInfo.Pattern as IIntervalRecurrencePattern : null;
			int intInterval = 1;
			if (objPattern != null && objPattern.RecurrencePatternType == ERecurrencePatternType.Daily)
			{
				intInterval = objPattern.Interval;
			}
			SetNumber(txtInterval, intInterval);
		}

		public override RecurrenceInfo CreateRecurrenceInfo(DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
		{
			IIntervalRecurrencePattern objPattern = (IIntervalRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.Daily);
			return CreateRecurrenceInfo(objPattern, Interval, dtStartDateTime, dtEndDateTime, bHasMaxOccurences, intNumberOfOccurences);
		}

		/// <summary>
		/// The day of the occurrence <paramref name="intInterval"/> steps after the start; with
		/// every 2 days, 9 steps from the 1st give the 19th.
		/// </summary>
		public override DateTime GetEndByDate(DateTime dtStartDate, int intInterval)
		{
			return dtStartDate.AddDays((double)intInterval * Interval);
		}

		private void InitializeComponent()
		{
			txtInterval = CreateNumber("txtInterval", 999);
			pnlInterval = CreateRow("pnlInterval", CreateLabel("lblEvery", "Every"), txtInterval, CreateLabel("lblDays", "day(s)"));
			pnlInterval.Dock = DockStyle.Top;
			SuspendLayout();
			Controls.Add(pnlInterval);
			Name = "DailyPatternControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
