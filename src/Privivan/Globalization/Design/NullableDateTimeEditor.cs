using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Globalization.Design
{
	/// <summary>
	/// Edits a date (DateTime or DateTime?) in a property grid with a calendar that drops down.
	/// The calendar keeps to the range of an instance that provides one; the time of day of the
	/// value is kept; a nullable property also offers "None".
	/// </summary>
	public class NullableDateTimeEditor : UITypeEditor
	{
		public NullableDateTimeEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Returns the value unchanged when the drop-down is closed without a choice or there is
		/// no editor service.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService objEditorService = provider != null ? (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) : null;
			if (objEditorService == null)
			{
				return value;
			}

			DateTime? dtValue = value is DateTime ? (DateTime?)(DateTime)value : null;
			bool bIsNullable = context != null && context.PropertyDescriptor != null && Nullable.GetUnderlyingType(context.PropertyDescriptor.PropertyType) != null;

			using (MonthCalendar objCalendar = new MonthCalendar { MaxSelectionCount = 1 })
			using (Panel objPanel = new Panel())
			{
				IDateTimeRangeProvider objRangeProvider = context != null ? context.Instance as IDateTimeRangeProvider : null;
				if (objRangeProvider != null)
				{
					DateTimeRange objRange = objRangeProvider.GetDateTimeRange(context, CultureInfo.CurrentCulture);
					objCalendar.MinDate = Max(objRange.Minimum.Date, objCalendar.MinDate);
					objCalendar.MaxDate = Min(objRange.Maximum.Date, objCalendar.MaxDate);
				}
				DateTime dtShown = (dtValue ?? DateTime.Today).Date;
				objCalendar.SetDate(Min(Max(dtShown, objCalendar.MinDate), objCalendar.MaxDate));

				bool bIsChosen = false;
				bool bIsNone = false;
				objCalendar.DateSelected += delegate (object sender, DateRangeEventArgs e)
				{
					bIsChosen = true;
					objEditorService.CloseDropDown();
				};

				objCalendar.Dock = DockStyle.Top;
				objPanel.Controls.Add(objCalendar);
				objPanel.Size = objCalendar.Size;
				if (bIsNullable)
				{
					Button objNone = new Button { Text = "None", Dock = DockStyle.Bottom };
					objNone.Click += delegate (object sender, EventArgs e)
					{
						bIsNone = true;
						objEditorService.CloseDropDown();
					};
					objPanel.Controls.Add(objNone);
					objPanel.Height += objNone.Height;
				}

				objEditorService.DropDownControl(objPanel);

				if (bIsNone)
				{
					return null;
				}
				if (bIsChosen)
				{
					TimeSpan tsTimeOfDay = dtValue.HasValue ? dtValue.Value.TimeOfDay : TimeSpan.Zero;
					return objCalendar.SelectionStart.Date.Add(tsTimeOfDay);
				}
				return value;
			}
		}

		private static DateTime Max(DateTime dtA, DateTime dtB)
		{
			return dtA > dtB ? dtA : dtB;
		}

		private static DateTime Min(DateTime dtA, DateTime dtB)
		{
			return dtA < dtB ? dtA : dtB;
		}
	}
}
