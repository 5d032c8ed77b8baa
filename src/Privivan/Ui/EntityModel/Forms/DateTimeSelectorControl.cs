using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
	/// <summary>
	/// Selects a date and time that may be left empty (the check box is cleared) and may have a
	/// lower bound. Its height is fixed, so the designer offers no sizing handles.
	/// </summary>
	[Designer(typeof(DateTimeSelectorControlDesigner))]
	[DefaultEvent("ValueChanged")]
	[DefaultBindingProperty("Value")]
	public class DateTimeSelectorControl : UiServiceControl
	{
		#region Fields

		private readonly DateTimePicker m_objPicker;
		private DateTime? m_dtMinimumValue;

		#endregion

		#region Events

		[field: NonSerialized]
		public event EventHandler ValueChanged;

		#endregion

		public DateTimeSelectorControl()
		{
			m_objPicker = new DateTimePicker
			{
				Format = DateTimePickerFormat.Custom,
				ShowCheckBox = true,
				Checked = false,
				Dock = DockStyle.Fill
			};
			m_objPicker.CustomFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			m_objPicker.ValueChanged += new EventHandler(Picker_ValueChanged);
			Controls.Add(m_objPicker);
			Height = m_objPicker.PreferredHeight;
		}

		#region Properties

		/// <summary>
		/// The selected date and time, or null when the check box is cleared.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(null)]
		public DateTime? Value
		{
			get { return m_objPicker.Checked ? (DateTime?)m_objPicker.Value : null; }
			set
			{
				if (value != Value)
				{
					if (value.HasValue)
					{
						m_objPicker.Value = ClampToPicker(value.Value);
						m_objPicker.Checked = true;
					}
					else
					{
						m_objPicker.Checked = false;
					}
					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The date and time shown, also while the check box is cleared.
		/// </summary>
		[Browsable(false)]
		public DateTime DateTimeValue
		{
			get { return m_objPicker.Value; }
		}

		/// <summary>
		/// True when a value is selected and it is not before <see cref="MinimumValue"/>.
		/// </summary>
		[Browsable(false)]
		public bool IsValid
		{
			get
			{
				DateTime? dtValue = Value;
				return dtValue.HasValue && (m_dtMinimumValue.HasValue == false || dtValue.Value >= m_dtMinimumValue.Value);
			}
		}

		/// <summary>
		/// The earliest value accepted, or null for none.
		/// </summary>
		[DefaultValue(null)]
		public DateTime? MinimumValue
		{
			get { return m_dtMinimumValue; }
			set { m_dtMinimumValue = value; }
		}

		#endregion

		#region Internals

		private static DateTime ClampToPicker(DateTime dtValue)
		{
			if (dtValue < DateTimePicker.MinimumDateTime)
			{
				return DateTimePicker.MinimumDateTime;
			}
			if (dtValue > DateTimePicker.MaximumDateTime)
			{
				return DateTimePicker.MaximumDateTime;
			}
			return dtValue;
		}

		private void Picker_ValueChanged(object sender, EventArgs e)
		{
			OnValueChanged(EventArgs.Empty);
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler objHandler = ValueChanged;
			if (objHandler != null)
			{
				objHandler(this, e);
			}
		}

		#endregion
	}
}
