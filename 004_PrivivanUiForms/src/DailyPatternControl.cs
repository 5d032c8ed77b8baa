using System;
using System.ComponentModel;
using System.Drawing;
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
		private Label lblEvery;
		private CalendarNumericUpDown txtInterval;
		private Label lblDays;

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
			txtInterval.Value = Math.Max(decimal.One, Math.Min(txtInterval.Maximum, intInterval));
		}

		public override RecurrenceInfo CreateRecurrenceInfo(DateTime dtStartDateTime, DateTime? dtEndDateTime, bool bHasMaxOccurences, int intNumberOfOccurences)
		{
			IIntervalRecurrencePattern objPattern = (IIntervalRecurrencePattern)RecurrencePatternFactory.CreateRecurrencePattern(ERecurrencePatternType.Daily);
			objPattern.Interval = Interval;
			objPattern.HasMaxOccurences = bHasMaxOccurences;
			if (bHasMaxOccurences)
			{
				objPattern.NumberOfOccurrences = intNumberOfOccurences;
			}
			return new RecurrenceInfo(objPattern, dtStartDateTime, dtEndDateTime);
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
			pnlInterval = new FlowLayoutPanel();
			lblEvery = new Label();
			txtInterval = new CalendarNumericUpDown();
			lblDays = new Label();
			((ISupportInitialize)txtInterval).BeginInit();
			pnlInterval.SuspendLayout();
			SuspendLayout();
			//
			// lblEvery
			//
			lblEvery.AutoSize = true;
			lblEvery.Margin = new Padding(0, 3, 4, 0);
			lblEvery.Name = "lblEvery";
			lblEvery.Text = "Every";
			//
			// txtInterval
			//
			txtInterval.Margin = new Padding(0, 0, 4, 0);
			txtInterval.Maximum = 999;
			txtInterval.Name = "txtInterval";
			txtInterval.Size = new Size(50, 20);
			txtInterval.TabIndex = 0;
			txtInterval.Value = 1;
			//
			// lblDays
			//
			lblDays.AutoSize = true;
			lblDays.Margin = new Padding(0, 3, 0, 0);
			lblDays.Name = "lblDays";
			lblDays.Text = "day(s)";
			//
			// pnlInterval
			//
			pnlInterval.AutoSize = true;
			pnlInterval.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			pnlInterval.Controls.Add(lblEvery);
			pnlInterval.Controls.Add(txtInterval);
			pnlInterval.Controls.Add(lblDays);
			pnlInterval.Dock = DockStyle.Top;
			pnlInterval.Name = "pnlInterval";
			pnlInterval.WrapContents = false;
			//
			// DailyPatternControl
			//
			Controls.Add(pnlInterval);
			Name = "DailyPatternControl";
			((ISupportInitialize)txtInterval).EndInit();
			pnlInterval.ResumeLayout(false);
			pnlInterval.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
