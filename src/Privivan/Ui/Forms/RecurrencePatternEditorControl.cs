/*
 * Edits a recurrence: a checkbox turns recurrence on or off, four tabs hold the daily, weekly,
 * monthly and yearly pattern controls, and radio options set how the series ends. Initialize is
 * called after construction. It prepares every pattern control, removes the tabs and range options
 * that the show-options flags exclude, then loads the stored pattern into the matching tab and
 * range fields. The RecurrenceInfo and flags it stores are read by the tab-change handler, which
 * proposes an "End by" date from the selected pattern control. The other handlers only enable or
 * disable inputs to follow the checkbox and radio buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Calendar.Recurrence;
using Privivan.Ui.Forms.Controls;

namespace Privivan.Ui.Forms
{
    public class RecurrencePatternEditorControl : DisposableUserControl
    {
        #region Private fields

        /// <summary>
        /// Null until Initialize runs and again after disposal. The tab-change handler reads it
        /// through RecurrenceInfo and does nothing while it is null.
        /// </summary>
        private RecurrenceInfo m_objRecurrenceInfo;

        #endregion

        #region Private fields

        /// <summary>
        /// Defaults to all options until Initialize supplies the caller's choice.
        /// tabPattern_SelectedIndexChanged reads this value.
        /// </summary>
        private ERecurrencePatternEditorShowOptions m_intShowOptions = ERecurrencePatternEditorShowOptions.All;

        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// Only builds the child controls; the editor holds no pattern data until Initialize is
        /// called.
        /// </summary>
        public RecurrencePatternEditorControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Protected properties

        protected RecurrenceInfo RecurrenceInfo { get { return m_objRecurrenceInfo; } }

        #endregion

        #region Initialization methods

        /// <summary>
        /// objRecurrenceInfo must be non-null, because its StartDateTime is read in the first loop.
        /// A stored pattern outside the four handled families, and not a single occurrence, throws
        /// ArgumentException after the tabs have already been trimmed.
        /// </summary>
        public void Initialize(IRecurrencePatternFactory objFactory,
            RecurrenceInfo objRecurrenceInfo,
            DateTime? dtMinimumEndDate,
            Day intFirstDayOfWeek,
            ERecurrenceRangeType intDefaultRecurrenceRange,
            ERecurrencePatternEditorShowOptions intShowOptions)
        {
            m_objRecurrenceInfo = objRecurrenceInfo;
            m_intShowOptions = intShowOptions;

            // Every pattern control is first initialized with no recurrence info. This gives
            // unselected tabs a usable state. Only the control that matches the stored pattern is
            // then initialized again with it.
            foreach (RecurrencePatternControl ctlInitialize in new RecurrencePatternControl[] { dailyPattern, weeklyPattern, monthlyPattern, yearlyPattern })
            {
                // Both values are assigned before each control's Initialize call, so they are
                // already in place while that call runs.
                ctlInitialize.FirstDayOfWeek = intFirstDayOfWeek;
                ctlInitialize.StartDateTime = objRecurrenceInfo.StartDateTime;
                ctlInitialize.Initialize(objFactory, null);
            }
            // Remove unwanted tab pages
            if ((intShowOptions & ERecurrencePatternEditorShowOptions.PatternDaily) != ERecurrencePatternEditorShowOptions.PatternDaily)
            {
                // Each flag is tested as mask-equals-mask, so a page stays only when its bit is
                // set. For example, a value holding only PatternWeekly and PatternMonthly removes
                // the Daily and Yearly pages.
                tabPattern.TabPages.RemoveAndDisposeItem(tpDaily);
                tpDaily = null;
            }
            if ((intShowOptions & ERecurrencePatternEditorShowOptions.PatternWeekly) != ERecurrencePatternEditorShowOptions.PatternWeekly)
            {
                tabPattern.TabPages.RemoveAndDisposeItem(tpWeekly);
                tpWeekly = null;
            }
            if ((intShowOptions & ERecurrencePatternEditorShowOptions.PatternMonthly) != ERecurrencePatternEditorShowOptions.PatternMonthly)
            {
                tabPattern.TabPages.RemoveAndDisposeItem(tpMonthly);
                tpMonthly = null;
            }
            if ((intShowOptions & ERecurrencePatternEditorShowOptions.PatternYearly) != ERecurrencePatternEditorShowOptions.PatternYearly)
            {
                tabPattern.TabPages.RemoveAndDisposeItem(tpYearly);
                tpYearly = null;
            }

            // MinDate is set here, before the tab-change handler runs further down, so that
            // handler clamps against the caller's minimum.
            if ((intShowOptions & ERecurrencePatternEditorShowOptions.RangeEndBy) == ERecurrencePatternEditorShowOptions.RangeEndBy)
            {
                // Only set when the "End by" option is offered. In that case dtMinimumEndDate must
                // be non-null, or .Value throws InvalidOperationException.
                txtEndBy.MinDate = dtMinimumEndDate.Value;
            }

            IRecurrencePattern objPattern = objRecurrenceInfo.Pattern;
            // A single-occurrence pattern is shown with recurrence switched off. The pattern
            // controls then keep the empty initialization from the loop above.
            if (RecurrencePatternUtility.IsSingleRecurrencePattern(objPattern))
            {
                // Only one occurrence
                chkEnabled.Checked = false;
            }
            else
            {
                // The designer starts chkEnabled checked, so on a fresh control this assignment
                // raises no event. The false assignment above is what raises
                // chkEnable_CheckedChanged and disables pnlRecurrence.
                chkEnabled.Checked = true;
                // Setting SelectedTab raises SelectedIndexChanged only when the selection actually
                // changes (Daily is already the first page), and the single-occurrence branch
                // selects nothing. For both reasons the handler is also called directly after this
                // block.
                if (objPattern is IDailyRecurrencePattern)
                {
                    dailyPattern.Initialize(objFactory, objRecurrenceInfo);
                    tabPattern.SelectedTab = tpDaily;
                }
                else if (objPattern is IWeeklyRecurrencePattern)
                {
                    weeklyPattern.Initialize(objFactory, objRecurrenceInfo);
                    tabPattern.SelectedTab = tpWeekly;
                }
                else if (objPattern is IMonthlyRecurrencePattern
                        || objPattern is IMonthlyMovableDayOfWeekRecurrencePattern)
                {
                    // Both monthly pattern kinds go to the same MonthlyPatternControl, just as
                    // both yearly kinds below go to yearlyPattern.
                    monthlyPattern.Initialize(objFactory, objRecurrenceInfo);
                    tabPattern.SelectedTab = tpMonthly;
                }
                else if (objPattern is IYearlyRecurrencePattern || objPattern is IYearlyMovableMonthlyDayOfWeekRecurrencePattern)
                {
                    yearlyPattern.Initialize(objFactory, objRecurrenceInfo);
                    tabPattern.SelectedTab = tpYearly;
                }
                else
                {
                    // Any pattern type not handled above is rejected, so the editor never opens on
                    // a tab that does not match the stored pattern.
                    throw new ArgumentException("Unsupported pattern: " + objPattern, nameof(objPattern));
                }
            }

            // Update the fixed end date when the user selects or changes the pattern.
            tabPattern_SelectedIndexChanged(tabPattern, EventArgs.Empty);

            if ((intShowOptions & ERecurrencePatternEditorShowOptions.RangeNoEndDate) != ERecurrencePatternEditorShowOptions.RangeNoEndDate)
            {
                optNoEndDate.Visible = false;
            }
            if ((intShowOptions & ERecurrencePatternEditorShowOptions.RangeOccurences) == ERecurrencePatternEditorShowOptions.RangeOccurences)
            {
                // Preset shown when the occurrence option is offered. A stored pattern with a
                // maximum occurrence count overwrites it further down.
                txtOccurences.Value = 10;
            }
            else
            {
                // Hides the whole row: the radio button, the count box and the "occurences" label.
                pnlOccurences.Visible = false;
            }

            if ((intShowOptions & ERecurrencePatternEditorShowOptions.RangeEndBy) != ERecurrencePatternEditorShowOptions.RangeEndBy)
            {
                pnlEndBy.Visible = false;
            }

            // The caller's default range is applied even when its option is hidden. The caller is
            // responsible for picking a range that is offered.
            switch (intDefaultRecurrenceRange)
            {
                // Checking a radio button raises its handler; for example, Occurences enables
                // txtOccurences. Any other value leaves the designer default, "No end date",
                // checked.
                case ERecurrenceRangeType.NoEndDate:
                    optNoEndDate.Checked = true;
                    break;
                case ERecurrenceRangeType.Occurences:
                    optOccurences.Checked = true;
                    break;
                case ERecurrenceRangeType.EndBy:
                    optEndBy.Checked = true;
                    break;
            }

            if (objPattern is IMultipleRecurrencePattern)
            {
                IMultipleRecurrencePattern objMultiplePattern = (IMultipleRecurrencePattern)objPattern;

                // A stored occurrence count wins over the caller's default range and over the
                // preset of 10. If there is no count, an end date selects "End by". With neither,
                // the default range chosen above stays in effect.
                if (objMultiplePattern.HasMaxOccurences)
                {
                    txtOccurences.Value = objMultiplePattern.NumberOfOccurrences;
                    optOccurences.Checked = true;
                }
                else
                {
                    // The end date is read from RecurrenceInfo, not from the pattern.
                    DateTime? dtSelectedEndDate = RecurrenceInfo.EndDate;
                    if (dtSelectedEndDate != null)
                    {
                        optEndBy.Checked = true;
                        DateTime dtEndBy = dtSelectedEndDate.Value;
                        // Clamps a stored end date that falls before the minimum up to the
                        // minimum, so assigning it cannot fall below txtEndBy.MinDate, which was
                        // set from the same value. A null minimum (allowed when "End by" is not
                        // offered) compares false and keeps the stored end date.
                        DateTime dtSelectedDate = dtMinimumEndDate > dtEndBy ?
                            dtMinimumEndDate.Value :
                            dtEndBy;
                        // Example: with the minimum on day 10 of a month and a stored end on day
                        // 5, the picker shows day 10. A stored end on day 15 is shown unchanged.
                        txtEndBy.Value = dtSelectedDate;
                    }
                }
            }
        }

        #endregion

        #region Event handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs from the event and directly from Initialize. It takes the pattern control on the
        /// selected page and asks it for an end date counted from the start date with its time
        /// removed. The result is written to txtEndBy only after being clamped into
        /// MinDate..MaxDate, because DateTimePicker.Value throws ArgumentOutOfRangeException
        /// outside that range.
        /// </summary>
        private void tabPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabPageBase objTabPage = tabPattern.SelectedTab;
            if (objTabPage != null)
            {
                // Each tab page hosts its pattern control as its only child, at index 0.
                RecurrencePatternControl ctlRecurrencePattern =
                    objTabPage.Controls.Count > 0 ? objTabPage.Controls[0] as RecurrencePatternControl : null;
                // Does nothing once "End by" is checked, so switching tabs never overwrites a date
                // the user picked or one loaded from the pattern. It also does nothing before
                // Initialize has stored RecurrenceInfo, because SelectedIndexChanged can fire
                // while the designer adds tab pages.
                if (ctlRecurrencePattern != null
                    && RecurrenceInfo != null
                    && (m_intShowOptions & ERecurrencePatternEditorShowOptions.RangeEndBy) == ERecurrencePatternEditorShowOptions.RangeEndBy
                    && !optEndBy.Checked)
                {
                    // Compute a date value for optEndBy, in case the user selects the radio button.
                    DateTime dtEndBy = ctlRecurrencePattern.GetEndByDate(RecurrenceInfo.StartDateTime.Date, 9);
                    // Example: a computed date past MaxDate shows MaxDate, one before the caller's
                    // minimum shows MinDate, and any date in between is shown as computed.
                    if (dtEndBy > txtEndBy.MaxDate)
                    {
                        txtEndBy.Value = txtEndBy.MaxDate;
                    }
                    else if (dtEndBy < txtEndBy.MinDate)
                    {
                        txtEndBy.Value = txtEndBy.MinDate;
                    }
                    else
                    {
                        txtEndBy.Value = dtEndBy;
                    }
                }
            }
        }

        /// <summary>
        /// pnlRecurrence holds the pattern tabs and range options but not chkEnabled, which sits
        /// directly in groupBox1. The box therefore stays clickable while everything else is
        /// disabled.
        /// </summary>
        private void chkEnable_CheckedChanged(object sender, EventArgs e)
        {
            pnlRecurrence.Enabled = chkEnabled.Checked;
        }

        /// <summary>
        /// The designer starts txtOccurences disabled. From then on it follows optOccurences,
        /// including the programmatic checks made in Initialize.
        /// </summary>
        private void optOccurences_CheckedChanged(object sender, EventArgs e)
        {
            txtOccurences.Enabled = optOccurences.Checked;
        }

        /// <summary>
        /// Like txtOccurences, txtEndBy starts disabled in the designer and follows its radio
        /// button.
        /// </summary>
        private void optEndBy_CheckedChanged(object sender, EventArgs e)
        {
            txtEndBy.Enabled = optEndBy.Checked;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed check keeps a second Dispose call from disposing components again or
            // detaching the handler again.
            if (!IsDisposed && bIsDisposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
                // Detached before base disposal so that tearing down the tab pages cannot raise
                // SelectedIndexChanged into a half-disposed control.
                tabPattern.SelectedIndexChanged -= tabPattern_SelectedIndexChanged;
                // With the reference cleared, RecurrenceInfo returns null and a later handler call
                // does nothing.
                m_objRecurrenceInfo = null;
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Component Designer generated code

        private IContainer components;
        private DailyPatternControl dailyPattern;
        private WeeklyPatternControl weeklyPattern;
        private MonthlyPatternControl monthlyPattern;
        private YearlyPatternControl yearlyPattern;
        /// <summary>
        /// The three range radio buttons sit in different containers (tblRange, pnlOccurences,
        /// pnlEndBy) and share the GroupName "Range".
        /// </summary>
        private RadioButtonEx optEndBy;
        private RadioButtonEx optOccurences;
        private RadioButtonEx optNoEndDate;
        private DateTimePicker txtEndBy;
        private Label label5;
        private VSHeader hdrPattern;
        private VSHeader hdrRange;
        private OptionTabControl tabPattern;
        private TabPageBase tpDaily;
        private TabPageBase tpWeekly;
        private TabPageBase tpMonthly;
        private TabPageBase tpYearly;
        private Panel panel1;
        private CheckBox chkEnabled;
        private Panel pnlRecurrence;
        private GroupBox groupBox1;
        private CalendarNumericUpDown txtOccurences;
        private FlowLayoutPanel pnlOccurences;
        private TableLayoutPanel tblRange;
        private FlowLayoutPanel pnlEndBy;
        private Panel panel2;

        /// <summary>
        /// pnlRecurrence's children all dock Top and are added in reverse order. They stack
        /// downward as hdrPattern at y 0, tabPattern at 31, panel1 at 202, hdrRange at 242 and
        /// panel2 at 273, since 31+171=202, 202+40=242 and 242+31=273. panel2's left padding of 100
        /// equals the tab pages' x offset of 100. Each BeginInit or SuspendLayout is paired with an
        /// EndInit or ResumeLayout at the end.
        /// </summary>
        private void InitializeComponent()
        {
            txtEndBy = new DateTimePicker();
            label5 = new Label();
            optEndBy = new RadioButtonEx();
            optOccurences = new RadioButtonEx();
            optNoEndDate = new RadioButtonEx();
            hdrPattern = new VSHeader();
            hdrRange = new VSHeader();
            panel1 = new Panel();
            chkEnabled = new CheckBox();
            pnlRecurrence = new Panel();
            panel2 = new Panel();
            tblRange = new TableLayoutPanel();
            pnlOccurences = new FlowLayoutPanel();
            txtOccurences = new CalendarNumericUpDown();
            pnlEndBy = new FlowLayoutPanel();
            tabPattern = new OptionTabControl();
            tpDaily = new TabPageBase();
            dailyPattern = new DailyPatternControl();
            tpWeekly = new TabPageBase();
            weeklyPattern = new WeeklyPatternControl();
            tpMonthly = new TabPageBase();
            monthlyPattern = new MonthlyPatternControl();
            tpYearly = new TabPageBase();
            yearlyPattern = new YearlyPatternControl();
            groupBox1 = new GroupBox();
            ((ISupportInitialize)hdrPattern).BeginInit();
            ((ISupportInitialize)hdrRange).BeginInit();
            pnlRecurrence.SuspendLayout();
            panel2.SuspendLayout();
            tblRange.SuspendLayout();
            pnlOccurences.SuspendLayout();
            ((ISupportInitialize)txtOccurences).BeginInit();
            pnlEndBy.SuspendLayout();
            ((ISupportInitialize)tabPattern).BeginInit();
            tabPattern.SuspendLayout();
            tpDaily.SuspendLayout();
            ((ISupportInitialize)dailyPattern).BeginInit();
            tpWeekly.SuspendLayout();
            ((ISupportInitialize)weeklyPattern).BeginInit();
            tpMonthly.SuspendLayout();
            ((ISupportInitialize)monthlyPattern).BeginInit();
            tpYearly.SuspendLayout();
            ((ISupportInitialize)yearlyPattern).BeginInit();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            //
            // txtEndBy
            //
            txtEndBy.CustomFormat = "ddd dd.MM.yyyy";
            txtEndBy.Enabled = false;
            txtEndBy.Format = DateTimePickerFormat.Custom;
            txtEndBy.Location = new Point(62, 0);
            txtEndBy.Margin = new Padding(0, 0, 4, 0);
            txtEndBy.Name = "txtEndBy";
            txtEndBy.Size = new Size(186, 20);
            txtEndBy.TabIndex = 8;
            //
            // label5
            //
            label5.AutoSize = true;
            pnlOccurences.SetFlowBreak(label5, true);
            label5.Location = new Point(121, 0);
            label5.Margin = new Padding(0, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new Size(63, 13);
            label5.TabIndex = 7;
            label5.Text = "occurences";
            //
            // optEndBy
            //
            optEndBy.AutoSize = true;
            optEndBy.GroupName = "Range";
            optEndBy.Location = new Point(0, 0);
            optEndBy.Margin = new Padding(0, 0, 4, 0);
            optEndBy.Name = "optEndBy";
            optEndBy.Size = new Size(58, 17);
            optEndBy.TabIndex = 5;
            optEndBy.TabStop = true;
            optEndBy.Text = "End by";
            optEndBy.UseVisualStyleBackColor = true;
            optEndBy.CheckedChanged += optEndBy_CheckedChanged;
            //
            // optOccurences
            //
            optOccurences.AutoSize = true;
            optOccurences.GroupName = "Range";
            optOccurences.Location = new Point(0, 0);
            optOccurences.Margin = new Padding(0, 0, 4, 0);
            optOccurences.Name = "optOccurences";
            optOccurences.Size = new Size(68, 17);
            optOccurences.TabIndex = 4;
            optOccurences.Text = "End after";
            optOccurences.UseVisualStyleBackColor = true;
            optOccurences.CheckedChanged += optOccurences_CheckedChanged;
            //
            // optNoEndDate
            //
            optNoEndDate.AutoSize = true;
            optNoEndDate.Checked = true;
            optNoEndDate.GroupName = "Range";
            optNoEndDate.Location = new Point(0, 0);
            optNoEndDate.Margin = new Padding(0, 0, 4, 10);
            optNoEndDate.Name = "optNoEndDate";
            optNoEndDate.Size = new Size(84, 17);
            optNoEndDate.TabIndex = 3;
            optNoEndDate.TabStop = true;
            optNoEndDate.Text = "&No end date";
            optNoEndDate.UseVisualStyleBackColor = true;
            //
            // hdrPattern
            //
            hdrPattern.Dock = DockStyle.Top;
            hdrPattern.ForeColor = SystemColors.Highlight;
            hdrPattern.HeaderStyle = EVSHeaderStyle.Underline;
            hdrPattern.Image = null;
            hdrPattern.Location = new Point(0, 0);
            hdrPattern.MaximumSize = new Size(0, 31);
            hdrPattern.MinimumSize = new Size(0, 31);
            hdrPattern.Name = "hdrPattern";
            hdrPattern.Size = new Size(636, 31);
            hdrPattern.TabIndex = 6;
            hdrPattern.Text = "Recurrence Pattern";
            //
            // hdrRange
            //
            hdrRange.Dock = DockStyle.Top;
            hdrRange.ForeColor = SystemColors.Highlight;
            hdrRange.HeaderStyle = EVSHeaderStyle.Underline;
            hdrRange.Image = null;
            hdrRange.Location = new Point(0, 242);
            hdrRange.MaximumSize = new Size(0, 31);
            hdrRange.MinimumSize = new Size(0, 31);
            hdrRange.Name = "hdrRange";
            hdrRange.Size = new Size(636, 31);
            hdrRange.TabIndex = 7;
            hdrRange.Text = "Range of Recurrence";
            //
            // panel1
            //
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 202);
            panel1.Name = "panel1";
            panel1.Size = new Size(636, 40);
            panel1.TabIndex = 10;
            //
            // chkEnabled
            //
            chkEnabled.AutoSize = true;
            chkEnabled.Checked = true;
            chkEnabled.CheckState = CheckState.Checked;
            chkEnabled.Location = new Point(20, 0);
            chkEnabled.Name = "chkEnabled";
            chkEnabled.Size = new Size(113, 17);
            chkEnabled.TabIndex = 11;
            chkEnabled.Text = "Enable recurrence";
            chkEnabled.UseVisualStyleBackColor = true;
            chkEnabled.CheckedChanged += chkEnable_CheckedChanged;
            //
            // pnlRecurrence
            //
            pnlRecurrence.AutoScroll = true;
            pnlRecurrence.Controls.Add(panel2);
            pnlRecurrence.Controls.Add(hdrRange);
            pnlRecurrence.Controls.Add(panel1);
            pnlRecurrence.Controls.Add(tabPattern);
            pnlRecurrence.Controls.Add(hdrPattern);
            pnlRecurrence.Dock = DockStyle.Fill;
            pnlRecurrence.Location = new Point(20, 53);
            pnlRecurrence.Name = "pnlRecurrence";
            pnlRecurrence.Size = new Size(636, 502);
            pnlRecurrence.TabIndex = 12;
            //
            // panel2
            //
            panel2.AutoSize = true;
            panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel2.Controls.Add(tblRange);
            panel2.Dock = DockStyle.Top;
            panel2.Location = new Point(0, 273);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(100, 0, 0, 0);
            panel2.Size = new Size(636, 81);
            panel2.TabIndex = 13;
            //
            // tblRange
            //
            tblRange.AutoSize = true;
            tblRange.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tblRange.ColumnCount = 1;
            tblRange.ColumnStyles.Add(new ColumnStyle());
            tblRange.Controls.Add(optNoEndDate, 0, 0);
            tblRange.Controls.Add(pnlOccurences, 0, 1);
            tblRange.Controls.Add(pnlEndBy, 0, 2);
            tblRange.Dock = DockStyle.Fill;
            tblRange.Location = new Point(100, 0);
            tblRange.Name = "tblRange";
            tblRange.RowCount = 3;
            tblRange.RowStyles.Add(new RowStyle());
            tblRange.RowStyles.Add(new RowStyle());
            tblRange.RowStyles.Add(new RowStyle());
            tblRange.Size = new Size(536, 81);
            tblRange.TabIndex = 12;
            //
            // pnlOccurences
            //
            pnlOccurences.AutoSize = true;
            pnlOccurences.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlOccurences.Controls.Add(optOccurences);
            pnlOccurences.Controls.Add(txtOccurences);
            pnlOccurences.Controls.Add(label5);
            pnlOccurences.Location = new Point(0, 27);
            pnlOccurences.Margin = new Padding(0, 0, 4, 10);
            pnlOccurences.Name = "pnlOccurences";
            pnlOccurences.Size = new Size(188, 20);
            pnlOccurences.TabIndex = 0;
            //
            // txtOccurences
            //
            txtOccurences.Enabled = false;
            txtOccurences.Location = new Point(72, 0);
            txtOccurences.Margin = new Padding(0, 0, 4, 0);
            txtOccurences.Name = "txtOccurences";
            txtOccurences.Size = new Size(45, 20);
            txtOccurences.TabIndex = 6;
            txtOccurences.Value = 10;
            //
            // pnlEndBy
            //
            pnlEndBy.AutoSize = true;
            pnlEndBy.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlEndBy.Controls.Add(optEndBy);
            pnlEndBy.Controls.Add(txtEndBy);
            pnlEndBy.Location = new Point(0, 57);
            pnlEndBy.Margin = new Padding(0, 0, 4, 4);
            pnlEndBy.Name = "pnlEndBy";
            pnlEndBy.Size = new Size(252, 20);
            pnlEndBy.TabIndex = 4;
            //
            // tabPattern
            //
            tabPattern.BackColor = Color.Transparent;
            tabPattern.BorderColor = Color.FromArgb(127, 157, 185);
            tabPattern.BorderStyle = ETabBorderStyle.SolidLeft;
            tabPattern.Controls.Add(tpDaily);
            tabPattern.Controls.Add(tpWeekly);
            tabPattern.Controls.Add(tpMonthly);
            tabPattern.Controls.Add(tpYearly);
            tabPattern.Cursor = Cursors.Default;
            tabPattern.Dock = DockStyle.Top;
            tabPattern.HoverForeColor = SystemColors.ActiveCaption;
            tabPattern.ItemSize = new Size(100, 30);
            tabPattern.Location = new Point(0, 31);
            tabPattern.Name = "tabPattern";
            tabPattern.SelectedBackColor = Color.White;
            tabPattern.SelectedForeColor = SystemColors.Highlight;
            tabPattern.Size = new Size(636, 171);
            tabPattern.TabIndex = 9;
            tabPattern.SelectedIndexChanged += tabPattern_SelectedIndexChanged;
            //
            // tpDaily
            //
            tpDaily.BackColor = Color.White;
            tpDaily.Controls.Add(dailyPattern);
            tpDaily.Location = new Point(100, 1);
            tpDaily.Name = "tpDaily";
            tpDaily.Padding = new Padding(10);
            tpDaily.Size = new Size(535, 169);
            tpDaily.TabIndex = 0;
            tpDaily.Text = "Daily";
            //
            // dailyPattern
            //
            dailyPattern.AutoScroll = true;
            dailyPattern.BackColor = Color.Transparent;
            dailyPattern.BorderStyle = BorderStyle.None;
            dailyPattern.Dock = DockStyle.Fill;
            dailyPattern.Location = new Point(10, 10);
            dailyPattern.Margin = new Padding(5);
            dailyPattern.Name = "dailyPattern";
            dailyPattern.Size = new Size(515, 149);
            dailyPattern.TabIndex = 0;
            //
            // tpWeekly
            //
            tpWeekly.BackColor = Color.White;
            tpWeekly.Controls.Add(weeklyPattern);
            tpWeekly.Location = new Point(100, 1);
            tpWeekly.Name = "tpWeekly";
            tpWeekly.Padding = new Padding(10);
            tpWeekly.Size = new Size(535, 169);
            tpWeekly.TabIndex = 1;
            tpWeekly.Text = "Weekly";
            //
            // weeklyPattern
            //
            weeklyPattern.AutoScroll = true;
            weeklyPattern.BackColor = Color.Transparent;
            weeklyPattern.BorderStyle = BorderStyle.None;
            weeklyPattern.Dock = DockStyle.Fill;
            weeklyPattern.Location = new Point(10, 10);
            weeklyPattern.Margin = new Padding(5);
            weeklyPattern.Name = "weeklyPattern";
            weeklyPattern.Size = new Size(515, 149);
            weeklyPattern.TabIndex = 0;
            //
            // tpMonthly
            //
            tpMonthly.BackColor = Color.White;
            tpMonthly.Controls.Add(monthlyPattern);
            tpMonthly.Location = new Point(100, 1);
            tpMonthly.Name = "tpMonthly";
            tpMonthly.Padding = new Padding(10);
            tpMonthly.Size = new Size(535, 169);
            tpMonthly.TabIndex = 2;
            tpMonthly.Text = "Monthly";
            //
            // monthlyPattern
            //
            monthlyPattern.AutoScroll = true;
            monthlyPattern.BackColor = Color.Transparent;
            monthlyPattern.BorderStyle = BorderStyle.None;
            monthlyPattern.Dock = DockStyle.Fill;
            monthlyPattern.Location = new Point(10, 10);
            monthlyPattern.Margin = new Padding(5);
            monthlyPattern.Name = "monthlyPattern";
            monthlyPattern.Size = new Size(515, 149);
            monthlyPattern.TabIndex = 0;
            //
            // tpYearly
            //
            tpYearly.BackColor = Color.White;
            tpYearly.Controls.Add(yearlyPattern);
            tpYearly.Location = new Point(100, 1);
            tpYearly.Name = "tpYearly";
            tpYearly.Padding = new Padding(10);
            tpYearly.Size = new Size(535, 169);
            tpYearly.TabIndex = 3;
            tpYearly.Text = "Yearly";
            //
            // yearlyPattern
            //
            yearlyPattern.AutoScroll = true;
            yearlyPattern.BackColor = Color.Transparent;
            yearlyPattern.BorderStyle = BorderStyle.None;
            yearlyPattern.Dock = DockStyle.Fill;
            yearlyPattern.Location = new Point(10, 10);
            yearlyPattern.Margin = new Padding(5);
            yearlyPattern.Name = "yearlyPattern";
            yearlyPattern.Size = new Size(515, 149);
            yearlyPattern.TabIndex = 0;
            //
            // groupBox1
            //
            groupBox1.Controls.Add(pnlRecurrence);
            groupBox1.Controls.Add(chkEnabled);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(20, 40, 20, 20);
            groupBox1.Size = new Size(676, 575);
            groupBox1.TabIndex = 14;
            groupBox1.TabStop = false;
            //
            // RecurrencePatternEditorControl
            //
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(groupBox1);
            Margin = new Padding(4);
            Name = "RecurrencePatternEditorControl";
            Size = new Size(676, 575);
            ((ISupportInitialize)hdrPattern).EndInit();
            ((ISupportInitialize)hdrRange).EndInit();
            pnlRecurrence.ResumeLayout(false);
            pnlRecurrence.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            tblRange.ResumeLayout(false);
            tblRange.PerformLayout();
            pnlOccurences.ResumeLayout(false);
            pnlOccurences.PerformLayout();
            ((ISupportInitialize)txtOccurences).EndInit();
            pnlEndBy.ResumeLayout(false);
            pnlEndBy.PerformLayout();
            ((ISupportInitialize)tabPattern).EndInit();
            tabPattern.ResumeLayout(false);
            tpDaily.ResumeLayout(false);
            ((ISupportInitialize)dailyPattern).EndInit();
            tpWeekly.ResumeLayout(false);
            ((ISupportInitialize)weeklyPattern).EndInit();
            tpMonthly.ResumeLayout(false);
            ((ISupportInitialize)monthlyPattern).EndInit();
            tpYearly.ResumeLayout(false);
            ((ISupportInitialize)yearlyPattern).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
