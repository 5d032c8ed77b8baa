using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Calendar;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Base of the calendar panels: a container with a border of its own and the first day of the
	/// week its lists and grids start on.
	/// </summary>
	public class CalendarControl : DisposableUserControl, ISupportInitialize
	{
		private const int WS_BORDER = 0x00800000;
		private const int WS_EX_CLIENTEDGE = 0x00000200;

		private BorderStyle m_intBorderStyle = BorderStyle.None;
		private Day m_intFirstDayOfWeek = Day.Default;

		public CalendarControl()
		{
		}

		/// <summary>
		/// Gets or sets the border drawn around the control.
		/// </summary>
		[DefaultValue(BorderStyle.None)]
		[Category("Appearance")]
		public BorderStyle BorderStyle
		{
			get
			{
				return m_intBorderStyle;
			}
			set
			{
				if (!Enum.IsDefined(typeof(BorderStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
				}
				if (value != m_intBorderStyle)
				{
					m_intBorderStyle = value;
					// The border is a window style, so the window is re-created to show it.
					UpdateStyles();
				}
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams objParams = base.CreateParams;
				objParams.ExStyle &= ~WS_EX_CLIENTEDGE;
				objParams.Style &= ~WS_BORDER;
				switch (m_intBorderStyle)
				{
					case BorderStyle.Fixed3D:
						objParams.ExStyle |= WS_EX_CLIENTEDGE;
						break;
					case BorderStyle.FixedSingle:
						objParams.Style |= WS_BORDER;
						break;
				}
				return objParams;
			}
		}

		/// <summary>
		/// Gets or sets the first day of the week; <see cref="Day.Default"/> takes the one of the
		/// calendar culture.
		/// </summary>
		[DefaultValue(Day.Default)]
		[Category("Behavior")]
		public Day FirstDayOfWeek
		{
			get
			{
				return m_intFirstDayOfWeek;
			}
			set
			{
				if (value != m_intFirstDayOfWeek)
				{
					m_intFirstDayOfWeek = value;
					OnFirstDayOfWeekChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the first day of the week as <see cref="DayOfWeek"/>, resolving
		/// <see cref="Day.Default"/> through the calendar culture.
		/// </summary>
		public DayOfWeek GetFirstDayOfWeek()
		{
			return CalendarUtility.GetFirstDayOfWeek(m_intFirstDayOfWeek);
		}

		/// <summary>Called when <see cref="FirstDayOfWeek"/> changed; repaints the control.</summary>
		protected virtual void OnFirstDayOfWeekChanged(EventArgs e)
		{
			Invalidate();
		}
	}
}
