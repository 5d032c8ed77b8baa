using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Day view of a calendar: <see cref="DaysToShow"/> day columns from <see cref="StartDate"/>,
	/// cut into slots of <see cref="MinuteTimescale"/> minutes, with the appointments the
	/// <see cref="ResolveAppointments"/> handlers supply. A drag on empty slots selects a time span
	/// (<see cref="TimeSelectionTool"/>); a drag on selected appointments moves or resizes them
	/// (<see cref="AppointmentSelectionTool"/>), each drag being one UI transaction.
	/// </summary>
	[DefaultEvent("ResolveAppointments")]
	public class DayViewControl : CalendarControl
	{
		#region Constants

		/// <summary>Minutes of a day; a day has MinutesPerDay / MinuteTimescale slots.</summary>
		private const int MinutesPerDay = 24 * 60;
		/// <summary>Height of the row of day captions.</summary>
		private const int HeaderHeight = 20;
		/// <summary>Width of the column of hour captions.</summary>
		private const int HourLabelWidth = 50;
		/// <summary>Smallest height an appointment is drawn with.</summary>
		private const int MinimumAppointmentHeight = 6;
		/// <summary>Hour the view scrolls to when it is first shown.</summary>
		private const int FirstShownHour = 8;

		#endregion

		#region Fields

		private DateTime m_dtStartDate = DateTime.Today;
		private int m_intDaysToShow = 1;
		private int m_intMinuteTimescale = 30;
		private readonly int m_intSlotHeight = 20;
		private DateTime m_dtSelectionStart;
		private DateTime m_dtSelectionEnd;

		private readonly List<Appointment> m_lstAppointments = new List<Appointment>();
		private readonly List<Appointment> m_lstSelectedItems = new List<Appointment>();
		private readonly Dictionary<Appointment, Appointment.View> m_objAppointmentViews = new Dictionary<Appointment, Appointment.View>();

		private VScrollBar m_objVScrollBar;
		private InvokeManager m_objInvokeManager;
		private DayViewUiTransactionStack m_colTransactions = new DayViewUiTransactionStack();

		private AppointmentSelectionTool m_objAppointmentTool;
		private TimeSelectionTool m_objTimeTool;
		/// <summary>The tool of the running drag; null between drags.</summary>
		private SelectionTool m_objActiveTool;

		private int m_intResolveSuspended;
		private bool m_bIsResolvePending;
		private bool m_bIsScrolledToFirstHour;

		private TextBox m_objEditBox;
		/// <summary>The appointment whose title is being edited; null when no editor is open.</summary>
		private Appointment m_objEditedAppointment;

		#endregion

		#region Events

		/// <summary>Raised to collect the appointments of the shown days.</summary>
		public event ResolveAppointmentsEventHandler ResolveAppointments;

		/// <summary>
		/// Raised when the user asks for an appointment in the selected time span, by typing or by
		/// a double click.
		/// </summary>
		public event NewAppointmentEventHandler NewAppointment;

		/// <summary>Raised after the selected appointments or the selected time span changed.</summary>
		public event EventHandler SelectionChanged;

		/// <summary>Raised when an appointment is double clicked.</summary>
		public event AppointmentEventHandler AppointmentDoubleClick;

		/// <summary>Raised before the title editor of an appointment opens or closes.</summary>
		public event AppointmentEditModeChangingEventHandler AppointmentEditModeChanging;

		/// <summary>Raised after the title editor of an appointment closed.</summary>
		public event AppointmentEditCompletedEventHandler AppointmentEditCompleted;

		#endregion

		public DayViewControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;

			m_objVScrollBar = new VScrollBar();
			m_objVScrollBar.Dock = DockStyle.Right;
			m_objVScrollBar.ValueChanged += new EventHandler(VScrollBar_ValueChanged);
			Controls.Add(m_objVScrollBar);

			m_objInvokeManager = new InvokeManager
			{
				ParentComponent = this
			};

			m_objAppointmentTool = new AppointmentSelectionTool(this);
			m_objTimeTool = new TimeSelectionTool(this);

			m_dtSelectionStart = m_dtStartDate;
			m_dtSelectionEnd = m_dtStartDate;
		}

		#region Properties

		/// <summary>Gets the scroll bar of the time axis.</summary>
		[Browsable(false)]
		public VScrollBar VScrollBar
		{
			get
			{
				return m_objVScrollBar;
			}
		}

		/// <summary>Gets the invoke manager the tools post their delayed work through.</summary>
		[Browsable(false)]
		public InvokeManager InvokeManager
		{
			get
			{
				return m_objInvokeManager;
			}
		}

		/// <summary>
		/// Gets or sets the first day shown; only the date counts. A change loads the appointments
		/// again.
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				return m_dtStartDate;
			}
			set
			{
				value = value.Date;
				if (value != m_dtStartDate)
				{
					m_dtStartDate = value;
					PerformResolveAppointments(EDayViewQueryMode.ServerAsync);
				}
			}
		}

		/// <summary>Gets or sets the number of days shown, at least one.</summary>
		[DefaultValue(1)]
		public int DaysToShow
		{
			get
			{
				return m_intDaysToShow;
			}
			set
			{
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("value", value, "At least one day must be shown.");
				}
				if (value != m_intDaysToShow)
				{
					m_intDaysToShow = value;
					PerformResolveAppointments(EDayViewQueryMode.ServerAsync);
				}
			}
		}

		/// <summary>
		/// Gets or sets the minutes of one slot; the value must divide an hour (5, 10, 15, 30, 60
		/// and so on).
		/// </summary>
		[DefaultValue(30)]
		public int MinuteTimescale
		{
			get
			{
				return m_intMinuteTimescale;
			}
			set
			{
				if (value < 1 || value > 60 || 60 % value != 0)
				{
					throw new ArgumentOutOfRangeException("value", value, "The timescale must divide an hour.");
				}
				if (value != m_intMinuteTimescale)
				{
					m_intMinuteTimescale = value;
					PerformLayout();
					Invalidate();
				}
			}
		}

		/// <summary>Gets or sets the start of the selected time span.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime SelectionStart
		{
			get
			{
				return m_dtSelectionStart;
			}
			set
			{
				m_dtSelectionStart = value;
				Invalidate();
			}
		}

		/// <summary>Gets or sets the end of the selected time span, not included.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime SelectionEnd
		{
			get
			{
				return m_dtSelectionEnd;
			}
			set
			{
				m_dtSelectionEnd = value;
				Invalidate();
			}
		}

		/// <summary>Gets the selected appointments.</summary>
		[Browsable(false)]
		public List<Appointment> SelectedItems
		{
			get
			{
				return m_lstSelectedItems;
			}
		}

		/// <summary>Gets where each shown appointment is drawn, in unscrolled coordinates.</summary>
		[Browsable(false)]
		public Dictionary<Appointment, Appointment.View> AppointmentViews
		{
			get
			{
				return m_objAppointmentViews;
			}
		}

		/// <summary>Gets whether the title editor of an appointment is open.</summary>
		[Browsable(false)]
		public bool IsEditing
		{
			get
			{
				return m_objEditedAppointment != null;
			}
		}

		private int SlotsPerDay
		{
			get
			{
				return MinutesPerDay / m_intMinuteTimescale;
			}
		}

		/// <summary>Gets the area of the day columns, left of the scroll bar.</summary>
		private Rectangle GridRectangle
		{
			get
			{
				Rectangle rcClient = ClientRectangle;
				int intScrollBarWidth = m_objVScrollBar.Visible ? m_objVScrollBar.Width : 0;
				return new Rectangle(HourLabelWidth, HeaderHeight, Math.Max(0, rcClient.Width - HourLabelWidth - intScrollBarWidth), Math.Max(0, rcClient.Height - HeaderHeight));
			}
		}

		private int DayWidth
		{
			get
			{
				return GridRectangle.Width / m_intDaysToShow;
			}
		}

		#endregion

		#region Coordinates

		/// <summary>
		/// Gets the start of the slot at a client point: the day of the column under it and the
		/// time of the slot, between midnight and the next midnight (below the last slot).
		/// Points left or right of the columns take the first or last day.
		/// </summary>
		public DateTime GetTimeAt(Point ptClient)
		{
			int intDayWidth = DayWidth;
			int intDay = intDayWidth > 0 ? (ptClient.X - HourLabelWidth) / intDayWidth : 0;
			intDay = Math.Max(0, Math.Min(m_intDaysToShow - 1, intDay));

			int intY = ptClient.Y - HeaderHeight + m_objVScrollBar.Value;
			int intSlot = (int)Math.Floor(intY / (double)m_intSlotHeight);
			intSlot = Math.Max(0, Math.Min(SlotsPerDay, intSlot));

			return m_dtStartDate.AddDays(intDay).AddMinutes(intSlot * m_intMinuteTimescale);
		}

		/// <summary>
		/// Turns a client point into the unscrolled coordinates the appointment views use.
		/// </summary>
		public Point GetActualMouseLocation(Point ptClient)
		{
			return new Point(ptClient.X, ptClient.Y + m_objVScrollBar.Value);
		}

		/// <summary>Gets the unscrolled y of a time of day.</summary>
		private int GetY(TimeSpan tsTimeOfDay)
		{
			return HeaderHeight + (int)Math.Round(tsTimeOfDay.TotalMinutes * m_intSlotHeight / m_intMinuteTimescale);
		}

		/// <summary>Gets the appointment drawn at a client point, the last drawn first; null where there is none.</summary>
		public Appointment GetAppointmentAt(Point ptClient)
		{
			if (ptClient.Y < HeaderHeight)
			{
				return null;
			}
			Point ptActual = GetActualMouseLocation(ptClient);
			for (int intIndex = m_lstAppointments.Count - 1; intIndex >= 0; intIndex--)
			{
				Appointment.View objView;
				if (m_objAppointmentViews.TryGetValue(m_lstAppointments[intIndex], out objView) && objView.Bounds.Contains(ptActual))
				{
					return m_lstAppointments[intIndex];
				}
			}
			return null;
		}

		#endregion

		#region Appointments

		/// <summary>
		/// Holds back resolving until the matching <see cref="ResumeResolveAppointments"/>; a
		/// resolve asked for meanwhile runs then.
		/// </summary>
		public void SuspendResolveAppointments()
		{
			m_intResolveSuspended++;
		}

		public void ResumeResolveAppointments()
		{
			if (m_intResolveSuspended > 0)
			{
				m_intResolveSuspended--;
				if (m_intResolveSuspended == 0 && m_bIsResolvePending)
				{
					m_bIsResolvePending = false;
					PerformResolveAppointments(EDayViewQueryMode.Cache);
				}
			}
		}

		/// <summary>
		/// Asks the <see cref="ResolveAppointments"/> handlers for the appointments of the shown
		/// days and shows them. <see cref="EDayViewQueryMode.ServerAsync"/> marks the request as a
		/// reload. Selected appointments that are no longer given are deselected.
		/// </summary>
		public void PerformResolveAppointments(EDayViewQueryMode intMode)
		{
			if (m_intResolveSuspended > 0)
			{
				m_bIsResolvePending = true;
				return;
			}
			ResolveAppointmentsEventArgs e = new ResolveAppointmentsEventArgs(m_dtStartDate, m_dtStartDate.AddDays(m_intDaysToShow), intMode == EDayViewQueryMode.ServerAsync);
			OnResolveAppointments(e);

			m_lstAppointments.Clear();
			foreach (Appointment objAppointment in e.Appointments)
			{
				if (objAppointment != null && !m_lstAppointments.Contains(objAppointment))
				{
					m_lstAppointments.Add(objAppointment);
				}
			}
			if (m_lstSelectedItems.RemoveAll(objItem => !m_lstAppointments.Contains(objItem)) > 0)
			{
				FireOnSelectionChanged(EventArgs.Empty);
			}
			if (m_objEditedAppointment != null && !m_lstAppointments.Contains(m_objEditedAppointment))
			{
				CancelEdit();
			}
			PerformLayout();
			Invalidate();
		}

		protected virtual void OnResolveAppointments(ResolveAppointmentsEventArgs e)
		{
			if (ResolveAppointments != null)
			{
				ResolveAppointments(this, e);
			}
		}

		/// <summary>
		/// Places the shown appointments: each one in the column of its start day, from its start
		/// to its end (cut at the day's end). Appointments that overlap share the column width.
		/// </summary>
		private void LayoutAppointments()
		{
			m_objAppointmentViews.Clear();
			int intDayWidth = DayWidth;
			if (intDayWidth <= 0)
			{
				return;
			}
			for (int intDay = 0; intDay < m_intDaysToShow; intDay++)
			{
				DateTime dtDayStart = m_dtStartDate.AddDays(intDay);
				DateTime dtDayEnd = dtDayStart.AddDays(1);
				List<Appointment> lstDay = new List<Appointment>();
				foreach (Appointment objAppointment in m_lstAppointments)
				{
					if (objAppointment.StartDateTime >= dtDayStart && objAppointment.StartDateTime < dtDayEnd)
					{
						lstDay.Add(objAppointment);
					}
				}
				lstDay.Sort((objA, objB) =>
				{
					int intResult = objA.StartDateTime.CompareTo(objB.StartDateTime);
					return intResult != 0 ? intResult : objB.EndDateTime.CompareTo(objA.EndDateTime);
				});

				int intColumnLeft = HourLabelWidth + intDay * intDayWidth;
				// Groups of overlapping appointments are laid out one after the other; within a
				// group each appointment takes the first column that is free at its start.
				int intGroupStart = 0;
				while (intGroupStart < lstDay.Count)
				{
					List<DateTime> lstColumnEnds = new List<DateTime>();
					Dictionary<Appointment, int> objColumns = new Dictionary<Appointment, int>();
					DateTime dtGroupEnd = DateTime.MinValue;
					int intIndex = intGroupStart;
					for (; intIndex < lstDay.Count; intIndex++)
					{
						Appointment objAppointment = lstDay[intIndex];
						if (intIndex > intGroupStart && objAppointment.StartDateTime >= dtGroupEnd)
						{
							break;
						}
						int intColumn = lstColumnEnds.FindIndex(dtEnd => dtEnd <= objAppointment.StartDateTime);
						if (intColumn < 0)
						{
							intColumn = lstColumnEnds.Count;
							lstColumnEnds.Add(objAppointment.EndDateTime);
						}
						else
						{
							lstColumnEnds[intColumn] = objAppointment.EndDateTime;
						}
						objColumns[objAppointment] = intColumn;
						if (objAppointment.EndDateTime > dtGroupEnd)
						{
							dtGroupEnd = objAppointment.EndDateTime;
						}
					}
					int intColumnWidth = intDayWidth / lstColumnEnds.Count;
					foreach (KeyValuePair<Appointment, int> objPair in objColumns)
					{
						Appointment objAppointment = objPair.Key;
						DateTime dtEnd = objAppointment.EndDateTime < dtDayEnd ? objAppointment.EndDateTime : dtDayEnd;
						int intTop = GetY(objAppointment.StartDateTime - dtDayStart);
						int intBottom = Math.Max(intTop + MinimumAppointmentHeight, GetY(dtEnd - dtDayStart));
						Rectangle rcBounds = new Rectangle(intColumnLeft + objPair.Value * intColumnWidth + 6, intTop, Math.Max(1, intColumnWidth - 8), intBottom - intTop);
						m_objAppointmentViews[objAppointment] = new Appointment.View(objAppointment, rcBounds);
					}
					intGroupStart = intIndex;
				}
			}
		}

		#endregion

		#region Selection

		/// <summary>Raises <see cref="SelectionChanged"/>; the tools call it when a drag ends.</summary>
		public void FireOnSelectionChanged(EventArgs e)
		{
			OnSelectionChanged(e);
		}

		protected virtual void OnSelectionChanged(EventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, e);
			}
		}

		#endregion

		#region UI transactions

		/// <summary>
		/// Opens a UI transaction; changes until <see cref="EndUiTransaction"/> form one step.
		/// </summary>
		public IDisposable CreateUiTransaction(string strTransactionName)
		{
			IDisposable objTransaction = OnBeginUiTransactionCore(strTransactionName);
			m_colTransactions.Push(objTransaction);
			return objTransaction;
		}

		/// <summary>Closes a transaction opened by <see cref="CreateUiTransaction"/>.</summary>
		public void EndUiTransaction(IDisposable objTransaction, bool bCommit)
		{
			if (objTransaction == null)
			{
				throw new ArgumentNullException("objTransaction");
			}
			OnEndUiTransactionCore(objTransaction, bCommit);
		}

		/// <summary>
		/// Creates the transaction object; derived views return one of their undo system.
		/// </summary>
		protected virtual IDisposable OnBeginUiTransactionCore(string strTransactionName)
		{
			return new DayViewUiTransaction();
		}

		/// <summary>
		/// Forgets the closed transaction and releases it when it is this view's own.
		/// </summary>
		protected virtual void OnEndUiTransactionCore(IDisposable objTransaction, bool bCommit)
		{
			m_colTransactions.Remove(objTransaction);
			if (objTransaction is DayViewUiTransaction)
			{
				objTransaction.Dispose();
			}
		}

		#endregion

		#region Title editing

		/// <summary>
		/// Opens the title editor on <paramref name="objAppointment"/>, starting with
		/// <paramref name="strText"/> (the title when null). Does nothing when a handler of
		/// <see cref="AppointmentEditModeChanging"/> cancels.
		/// </summary>
		public void BeginEdit(Appointment objAppointment, string strText)
		{
			if (objAppointment == null)
			{
				throw new ArgumentNullException("objAppointment");
			}
			EndEdit();
			if (IsEditing)
			{
				return;
			}
			Appointment.View objView;
			if (!m_objAppointmentViews.TryGetValue(objAppointment, out objView))
			{
				return;
			}
			AppointmentEditModeChangingEventArgs e = new AppointmentEditModeChangingEventArgs(objAppointment, true);
			OnAppointmentEditModeChanging(e);
			if (e.Cancel)
			{
				return;
			}
			m_objEditedAppointment = objAppointment;
			TextBox objEditBox = EditBox;
			objEditBox.Text = strText ?? objAppointment.Title;
			PlaceEditBox();
			objEditBox.Visible = true;
			objEditBox.Focus();
			objEditBox.SelectionStart = objEditBox.Text.Length;
		}

		/// <summary>
		/// Closes the title editor and gives its text to the appointment as one UI transaction.
		/// Does nothing when no editor is open, or when a handler of
		/// <see cref="AppointmentEditModeChanging"/> cancels.
		/// </summary>
		public void EndEdit()
		{
			Appointment objAppointment = m_objEditedAppointment;
			if (objAppointment == null)
			{
				return;
			}
			AppointmentEditModeChangingEventArgs e = new AppointmentEditModeChangingEventArgs(objAppointment, false);
			OnAppointmentEditModeChanging(e);
			if (e.Cancel)
			{
				return;
			}
			string strTitle = m_objEditBox.Text;
			CloseEditBox();
			if (strTitle != objAppointment.Title)
			{
				IDisposable objTransaction = CreateUiTransaction("Change calendar item title");
				try
				{
					objAppointment.Title = strTitle;
				}
				finally
				{
					EndUiTransaction(objTransaction, true);
				}
			}
			Invalidate();
			OnAppointmentEditCompleted(new AppointmentEditCompletedEventArgs(objAppointment, false));
		}

		/// <summary>Closes the title editor leaving the title as it was.</summary>
		public void CancelEdit()
		{
			Appointment objAppointment = m_objEditedAppointment;
			if (objAppointment == null)
			{
				return;
			}
			CloseEditBox();
			OnAppointmentEditCompleted(new AppointmentEditCompletedEventArgs(objAppointment, true));
		}

		private void CloseEditBox()
		{
			m_objEditedAppointment = null;
			if (m_objEditBox != null)
			{
				bool bHadFocus = m_objEditBox.Focused;
				m_objEditBox.Visible = false;
				if (bHadFocus)
				{
					Focus();
				}
			}
		}

		private TextBox EditBox
		{
			get
			{
				if (m_objEditBox == null)
				{
					m_objEditBox = new TextBox();
					m_objEditBox.BorderStyle = BorderStyle.None;
					m_objEditBox.Multiline = true;
					m_objEditBox.WordWrap = true;
					m_objEditBox.Visible = false;
					m_objEditBox.KeyDown += new KeyEventHandler(EditBox_KeyDown);
					m_objEditBox.LostFocus += new EventHandler(EditBox_LostFocus);
					Controls.Add(m_objEditBox);
				}
				return m_objEditBox;
			}
		}

		/// <summary>Puts the editor over the edited appointment, in client coordinates.</summary>
		private void PlaceEditBox()
		{
			Appointment.View objView;
			if (m_objEditBox != null && m_objEditedAppointment != null && m_objAppointmentViews.TryGetValue(m_objEditedAppointment, out objView))
			{
				Rectangle rcBounds = objView.Bounds;
				rcBounds.Offset(0, -m_objVScrollBar.Value);
				rcBounds.Inflate(-3, -3);
				m_objEditBox.Bounds = rcBounds;
			}
		}

		private void EditBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					e.Handled = true;
					e.SuppressKeyPress = true;
					EndEdit();
					break;
				case Keys.Escape:
					e.Handled = true;
					e.SuppressKeyPress = true;
					CancelEdit();
					break;
			}
		}

		private void EditBox_LostFocus(object sender, EventArgs e)
		{
			EndEdit();
		}

		protected virtual void OnAppointmentEditModeChanging(AppointmentEditModeChangingEventArgs e)
		{
			if (AppointmentEditModeChanging != null)
			{
				AppointmentEditModeChanging(this, e);
			}
		}

		protected virtual void OnAppointmentEditCompleted(AppointmentEditCompletedEventArgs e)
		{
			if (AppointmentEditCompleted != null)
			{
				AppointmentEditCompleted(this, e);
			}
		}

		#endregion

		#region Mouse and keyboard

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!Focused && !IsEditing)
			{
				Focus();
			}
			Appointment objHit = GetAppointmentAt(e.Location);
			if (objHit != null)
			{
				if ((ModifierKeys & Keys.Control) == Keys.Control)
				{
					// Control toggles the appointment in the selection.
					if (!m_lstSelectedItems.Remove(objHit))
					{
						m_lstSelectedItems.Add(objHit);
					}
				}
				else if (!m_lstSelectedItems.Contains(objHit))
				{
					m_lstSelectedItems.Clear();
					m_lstSelectedItems.Add(objHit);
				}
				m_objActiveTool = m_objAppointmentTool;
			}
			else
			{
				m_lstSelectedItems.Clear();
				m_objActiveTool = m_objTimeTool;
			}
			Invalidate();
			m_objActiveTool.MouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Between drags the appointment tool only shows the cursor of what lies under the
			// pointer.
			(m_objActiveTool ?? m_objAppointmentTool).MouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			SelectionTool objTool = m_objActiveTool;
			m_objActiveTool = null;
			if (objTool != null)
			{
				objTool.MouseUp(e);
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (m_objActiveTool != null)
			{
				m_objActiveTool.MouseCaptureChanged(e);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			int intSteps = e.Delta / SystemInformation.MouseWheelScrollDelta * SystemInformation.MouseWheelScrollLines;
			ScrollTo(m_objVScrollBar.Value - intSteps * m_objVScrollBar.SmallChange);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			Appointment objHit = GetAppointmentAt(e.Location);
			if (objHit != null)
			{
				OnAppointmentDoubleClick(new AppointmentEventArgs(objHit));
			}
			else if (m_dtSelectionEnd > m_dtSelectionStart)
			{
				OnNewAppointment(new NewAppointmentEventArgs(string.Empty, m_dtSelectionStart, m_dtSelectionEnd));
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.F2 && m_lstSelectedItems.Count == 1)
			{
				e.Handled = true;
				BeginEdit(m_lstSelectedItems[0], null);
			}
		}

		/// <summary>
		/// Typing on one selected appointment opens its title editor with the typed character;
		/// typing on a selected time span asks for a new appointment with that title.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || char.IsControl(e.KeyChar))
			{
				return;
			}
			if (m_lstSelectedItems.Count == 1)
			{
				e.Handled = true;
				BeginEdit(m_lstSelectedItems[0], e.KeyChar.ToString());
			}
			else if (m_lstSelectedItems.Count == 0 && m_dtSelectionEnd > m_dtSelectionStart)
			{
				e.Handled = true;
				OnNewAppointment(new NewAppointmentEventArgs(e.KeyChar.ToString(), m_dtSelectionStart, m_dtSelectionEnd));
			}
		}

		protected virtual void OnNewAppointment(NewAppointmentEventArgs e)
		{
			if (NewAppointment != null)
			{
				NewAppointment(this, e);
			}
		}

		protected virtual void OnAppointmentDoubleClick(AppointmentEventArgs e)
		{
			if (AppointmentDoubleClick != null)
			{
				AppointmentDoubleClick(this, e);
			}
		}

		#endregion

		#region Scrolling and layout

		private void ScrollTo(int intValue)
		{
			int intMaximum = Math.Max(m_objVScrollBar.Minimum, m_objVScrollBar.Maximum - m_objVScrollBar.LargeChange + 1);
			m_objVScrollBar.Value = Math.Max(m_objVScrollBar.Minimum, Math.Min(intMaximum, intValue));
		}

		private void VScrollBar_ValueChanged(object sender, EventArgs e)
		{
			PlaceEditBox();
			Invalidate();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int intContentHeight = SlotsPerDay * m_intSlotHeight;
			int intVisibleHeight = Math.Max(1, ClientSize.Height - HeaderHeight);
			m_objVScrollBar.Minimum = 0;
			m_objVScrollBar.Maximum = Math.Max(0, intContentHeight - 1);
			m_objVScrollBar.LargeChange = Math.Min(intVisibleHeight, Math.Max(1, intContentHeight));
			m_objVScrollBar.SmallChange = m_intSlotHeight;
			if (!m_bIsScrolledToFirstHour && ClientSize.Height > HeaderHeight)
			{
				m_bIsScrolledToFirstHour = true;
				ScrollTo(FirstShownHour * 60 / m_intMinuteTimescale * m_intSlotHeight);
			}
			else
			{
				ScrollTo(m_objVScrollBar.Value);
			}
			LayoutAppointments();
			PlaceEditBox();
		}

		/// <summary>
		/// Called when the culture of the system or of the application changed, which changes the
		/// captions of the days and hours.
		/// </summary>
		protected void RaiseSystemCultureChanged(EventArgs e)
		{
			OnSystemCultureChanged(e);
		}

		protected virtual void OnSystemCultureChanged(EventArgs e)
		{
			PerformLayout();
			Invalidate();
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics objGraphics = e.Graphics;
			Rectangle rcGrid = GridRectangle;
			int intDayWidth = DayWidth;
			if (rcGrid.Width <= 0 || intDayWidth <= 0)
			{
				return;
			}
			CultureInfo objCulture = CultureInfo.CurrentCulture;
			int intScroll = m_objVScrollBar.Value;

			using (StringFormat objCenter = new StringFormat())
			using (Pen objHourPen = new Pen(SystemColors.ControlDark))
			using (Pen objSlotPen = new Pen(SystemColors.ControlLight))
			{
				objCenter.Alignment = StringAlignment.Center;
				objCenter.LineAlignment = StringAlignment.Center;
				objCenter.Trimming = StringTrimming.EllipsisCharacter;
				objCenter.FormatFlags = StringFormatFlags.NoWrap;

				// Time grid, hour captions and the selected span, clipped below the day captions.
				Region objOldClip = objGraphics.Clip;
				objGraphics.SetClip(new Rectangle(0, HeaderHeight, rcGrid.Right, rcGrid.Height));
				for (int intSlot = 0; intSlot < SlotsPerDay; intSlot++)
				{
					int intY = HeaderHeight + intSlot * m_intSlotHeight - intScroll;
					if (intY + m_intSlotHeight < HeaderHeight || intY > rcGrid.Bottom)
					{
						continue;
					}
					bool bIsHour = intSlot * m_intMinuteTimescale % 60 == 0;
					objGraphics.DrawLine(bIsHour ? objHourPen : objSlotPen, bIsHour ? 0 : HourLabelWidth, intY, rcGrid.Right, intY);
					if (bIsHour)
					{
						DateTime dtHour = m_dtStartDate.AddMinutes(intSlot * m_intMinuteTimescale);
						Rectangle rcHour = new Rectangle(0, intY, HourLabelWidth - 2, Math.Min(m_intSlotHeight * (60 / m_intMinuteTimescale), 2 * m_intSlotHeight));
						objGraphics.DrawString(dtHour.ToString("t", objCulture), Font, SystemBrushes.ControlText, rcHour, objCenter);
					}
				}
				PaintSelection(objGraphics, intDayWidth, intScroll);
				for (int intDay = 0; intDay <= m_intDaysToShow; intDay++)
				{
					int intX = HourLabelWidth + intDay * intDayWidth;
					objGraphics.DrawLine(objHourPen, intX, HeaderHeight, intX, rcGrid.Bottom);
				}
				PaintAppointments(objGraphics, intScroll);
				objGraphics.Clip = objOldClip;
				objOldClip.Dispose();

				// Day captions.
				for (int intDay = 0; intDay < m_intDaysToShow; intDay++)
				{
					Rectangle rcHeader = new Rectangle(HourLabelWidth + intDay * intDayWidth, 0, intDayWidth, HeaderHeight);
					objGraphics.FillRectangle(SystemBrushes.Control, rcHeader);
					objGraphics.DrawRectangle(objHourPen, rcHeader.X, rcHeader.Y, rcHeader.Width, rcHeader.Height - 1);
					DateTime dtDay = m_dtStartDate.AddDays(intDay);
					string strCaption = dtDay.ToString("ddd", objCulture) + " " + dtDay.ToString("d", objCulture);
					objGraphics.DrawString(strCaption, Font, SystemBrushes.ControlText, rcHeader, objCenter);
				}
			}
		}

		/// <summary>Shades the selected time span in every day column it covers.</summary>
		private void PaintSelection(Graphics objGraphics, int intDayWidth, int intScroll)
		{
			if (m_dtSelectionEnd <= m_dtSelectionStart || m_lstSelectedItems.Count > 0)
			{
				return;
			}
			using (Brush objBrush = new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)))
			{
				for (int intDay = 0; intDay < m_intDaysToShow; intDay++)
				{
					DateTime dtDayStart = m_dtStartDate.AddDays(intDay);
					DateTime dtDayEnd = dtDayStart.AddDays(1);
					DateTime dtStart = m_dtSelectionStart > dtDayStart ? m_dtSelectionStart : dtDayStart;
					DateTime dtEnd = m_dtSelectionEnd < dtDayEnd ? m_dtSelectionEnd : dtDayEnd;
					if (dtEnd > dtStart)
					{
						int intTop = GetY(dtStart - dtDayStart) - intScroll;
						int intBottom = GetY(dtEnd - dtDayStart) - intScroll;
						objGraphics.FillRectangle(objBrush, HourLabelWidth + intDay * intDayWidth + 1, intTop, intDayWidth - 1, intBottom - intTop);
					}
				}
			}
		}

		private void PaintAppointments(Graphics objGraphics, int intScroll)
		{
			using (StringFormat objFormat = new StringFormat())
			using (Pen objBorderPen = new Pen(SystemColors.ControlDarkDark))
			using (Pen objSelectedPen = new Pen(SystemColors.Highlight, 2f))
			using (Brush objBackBrush = new SolidBrush(Color.FromArgb(230, 240, 255)))
			{
				objFormat.Trimming = StringTrimming.EllipsisWord;
				foreach (Appointment objAppointment in m_lstAppointments)
				{
					Appointment.View objView;
					if (!m_objAppointmentViews.TryGetValue(objAppointment, out objView))
					{
						continue;
					}
					Rectangle rcBounds = objView.Bounds;
					rcBounds.Offset(0, -intScroll);
					objGraphics.FillRectangle(objBackBrush, rcBounds);
					bool bIsSelected = m_lstSelectedItems.Contains(objAppointment);
					objGraphics.DrawRectangle(bIsSelected ? objSelectedPen : objBorderPen, rcBounds.X, rcBounds.Y, rcBounds.Width - 1, rcBounds.Height - 1);
					if (objAppointment != m_objEditedAppointment)
					{
						Rectangle rcText = Rectangle.Inflate(rcBounds, -3, -2);
						objGraphics.DrawString(objAppointment.Title, Font, SystemBrushes.WindowText, rcText, objFormat);
					}
				}
			}
		}

		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objActiveTool = null;
					if (m_objAppointmentTool != null)
					{
						m_objAppointmentTool.Dispose();
						m_objAppointmentTool = null;
					}
					if (m_objTimeTool != null)
					{
						m_objTimeTool.Dispose();
						m_objTimeTool = null;
					}
					if (m_objInvokeManager != null)
					{
						m_objInvokeManager.Dispose();
						m_objInvokeManager = null;
					}
					if (m_colTransactions != null)
					{
						// Transactions still open are released with the stack.
						m_colTransactions.Dispose();
						m_colTransactions = null;
					}
					m_lstAppointments.Clear();
					m_lstSelectedItems.Clear();
					m_objAppointmentViews.Clear();
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
