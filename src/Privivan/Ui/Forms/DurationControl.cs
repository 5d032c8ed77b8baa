using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Privivan.Calendar;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Edits a duration as a number and a time unit ("90 minutes", "2 days"). A duration shorter
	/// than <see cref="MinimumDuration"/> is raised to it when the control is validated.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	[DefaultBindingProperty("Value")]
	public class DurationControl : UserControl
	{
		#region Fields

		/// <summary>
		/// The units offered, in the order of the unit list.
		/// </summary>
		private static readonly ETimeUnit[] s_arrUnits = new ETimeUnit[]
		{
			ETimeUnit.Minutes,
			ETimeUnit.Hours,
			ETimeUnit.Days,
			ETimeUnit.Weeks
		};

		private readonly NumericUpDown m_numValue;
		private readonly ComboBox m_cmbUnit;
		private TimeSpan m_tsMinimumDuration = TimeSpan.Zero;
		private bool m_bIsUpdating;
		private bool m_bHasValue;

		#endregion

		#region Events

		[field: NonSerialized]
		public event EventHandler ValueChanged;

		#endregion

		public DurationControl()
		{
			m_numValue = new NumericUpDown
			{
				Minimum = 0,
				Maximum = 99999,
				Width = 70,
				Dock = DockStyle.Left
			};
			m_cmbUnit = new ComboBox
			{
				DropDownStyle = ComboBoxStyle.DropDownList,
				Dock = DockStyle.Fill
			};
			foreach (ETimeUnit intUnit in s_arrUnits)
			{
				m_cmbUnit.Items.Add(DurationUtility.GetTimeUnitName(intUnit, 2, CultureInfo.CurrentUICulture));
			}
			m_cmbUnit.SelectedIndex = 0;
			m_numValue.ValueChanged += new EventHandler(Part_ValueChanged);
			m_cmbUnit.SelectedIndexChanged += new EventHandler(Part_ValueChanged);

			Controls.Add(m_cmbUnit);
			Controls.Add(m_numValue);
			Height = m_cmbUnit.PreferredHeight;
		}

		#region Properties

		/// <summary>
		/// The duration shown; null until one is set or entered, and after null is set.
		/// </summary>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DurationInfo Value
		{
			get
			{
				if (m_bHasValue == false)
				{
					return null;
				}
				return new DurationInfo((double)m_numValue.Value, s_arrUnits[Math.Max(0, m_cmbUnit.SelectedIndex)]);
			}
			set
			{
				if (value == null)
				{
					SetParts(0, ETimeUnit.Minutes, false);
				}
				else
				{
					SetParts(value.Value, value.TimeUnit, true);
				}
			}
		}

		/// <summary>
		/// The shortest duration the control accepts.
		/// </summary>
		public TimeSpan MinimumDuration
		{
			get { return m_tsMinimumDuration; }
			set { m_tsMinimumDuration = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the span in the largest unit it is a whole number of (minutes otherwise); a
		/// negative span leaves the control empty.
		/// </summary>
		public void SetDuration(TimeSpan tsDuration)
		{
			DurationInfo objDuration = DurationInfo.ToDuration(tsDuration, EDurationMode.Exact)
				?? DurationInfo.ToDuration(tsDuration, EDurationMode.Round);
			Value = objDuration;
		}

		/// <summary>
		/// Shows the time from start to end.
		/// </summary>
		public void SetDuration(DateTime dtStart, DateTime dtEnd)
		{
			SetDuration(dtEnd - dtStart);
		}

		#endregion

		#region Internals

		private void SetParts(double dblValue, ETimeUnit intUnit, bool bHasValue)
		{
			m_bHasValue = bHasValue;
			int intIndex = Array.IndexOf(s_arrUnits, intUnit);
			if (intIndex < 0)
			{
				// Units the list lacks (months, years) are shown in days.
				dblValue = DurationUtility.ToTimeSpan(dblValue, intUnit).TotalDays;
				intIndex = Array.IndexOf(s_arrUnits, ETimeUnit.Days);
			}
			m_bIsUpdating = true;
			try
			{
				m_numValue.Value = Math.Min(m_numValue.Maximum, Math.Max(m_numValue.Minimum, (decimal)dblValue));
				m_cmbUnit.SelectedIndex = intIndex;
			}
			finally
			{
				m_bIsUpdating = false;
			}
			OnValueChanged(EventArgs.Empty);
		}

		private void Part_ValueChanged(object sender, EventArgs e)
		{
			if (m_bIsUpdating == false)
			{
				// An entry by the user makes the shown duration the value.
				m_bHasValue = true;
				OnValueChanged(EventArgs.Empty);
			}
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler objHandler = ValueChanged;
			if (objHandler != null)
			{
				objHandler(this, e);
			}
		}

		/// <summary>
		/// Raises a duration below the minimum to the minimum before the value is taken; an empty
		/// control stays empty.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			DurationInfo objValue = Value;
			if (objValue != null && objValue.TimeSpan < m_tsMinimumDuration)
			{
				SetDuration(m_tsMinimumDuration);
			}
			base.OnValidating(e);
		}

		#endregion
	}
}
