/*
 * Holds a date-time as two separately edited parts, a date and a time of day, and exposes their
 * sum as DateTimeValue. It also carries an optional Minimum and Maximum, which it reports as a
 * date-time range through IDateTimeRangeProvider. Setting DateTimeValue or calling Clear writes
 * Date and Time through TypeDescriptor property descriptors rather than straight to the
 * properties, the path a property grid uses.
 */
using System;
using System.ComponentModel;
using Privivan.Globalization;
using Privivan.Globalization.Design;
using Privivan.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

namespace Privivan.Ui.EntityModel.Forms
{
	public sealed class DateTimeWrapper : IDateTimeRangeProvider
	{
		public DateTimeWrapper()
		{
		}

		public DateTimeWrapper(DateTime dtValue)
		{
			this.DateTimeValue = dtValue;
		}

		/// <summary>
		/// A null value leaves Date and Time at their defaults, and Maximum stays unset.
		/// </summary>
		public DateTimeWrapper(DateTime? dtValue, DateTime? dtMinimum)
		{
			if (dtValue != null)
				this.DateTimeValue = dtValue.Value;

			this.Minimum = dtMinimum;
		}

		[Obfuscation ( Exclude = true )]
		[TypeConverter(typeof(ShortDateConverter))]
		[DateTimeRange(DateTimePropertyName="DateTimeValue")]
		[Editor(typeof(NullableDateTimeEditor), typeof(UITypeEditor))]
		public DateTime Date
		{
			get;
			set;
		}

		[Obfuscation(Exclude = true)]
		[TypeConverter(typeof(TimeConverter))]
		[DateTimeRange(DateTimePropertyName = "DateTimeValue")]
		[Editor(typeof(TimeEditor), typeof(UITypeEditor))]
		public Time Time
		{
			get;
			set;
		}

		[Obfuscation(Exclude = true, Feature = "renaming")]
		[Bindable(false)]
		public DateTime DateTimeValue
		{
			// The getter drops any time of day held in Date. For example, Date at 08:00 with a
			// Time of 14:30 gives that day at 14:30.
			get { return this.Date.Date.Add(this.Time.TimeSpan); }
			set
			{
				// Equal values skip both descriptor writes.
				if (value != this.DateTimeValue)
				{
					var propertyDescriptors = TypeDescriptor.GetProperties(this);
					var date = value.Date;
					var time = Time.FromDateTime(value);

					propertyDescriptors["Date"].SetValue(this, date);
					propertyDescriptors["Time"].SetValue(this, time);
				}
			}
		}

		public void Clear()
		{
			var propertyDescriptors = TypeDescriptor.GetProperties(this);

			propertyDescriptors["Date"].SetValue(this, DateTime.Today);
			propertyDescriptors["Time"].SetValue(this, Time.Zero);
		}

		public bool IsValid
		{
			get { return true; }
		}

		public DateTime? Minimum { get; set; }
		public DateTime? Maximum { get; set; }

		DateTimeRange IDateTimeRangeProvider.GetDateTimeRange(System.ComponentModel.ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture)
		{
			// An unset bound becomes DateTime.MinValue or DateTime.MaxValue, so a missing Minimum
			// or Maximum leaves that side open. The range is validated before it is returned.
			var dtLowerBound = Minimum == null ? DateTime.MinValue : Minimum.Value;
			var dtUpperBound = Maximum == null ? DateTime.MaxValue : Maximum.Value;
			var objRange = new DateTimeRange(dtLowerBound, dtUpperBound);
			objRange.Validate();
			return objRange;
		}
	}
}
