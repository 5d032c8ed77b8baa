/*
 * Keeps a start selector, an end selector and a duration control consistent with each other, bound
 * to two date-time properties of a selected object. PerformDataBinding reruns whenever the object
 * or either member name changes, and it acts only once all three controls are assigned. After
 * that, each control's Validated handler propagates the edit: a new start moves the end by the
 * current duration, a new end recomputes the duration, and a new duration moves the end. End
 * changes go to the selected object's property through EndValue. Three SuspendEvent guards are
 * checked by the handlers and are held during binding. A five-minute minimum gap is enforced.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Calendar;
using Privivan.ComponentModel;
using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
	[Serializable]
	public class StartEndDurationManager : UiServiceComponent<Component>
	{
		/// <summary>
		/// Five minutes: the shortest gap kept between start and end. It is used for the end
		/// control's minimum and as the floor for durations in Start_Validated.
		/// </summary>
		private static readonly TimeSpan MINIMUM_DURATION = new TimeSpan(0, 5, 0);

		public StartEndDurationManager(System.ComponentModel.IContainer objContainer) : base(objContainer)
		{
		}

		protected override void OnUiServiceInitialized(System.EventArgs e)
		{
			base.OnUiServiceInitialized(e);
			// Only the start and end controls are handed to the UI service here.
			this.UiService.Initialize(this.StartControl);
			this.UiService.Initialize(this.EndControl);
		}

		[Browsable(false)]
		[DefaultValue((string)null)]
		public object SelectedObject
		{
			get { return m_objSelectedObject; }
			set
			{
				if (m_objSelectedObject != value)
				{
					m_objSelectedObject = value;
					// The setters compare before rebinding, so assigning the same value does not
					// rebind.
					PerformDataBinding();
				}
			}
		}

		[DefaultValue((string)null)]
		public string StartDateTimeMember
		{
			get { return m_strStartDateTimeMember; }
			set
			{
				if (m_strStartDateTimeMember != value)
				{
					m_strStartDateTimeMember = value;
					PerformDataBinding();
				}
			}
		}
		
		[DefaultValue((string)null)]
		public string EndDateTimeMember
		{
			get { return m_strEndDateTimeMember; }
			set
			{
				if (m_strEndDateTimeMember != value)
				{
					m_strEndDateTimeMember = value;
					PerformDataBinding();
				}
			}
		}

		protected void PerformDataBinding()
		{
			// Old bindings are cleared even when the object or a member name is missing
			// afterwards. The controls then stay unbound.
			if (StartControl != null && EndControl != null && this.DurationControl != null)
			{
				this.StartControl.DataBindings.Clear();
				this.EndControl.DataBindings.Clear();
				this.DurationControl.DataBindings.Clear();

				if (SelectedObject != null && string.IsNullOrEmpty(this.StartDateTimeMember) == false && string.IsNullOrEmpty(this.EndDateTimeMember) == false)
				{
					// These are the same guards each Validated handler checks. They are resumed in
					// finally even if binding throws.
					m_objStartSuspended.Suspend();
					m_objEndSuspended.Suspend();
					m_objDurationSuspended.Suspend();

					try
					{
						DataBindingUtility.ValidateAndAdd(this.StartControl.DataBindings, "Value", this.SelectedObject, this.StartDateTimeMember, DataSourceUpdateMode.OnValidation);
						this.StartControl.CausesValidation = true;
						// With a valid start, the end's minimum is start plus five minutes (09:00
						// gives 09:05). With an invalid start, the end has no minimum.
						EndControl.MinimumValue = StartControl.IsValid ? (DateTime?)StartControl.DateTimeValue.Add(MINIMUM_DURATION) : null;

						DataBindingUtility.ValidateAndAdd(this.EndControl.DataBindings, "Value", this.SelectedObject, this.EndDateTimeMember, DataSourceUpdateMode.OnValidation);
						this.EndControl.CausesValidation = true;

						// The duration is derived only after both start and end are bound, so
						// these steps must stay in this order.
						DurationControl.SetDuration(StartControl.DateTimeValue, EndControl.DateTimeValue);
					}
					finally
					{
						m_objStartSuspended.Resume();
						m_objEndSuspended.Resume();
						m_objDurationSuspended.Resume();
					}


					// This is set after the guards are resumed, and only when a binding was made.
					m_objDuration.MinimumDuration = MINIMUM_DURATION;
				}
			}

		}

		[DefaultValue((string)null)]
		[TypeConverter(typeof(System.ComponentModel.ReferenceConverter))]
		public DateTimeSelectorControl StartControl
		{
			get { return m_objStartControl; }
			set
			{
				if (m_objStartControl != value)
				{
					if (m_objStartControl != null)
					{
						// The handler is unhooked from the old control before the new one is
						// hooked, so a replaced control no longer drives the manager.
						m_objStartControl.Validated -= new EventHandler(this.Start_Validated);
					}
					m_objStartControl = value;
					if (m_objStartControl != null)
					{
						m_objStartControl.Validated += new EventHandler(this.Start_Validated);
					}
				}
			}
		}

		private void Start_Validated(object sender, EventArgs e)
		{
			try
			{
				// The body runs only when Suspend returns true. Resume in finally runs in every
				// case.
				bool isSuspended = m_objStartSuspended.Suspend() == false;
				if (isSuspended == false)
				{
					DateTime dtStart = this.StartControl.DateTimeValue;
					// The end is set to start plus the current duration, floored at five minutes.
					// For example, start 09:00 with a 3-minute duration gives 09:05; with no
					// duration, 60 minutes is used and also written to the duration control,
					// giving 10:00.
					var objDuration = this.DurationControl.Value;

					this.EndControl.MinimumValue = dtStart.Add(MINIMUM_DURATION);

					if (objDuration != null)
					{
						var dtDuration = objDuration.TimeSpan;
						if (dtDuration < MINIMUM_DURATION)
							dtDuration = MINIMUM_DURATION;

						dtStart = dtStart.Add(dtDuration);
					}
					else
					{
						var dtDuration = TimeSpan.FromMinutes(60);
						if (dtDuration < MINIMUM_DURATION)
							dtDuration = MINIMUM_DURATION;

						dtStart = dtStart.Add(dtDuration);
						this.DurationControl.SetDuration(dtDuration);
					}

					// The end is written to the selected object's property, not to the end
					// control.
					this.EndValue = dtStart;
				}
			}
			finally
			{
				m_objStartSuspended.Resume();
			}
		}

		[DefaultValue((string)null)]
		[TypeConverter(typeof(System.ComponentModel.ReferenceConverter))]
		public DateTimeSelectorControl EndControl
		{
			get { return this.m_objEndControl; }
			set
			{
				if (this.m_objEndControl != value)
				{
					if (this.m_objEndControl != null)
					{
						this.m_objEndControl.Validated -= new EventHandler(this.End_Validated);
					}
					this.m_objEndControl = value;
					if (this.m_objEndControl != null)
					{
						this.m_objEndControl.Validated += new EventHandler(this.End_Validated);
					}
				}
			}
		}

		private void End_Validated(object sender, EventArgs e)
		{
			try
			{
				bool isSuspended = m_objEndSuspended.Suspend() == false;
				if (isSuspended == false)
				{
					// An invalid start is set to one hour before the end, and the duration is then
					// computed from both. For example, end 10:00 gives start 09:00 and a 60-minute
					// duration.
					if (this.StartControl.IsValid == false)
					{
						this.StartControl.Value = this.EndControl.DateTimeValue.AddMinutes(-60);
					}

					this.DurationControl.SetDuration(StartControl.DateTimeValue, EndControl.DateTimeValue);
				}
			}
			finally
			{
				m_objEndSuspended.Resume();
			}
		}

		protected DateTime? EndValue
		{
			// Null when there is no selected object; the setter then does nothing.
			get { return this.SelectedObject == null ? (DateTime?)null : (DateTime?)this.SelectedObject.GetPropertyValue(this.EndDateTimeMember); }
			// The property is written only when a selected object exists and the value differs
			// from the current one.
			set
			{
				if (this.SelectedObject != null && value != EndValue)
				{
					this.SelectedObject.SetPropertyValue(this.EndDateTimeMember, value);
				}
			}
		}

		[DefaultValue((string)null)]
		[TypeConverter(typeof(System.ComponentModel.ReferenceConverter))]
		public DurationControl DurationControl
		{
			get { return m_objDuration; }
			set
			{
				if (m_objDuration != value)
				{
					if (m_objDuration != null)
					{
						m_objDuration.Validated -= new EventHandler(this.Duration_Validated);
					}
					m_objDuration = value;
					if (m_objDuration != null)
					{
						m_objDuration.Validated += new EventHandler(this.Duration_Validated);
					}
				}
			}
		}

		private void Duration_Validated(object sender, EventArgs e)
		{
			try
			{
				bool isSuspended = m_objDurationSuspended.Suspend() == false;
				if (isSuspended == false)
				{
					var objDurationInfo = m_objDuration.Value;
					// A null duration leaves start and end untouched.
					if (objDurationInfo != null)
					{
						if (this.StartControl.IsValid == false)
						{
							//set a valid start time
							this.StartControl.Value = CalendarItemUtility.GetValidTime(DateTime.Now);
						}

						// The end is the start, possibly just replaced above, plus the duration.
						// For example, 09:00 plus 1:30 gives 10:30.
						this.EndValue = this.m_objStartControl.DateTimeValue.Add(objDurationInfo.TimeSpan);
					}
				}
			}
			finally
			{
				m_objDurationSuspended.Resume();
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					// On the first disposing call, each control loses its handler and its bindings
					// and is released. The selected object and member names are then cleared.
					if (m_objStartControl != null)
					{
						m_objStartControl.Validated -= new EventHandler(this.Start_Validated);
						m_objStartControl.DataBindings.Clear();
						m_objStartControl = null;
					}

					if (m_objEndControl != null)
					{
						m_objEndControl.Validated -= new EventHandler(this.End_Validated);
						m_objEndControl.DataBindings.Clear();
						m_objEndControl = null;
					}

					if (m_objDuration != null)
					{
						m_objDuration.Validated -= new EventHandler(this.Duration_Validated);
						m_objDuration.DataBindings.Clear();
						m_objDuration = null;
					}

					m_objSelectedObject = null;
					m_strStartDateTimeMember = null;
					m_strEndDateTimeMember = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		private DateTimeSelectorControl m_objStartControl;
		private DateTimeSelectorControl m_objEndControl;
		private Privivan.Ui.Forms.DurationControl m_objDuration;

		/// <summary>
		/// Re-entry guards for Start_Validated, End_Validated and Duration_Validated respectively.
		/// PerformDataBinding suspends all three.
		/// </summary>
		private SuspendEvent m_objStartSuspended;
		private SuspendEvent m_objEndSuspended;
		private SuspendEvent m_objDurationSuspended;

		private object m_objSelectedObject;

		private string m_strStartDateTimeMember;
		private string m_strEndDateTimeMember;
	}
}
