/*
 * Attaches a pop-up completion list to text controls and replaces the text being typed with the
 * item the user picks. Each enabled control is wrapped in an IAutoCompleteTextBox and kept in a
 * dictionary. Its key, focus, mouse and form events either close the menu or restart a one-shot
 * timer. When the timer fires, ShowAutoCompleteInternal takes either the whole text or the run of
 * pattern characters around the caret, asks the AutoCompleteSource to fill a collection, and shows
 * the sorted items in a ToolStripDropDown that hosts the custom-painted AutoCompleteListBox. An
 * asynchronous source first gets a spinner row and a second timer; the search then runs through
 * LoadManager, and a generation counter guarded by m_objAsyncLock drops any result that a newer
 * show has overtaken. Enter, Tab or a double-click goes through DoSelect, which raises Selecting,
 * writes the item's value into the fragment, closes the menu and raises Selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices.ComTypes;
using Privivan;
using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Runtime;
using Privivan.Ui.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Autocomplete popup menu for winforms
    /// </summary>
    [ProvideProperty("UseAutoCompleteMenu", typeof(Control))]
    public class AutoCompleteMenu : DisposableComponent, IExtenderProvider, ISupportInitialize
    {
        /// <summary>
        /// Serves as both the cap and the starting size of the list control:
        /// ApplyDropDownProperties sets the list to this size before each opening, and the list's
        /// own AdjustSize then shrinks it to fit its content.
        /// </summary>
        public static readonly Size DefaultMaximumSize = new Size(500, 200);
        public static readonly Color DefaultMenuItemForeColor = SystemColors.ControlText;
        public static readonly Color DefaultMenuItemSearchForeColor = SystemColors.ActiveCaption;
        public static readonly Color DefaultMenuItemSelectedBackColorFrom = Color.White;
        public static readonly Color DefaultMenuItemSelectedBackColorTo = Color.Orange;
        public static readonly Color DefaultMenuItemSelectedForeColor = SystemColors.ControlText;
        public static readonly Color DefaultMenuItemSelectedSearchForeColor = SystemColors.ActiveCaption;
        private static readonly Color DefaultProgressCircleColor = Color.Blue;

        /// <summary>
        /// Milliseconds; used as the list ToolTip's AutomaticDelay and as the display time passed
        /// to TooltipUtility.ShowModalTooltip.
        /// </summary>
        public const int DefaultToolTipDuration = 300;
        public const bool DefaultAutoPopup = true;
        public const bool DefaultCaptureFocus = false;
        public const int DefaultMinimumFragmentLength = 1;
        public const bool DefaultEnabled = true;
        public const RightToLeft DefaultRightToLeft = RightToLeft.No;
        public const bool DefaultAllowsTabKey = true;
        /// <summary>
        /// Delay in milliseconds between a keystroke and the attempt to show the menu; each new
        /// keystroke restarts it, so the menu only appears once typing pauses this long.
        /// </summary>
        public const int DefaultAppearInterval = 500;
        /// <summary>
        /// Delay in milliseconds between showing the spinner row and starting a background search
        /// on an asynchronous source.
        /// </summary>
        public const int DefaultSearchingInterval = 1000;
        /// <summary>
        /// The regex is tested against one character at a time by IsValidCharacter, so with this
        /// value a caret fragment is a run of word characters and dots, such as "obj.Name" inside
        /// "x = obj.Name;".
        /// </summary>
        public const string DefaultSearchPattern = @"[\w\.]";
        /// <summary>
        /// Also serves as the column where item images are drawn; OnPaint centres each image inside
        /// this width, so a 16-pixel image gets (18 - 16) / 2 = 1 pixel of margin.
        /// </summary>
        public const int DefaultLeftPadding = 18; // 16(ItemImage) + 2
        public const bool DefaultMatchWholeText = true;
        /// <summary>
        /// These string forms feed DefaultValueAttribute(typeof(Color), string), which needs a
        /// constant; each must name the same color as the matching static readonly field above, or
        /// the designer would persist values that equal the real default.
        /// </summary>
        public const string DefaultMenuItemForeColorString = "ControlText";
        public const string DefaultMenuItemSearchForeColorString = "ActiveCaption";
        public const string DefaultMenuItemSelectedBackColorFromString = "White";
        public const string DefaultMenuItemSelectedBackColorToString = "Orange";
        public const string DefaultMenuItemSelectedForeColorString = "ControlText";
        public const string DefaultMenuItemSelectedSearchForeColorString = "ActiveCaption";
        private const string DefaultProgressCircleColorText = "Blue";
        private const string DefaultSearchingText = "Searching...";

        /// <summary>
        /// Created lazily by the DropDown property; IsShowing reads this field directly so that
        /// asking whether the menu is open never builds the drop-down.
        /// </summary>
        private AutoCompleteDropDown m_objDropDown;
        private bool m_bCaptureFocus = DefaultCaptureFocus;
        private SafeTimer m_objTimer; // for ShowAutoCompleteInternal
        private SafeTimer m_objAsyncTimer; // for searching async datasource
        /// <summary>
        /// Maps each control that had SetUseAutoCompleteMenu(true) to the wrapper made for it; null
        /// until the first registration and again after Dispose.
        /// </summary>
        private Dictionary<Control, IAutoCompleteTextBox> m_objControls;
        /// <summary>
        /// Compiled form of SearchPattern; the SearchPattern setter clears it, and the SearchRegex
        /// getter rebuilds it on the next read.
        /// </summary>
        private Regex m_objSearchRegex;
        private IAutoCompleteSource m_objAutoCompleteSource;
        private RightToLeft m_intRightToLeft = DefaultRightToLeft;
        private Font m_objFont;
        private ImageList m_objImageList;
        private IAsyncLoadManager m_objLoadManager;
        #region Asynchronous
        /// <summary>
        /// Generation number for asynchronous searches: each background search captures a fresh
        /// incremented value, and every ShowAutoCompleteInternal increments it again, so a search
        /// whose captured value no longer equals the current one drops its results instead of
        /// showing them.
        /// </summary>
        private volatile int m_intAsyncCounter;
        /// <summary>
        /// Makes ShowAutoCompleteInternal and the UI-thread completion of a background search run
        /// one at a time, so a result cannot be applied halfway through a new show.
        /// </summary>
        private readonly object m_objAsyncLock = new object();
        #endregion

        #region Events
        /// <summary>
        /// Occurs when menu is opening.
        /// </summary>
        public event CancelEventHandler Opening;

        /// <summary>
        /// Occurs when an autocomplete item is selecting.
        /// </summary>
        public event AutoCompleteItemSelectingEventHandler Selecting;

        /// <summary>
        /// Occurs when an autocomplete item is selected.
        /// </summary>
        public event AutoCompleteItemSelectedEventHandler Selected;

        /// <summary>
        /// Occurs when AutoCompleteMenu need search text to display menu items.
        /// </summary>
        public event AutoCompleteSearchTextNeededEventHandler SearchTextNeeded;

        /// <summary>
        /// Occurs when the value of the <see cref="AutoCompleteSource"/> property is changing.
        /// </summary>
        public event EventHandler AutoCompleteSourceChanging;

        /// <summary>
        /// Occurs when the value of the <see cref="AutoCompleteSource"/> property has changed.
        /// </summary>
        public event EventHandler AutoCompleteSourceChanged;
        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoCompleteMenu( IContainer objContainer )
            : base( objContainer )
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Asynchronous data loading manager
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public IAsyncLoadManager LoadManager
        {
            get
            {
                return m_objLoadManager;
            }
            set
            {
                m_objLoadManager = value;
            }
        }

        /// <summary>
        /// Gets whether at least asynchronous load is working.
        /// </summary>
        [Browsable( false )]
        public virtual bool IsLoading
        {
            get
            {
                // False when no load manager has been assigned, so callers need no null check.
                return null != m_objLoadManager && m_objLoadManager.IsLoading;
            }
        }

        /// <summary>
        /// Drop down control
        /// </summary>
        private AutoCompleteDropDown DropDown
        {
            get
            {
                // Built on first use; the ItemSelected subscription is added exactly once here and
                // removed in Dispose.
                if( null == m_objDropDown )
                {
                    m_objDropDown = new AutoCompleteDropDown( this );
                    // ItemSelected is raised by a double-click on a list item and leads to
                    // DoSelect.
                    m_objDropDown.List.ItemSelected += new EventHandler( ListControl_ItemSelected );
                }

                return m_objDropDown;
            }
        }

        /// <summary>
        /// Item selected event handler
        /// </summary>
        private void ListControl_ItemSelected( object sender, EventArgs e )
        {
            // Uses the text box that ApplyDropDownProperties stored on the list when the menu
            // opened, because the list has no other link to the control it serves.
            DoSelect( this.DropDown.List.TextBox );
        }

        /// <summary>
        /// Maximum size of popup menu
        /// </summary>
        [Description( "Maximum size of popup menu" )]
        public Size MaximumSize
        {
            get
            {
                return m_szMaximumSize;
            }
            set
            {
                m_szMaximumSize = value;
            }
        }

        /// <summary>
        /// Gets whether the <see cref="MaximumSize"/> property has to be serialized.
        /// </summary>
        private bool ShouldSerializeMaximumSize()
        {
            // Size cannot be a DefaultValue constant, so the designer calls this
            // ShouldSerialize/Reset pair to decide whether to write MaximumSize and how to restore
            // it.
            return this.MaximumSize != DefaultMaximumSize;
        }

        private Size m_szMaximumSize = DefaultMaximumSize;

        /// <summary>
        /// Resets the <see cref="MaximumSize"/> property to its default value.
        /// </summary>
        private void ResetMaximumSize()
        {
            this.MaximumSize = DefaultMaximumSize;
        }

        /// <summary>
        /// Font for menu
        /// </summary>
        public Font Font
        {
            get
            {
                // Callers always get a font: while none has been set, the system default is
                // returned instead of null.
                if( null != m_objFont )
                {
                    return m_objFont;
                }

                // fallback
                return SystemFonts.DefaultFont;
            }

            set
            {
                if( m_objFont != value )
                {
                    m_objFont = value;
                }
            }
        }

        /// <summary>
        /// Gets whether the <see cref="Font"/> property has to be serialized.
        /// </summary>
        private bool ShouldSerializeFont()
        {
            // An unset font is not persisted; the getter falls back to the system font on its own.
            if( null == m_objFont )
            {
                return false;
            }

            // A font that is the system default is also not written, since reading it back would
            // produce the same result as leaving it unset.
            if( m_objFont == SystemFonts.DefaultFont )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets the <see cref="Font"/> property to its default value.
        /// </summary>
        private void ResetFont()
        {
            // Clears the field instead of storing the system font, so the getter goes back to its
            // fallback.
            m_objFont = null;
        }

        /// <summary>
        /// Left padding of text
        /// </summary>
        [DefaultValue( DefaultLeftPadding )]
        [Description( "Left padding of text" )]
        public int LeftPadding
        {
            get
            {
                return m_intLeftPadding;
            }
            set
            {
                m_intLeftPadding = value;
            }
        }

        /// <summary>
        /// Images for menu items
        /// </summary>
        [DefaultValue( null )]
        public ImageList ImageList
        {
            get
            {
                return m_objImageList;
            }
            set
            {
                m_objImageList = value;
            }
        }

        /// <summary>
        /// Enables or disables this component
        /// </summary>
        [DefaultValue( DefaultEnabled )]
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        private bool m_bEnabled = DefaultEnabled;

        /// <summary>
        /// Match a text written by user with whole text (not around of caret)
        /// </summary>
        [DefaultValue( DefaultMatchWholeText )]
        public bool MatchWholeText
        {
            get
            {
                return m_bMatchWholeText;
            }
            set
            {
                m_bMatchWholeText = value;
            }
        }

        private bool m_bMatchWholeText = DefaultMatchWholeText;

        /// <summary>
        /// AutocompleteMenu will popup automatically (when user writes text). Otherwise it will popup only programmatically or by Ctrl-Space
        /// </summary>
        [DefaultValue( DefaultAutoPopup )]
        [Description( "AutocompleteMenu will popup automatically (when user writes text). Otherwise it will popup only programmatically or by Ctrl-Space." )]
        public bool AutoPopup
        {
            get
            {
                return m_bAutoPopup;
            }
            set
            {
                m_bAutoPopup = value;
            }
        }

        private bool m_bAutoPopup = DefaultAutoPopup;

        /// <summary>
        /// AutocompleteMenu will capture focus when opening.
        /// </summary>
        [DefaultValue( DefaultCaptureFocus )]
        [Description( "AutocompleteMenu will capture focus when opening." )]
        public bool CaptureFocus
        {
            get
            {
                return m_bCaptureFocus;
            }
            set
            {
                m_bCaptureFocus = value;
            }
        }

        /// <summary>
        /// Gets/Sets whether the component should draw right-to-left for RTL languages.
        /// </summary>
        [DefaultValue( DefaultRightToLeft )]
        [Description( "Indicates whether the component should draw right-to-left for RTL languages." )]
        public RightToLeft RightToLeft
        {
            get
            {
                return m_intRightToLeft;
            }

            set
            {
                m_intRightToLeft = value;
            }
        }

        /// <summary>
        /// The source that populates the items collection of the drop down.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [DefaultValue( null )]
        public IAutoCompleteSource AutoCompleteSource
        {
            get
            {
                return m_objAutoCompleteSource;
            }

            set
            {
                // Routed through SetAutoCompleteSource so that assigning the property also raises
                // the changing and changed events.
                this.SetAutoCompleteSource( value );
            }
        }

        /// <summary>
        /// Sets the value for AutoCompleteSource.
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>The old value; may be null.</returns>
        public IAutoCompleteSource SetAutoCompleteSource( IAutoCompleteSource value )
        {
            // Assigning the same reference raises no events and returns null; null is also
            // returned when the previous source was null, so the return value alone does not tell
            // the two cases apart.
            if( value != m_objAutoCompleteSource )
            {
                IAutoCompleteSource objOldValue = m_objAutoCompleteSource;

                // Changing is raised while the field still holds the old source, so handlers can
                // read AutoCompleteSource to detach from it; Changed follows after the new source
                // is stored.
                this.OnAutoCompleteSourceChanging( EventArgs.Empty );
                m_objAutoCompleteSource = value;
                this.OnAutoCompleteSourceChanged( EventArgs.Empty );

                return objOldValue;
            }

            return null;
        }

        /// <summary>
        /// Raises the <see cref="AutoCompleteSourceChanging"/> event.
        /// </summary>
        protected virtual void OnAutoCompleteSourceChanging( EventArgs e )
        {
            if( null != AutoCompleteSourceChanging )
            {
                AutoCompleteSourceChanging( this, e );
            }
        }

        /// <summary>
        /// Raises the <see cref="AutoCompleteSourceChanged"/> event.
        /// </summary>
        protected virtual void OnAutoCompleteSourceChanged( EventArgs e )
        {
            if( null != AutoCompleteSourceChanged )
            {
                AutoCompleteSourceChanged( this, e );
            }
        }

        /// <summary>
        /// Applies Color table for application.
        /// </summary>
        public void ApplyColorTable( UiProfessionalColorTable objColorTable )
        {
            // Copies four colors from the table; the selected-item search color is always set to
            // ActiveCaption, and the unselected item colors are left unchanged.
            this.ProgressCircleColor = objColorTable.ProgressCurrentColor;
            this.MenuItemSelectedForeColor = objColorTable.MenuItemSelected;
            this.MenuItemSelectedBackColorFrom = objColorTable.MenuItemSelectedGradientBegin;
            this.MenuItemSelectedBackColorTo = objColorTable.MenuItemSelectedGradientEnd;
            this.MenuItemSelectedSearchForeColor = SystemColors.ActiveCaption;
        }

        /// <summary>
        /// Back color for progress circle
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultProgressCircleColorText )]
        public Color ProgressCircleColor
        {
            get
            {
                return m_intProgressCircleColor;
            }
            set
            {
                // Stores the value only; nothing is repainted here. The list reads this color when
                // StartProgress runs, so a change shows up at the next progress start.
                if( value != m_intProgressCircleColor )
                {
                    m_intProgressCircleColor = value;
                }
            }
        }

        private Color m_intProgressCircleColor = DefaultProgressCircleColor;

        /// <summary>
        /// Gets or sets fore color for menu item
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultMenuItemForeColorString )]
        public Color MenuItemForeColor
        {
            get
            {
                return m_intMenuItemForeColor;
            }
            set
            {
                m_intMenuItemForeColor = value;
            }
        }

        private Color m_intMenuItemForeColor = DefaultMenuItemForeColor;

        /// <summary>
        /// Fore color for menu item (search pattern, see <see cref="SearchPattern"/>)
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultMenuItemSearchForeColorString )]
        public Color MenuItemSearchForeColor
        {
            get
            {
                return m_intMenuItemSearchForeColor;
            }
            set
            {
                m_intMenuItemSearchForeColor = value;
            }
        }

        private Color m_intMenuItemSearchForeColor = DefaultMenuItemSearchForeColor;

        /// <summary>
        /// Back color for selected menu item (from)
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultMenuItemSelectedBackColorFromString )]
        public Color MenuItemSelectedBackColorFrom
        {
            get
            {
                return m_intMenuItemSelectedBackColorFrom;
            }
            set
            {
                m_intMenuItemSelectedBackColorFrom = value;
            }
        }

        private Color m_intMenuItemSelectedBackColorFrom = DefaultMenuItemSelectedBackColorFrom;

        /// <summary>
        /// Back color for selected menu item (to)
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultMenuItemSelectedBackColorToString )]
        public Color MenuItemSelectedBackColorTo
        {
            get
            {
                return m_intMenuItemSelectedBackColorTo;
            }
            set
            {
                m_intMenuItemSelectedBackColorTo = value;
            }
        }

        private Color m_intMenuItemSelectedBackColorTo = DefaultMenuItemSelectedBackColorTo;

        /// <summary>
        /// Fore color for selected menu item
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultMenuItemSelectedForeColorString )]
        public Color MenuItemSelectedForeColor
        {
            get
            {
                return m_intMenuItemSelectedForeColor;
            }
            set
            {
                m_intMenuItemSelectedForeColor = value;
            }
        }

        private Color m_intMenuItemSelectedForeColor = DefaultMenuItemSelectedForeColor;

        /// <summary>
        /// Fore color for menu item (search pattern, see <see cref="SearchPattern"/>)
        /// </summary>
        [DefaultValue( typeof( Color ), DefaultMenuItemSelectedSearchForeColorString )]
        public Color MenuItemSelectedSearchForeColor
        {
            get
            {
                return m_intMenuItemSelectedSearchForeColor;
            }
            set
            {
                m_intMenuItemSelectedSearchForeColor = value;
            }
        }

        private Color m_intMenuItemSelectedSearchForeColor = DefaultMenuItemSelectedSearchForeColor;

        /// <summary>
        /// Regex pattern for search fragment around caret
        /// </summary>
        [Description( "Regex pattern for search fragment around caret" )]
        [DefaultValue( DefaultSearchPattern )]
        public string SearchPattern
        {
            get
            {
                return m_strSearchPattern;
            }
            set
            {
                // Clearing the cached regex makes the next SearchRegex read compile the new
                // pattern, so an invalid pattern throws from the Regex constructor at that first
                // use rather than here.
                if( m_strSearchPattern != value )
                {
                    m_strSearchPattern = value;
                    m_objSearchRegex = null;
                }
            }
        }

        /// <summary>
        /// Instance of regular expression
        /// </summary>
        [Browsable( false )]
        protected Regex SearchRegex
        {
            get
            {
                if( null == m_objSearchRegex )
                {
                    // Compiled on first access after construction or after a pattern change, then
                    // reused for every character test in GetFragment.
                    m_objSearchRegex = new Regex( SearchPattern );
                }

                return m_objSearchRegex;
            }
        }

        /// <summary>
        /// Display this text while searching
        /// </summary>
        [Description( "Display text while searching" )]
        [DefaultValue( DefaultSearchingText )]
        [Localizable( true )]
        public string SearchingText
        {
            get
            {
                return m_strSearchingText;
            }
            set
            {
                if( m_strSearchingText != value )
                {
                    m_strSearchingText = value;
                }
            }
        }

        /// <summary>
        /// Minimum fragment length for popup
        /// </summary>
        [Description( "Minimum fragment length for popup" )]
        [DefaultValue( DefaultMinimumFragmentLength )]
        public int MinimumFragmentLength
        {
            get
            {
                return m_intMinimumFragmentLength;
            }

            set
            {
                m_intMinimumFragmentLength = value;
            }
        }

        /// <summary>
        /// Allows TAB for select menu item
        /// </summary>
        [Description( "Allows TAB for select menu item" )]
        [DefaultValue( DefaultAllowsTabKey )]
        public bool AllowsTabKey
        {
            get
            {
                return m_bAllowsTabKey;
            }

            set
            {
                m_bAllowsTabKey = value;
            }
        }

        /// <summary>
        /// Interval of appear menu (ms)
        /// </summary>
        [Description( "Interval of menu appear (ms)" )]
        [DefaultValue( DefaultAppearInterval )]
        public int AppearInterval
        {
            get
            {
                return m_intAppearInterval;
            }

            set
            {
                m_intAppearInterval = value;
            }
        }

        /// <summary>
        /// Interval to start searching (in ms)
        /// </summary>
        [Description( "Interval of menu start searching (ms)" )]
        [DefaultValue( DefaultSearchingInterval )]
        public int SearchingInterval
        {
            get
            {
                return m_intSearchingInterval;
            }

            set
            {
                m_intSearchingInterval = value;
            }
        }

        /// <summary>
        /// Tooltip display duration.
        /// </summary>
        [DefaultValue( DefaultToolTipDuration )]
        public int ToolTipDuration
        {
            get
            {
                return m_intToolTipDuration;
            }

            set
            {
                m_intToolTipDuration = value;
            }
        }

        /// <summary>
        /// The backing fields start from the same Default constants named in the DefaultValue
        /// attributes, so the designer writes only values that differ from these.
        /// </summary>
        private int m_intAppearInterval = DefaultAppearInterval;
        private bool m_bAllowsTabKey = DefaultAllowsTabKey;
        private int m_intMinimumFragmentLength = DefaultMinimumFragmentLength;
        private string m_strSearchPattern = DefaultSearchPattern;
        private int m_intSearchingInterval = DefaultSearchingInterval;
        private int m_intLeftPadding = DefaultLeftPadding;
        private int m_intToolTipDuration = DefaultToolTipDuration;
        private string m_strSearchingText = DefaultSearchingText;

        #endregion

        #region Protected Methods: StartTimer, StopTimer

        /// <summary>
        /// Protected method for starting timer used in ShowAutoComplete
        /// </summary>
        /// <param name="objWrapper"></param>
        /// <param name="intInterval"></param>
        protected void StartTimer( IAutoCompleteTextBox objWrapper, int intInterval )
        {
            // Stopping first makes this a debounce: a tick still pending from an earlier keystroke
            // is dropped, and only the most recent call's interval counts.
            this.StopTimer();

            // One timer is made and reused for the component's whole life, so its Tick handler is
            // attached exactly once.
            if( null == m_objTimer )
            {
                m_objTimer = new SafeTimer();
                m_objTimer.Tick += new SafeTimerTickEventHandler( this.Timer_Tick );
            }

            m_objTimer.IntervalInMilliseconds = intInterval;
            // The shared timer carries the target wrapper as its state; if two controls start it
            // in turn, the later call's wrapper is the one shown.
            m_objTimer.State = objWrapper;
            m_objTimer.Start();
        }

        /// <summary>
        /// Protected method for stopping timer used in ShowAutoComplete
        /// </summary>
        protected void StopTimer()
        {
            if( null != m_objTimer )
            {
                m_objTimer.Stop();
            }
        }

        #endregion

        #region Private Method: Timer_Tick
        /// <summary>
        /// Private method to handle timer tick
        /// </summary>
        private void Timer_Tick( object sender, SafeTimerTickEventArgs e )
        {
            SafeTimer objTimer = (SafeTimer)sender;
            // Stopped on its first tick, which makes each start a single delayed call.
            objTimer.Stop();

            IAutoCompleteTextBox objWrapper = (IAutoCompleteTextBox)(e.State);
            // InvokeIfRequired runs ShowAutoCompleteInternal on the control's thread if the tick
            // arrives on another one; bIsForced false means AutoPopup and MinimumFragmentLength
            // still apply.
            objWrapper.Control.InvokeIfRequired( () => { ShowAutoCompleteInternal( objWrapper, false ); } );
        }

        #endregion

        #region Protected Methods: StartAsyncTimer, StopAsyncTimer

        /// <summary>
        /// Starts an asynchronous timer with interval.
        /// </summary>
        protected void StartAsyncTimer( IAutoCompleteTextBox objWrapper, int intInterval )
        {
            // Same restart rule as StartTimer: an earlier pending search tick is cancelled before
            // the new one is scheduled.
            this.StopAsyncTimer();

            if( null == m_objAsyncTimer )
            {
                m_objAsyncTimer = new SafeTimer();
                // Attached once when the timer is first made; Dispose removes this handler.
                m_objAsyncTimer.Tick += AsyncTimer_Tick;
            }

            m_objAsyncTimer.IntervalInMilliseconds = intInterval;
            m_objAsyncTimer.State = objWrapper;
            m_objAsyncTimer.Start();
        }

        /// <summary>
        /// Stops asynchronous timer.
        /// </summary>
        protected void StopAsyncTimer()
        {
            if( null != m_objAsyncTimer )
            {
                m_objAsyncTimer.Stop();
            }
        }

        private void AsyncTimer_Tick( object sender, SafeTimerTickEventArgs e )
        {
            SafeTimer objTimer = (SafeTimer)sender;
            // One-shot, like Timer_Tick: the background search runs once per start.
            objTimer.Stop();

            IAutoCompleteTextBox objWrapper = (IAutoCompleteTextBox)(e.State);

            objWrapper.Control.InvokeIfRequired( () =>
            {
                // The fragment is read when the timer fires, not when it was started, so any text
                // typed during SearchingInterval is included in the search.
                AutoCompleteTextRange objFragment = this.GetFragment( objWrapper );
                string strFragmentText = objFragment.Text;

                // A blank or whitespace-only fragment starts no background search.
                if( false == string.IsNullOrWhiteSpace( strFragmentText ) )
                {
                    // The state argument, SafeCounter.Increment(ref m_intAsyncCounter), is
                    // evaluated before BeginInvoke runs, so this search's generation becomes the
                    // current one at once and any search already in flight is overtaken.
                    this.LoadManager.BeginInvoke( () =>
                        {
                            // background
                            AutoCompleteItemCollection objVisibleItems = null;
                            int intSelectedItemIndex = 0;

                            AsyncInvokeContext objContext = AsyncInvokeContext.Current;
                            // The generation this search was started with; it is compared with
                            // m_intAsyncCounter both before populating and before showing.
                            int intAsyncCounter = (int)objContext.AsyncState;

                            IAutoCompleteSource objAutoCompleteSource = this.AutoCompleteSource;
                            IAsyncAutoCompleteSource objAsyncDataSource = objAutoCompleteSource as IAsyncAutoCompleteSource;

                            IAutoCompleteListControl objListControl = this.DropDown.List;

                            // searching
                            if( null != objAsyncDataSource )
                            {
                                objVisibleItems = new AutoCompleteItemCollection();
                                intSelectedItemIndex = 0;

                                // A fragment shorter than MinimumFragmentLength leaves
                                // objVisibleItems empty, which leads to the menu being closed
                                // below if this search is still current.
                                if( strFragmentText.Length >= this.MinimumFragmentLength )
                                {
                                    const EAutoCompleteCompareType enCompareType = EAutoCompleteCompareType.Contains;

                                    // Checked before the potentially slow population: if a newer
                                    // show or search has already incremented the counter, the work
                                    // is skipped.
                                    if( intAsyncCounter == SafeCounter.Get( ref m_intAsyncCounter ) )
                                    {
                                        intSelectedItemIndex = objAsyncDataSource.PopulateItemsAsync( objVisibleItems, strFragmentText, objFragment, enCompareType );
                                    }
                                }

                                // SendNotAborted runs the completion delegate back on the invoking
                                // side; everything in it runs under m_objAsyncLock, so it cannot
                                // interleave with ShowAutoCompleteInternal.
                                objContext.SendNotAborted( () =>
                                    {
                                        lock( m_objAsyncLock )
                                        {
                                            this.GetFragment( objWrapper );
                                            string strNewFragmentText = objFragment.Text;

                                            // Checked again after the search, because typing
                                            // during the search may have run
                                            // ShowAutoCompleteInternal, which increments the
                                            // counter; a stale result then leaves the menu
                                            // untouched.
                                            if( intAsyncCounter == SafeCounter.Get( ref m_intAsyncCounter ) )
                                            {
                                                // A current search with no results closes the menu,
                                                // which also removes the spinner row that
                                                // ShowAutoCompleteInternal put up.
                                                if( objVisibleItems.Count == 0 )
                                                {
                                                    this.Close();
                                                    return;
                                                }
                                                else if( string.Equals( strFragmentText, strNewFragmentText, StringComparison.OrdinalIgnoreCase ) )
                                                {
                                                    // The spinner is stopped before the items are shown,
                                                    // so the list's AdjustSize no longer reserves the
                                                    // loading row when it computes the height.
                                                    objListControl.StopProgress();
                                                    // bIsForced false keeps a single result from being
                                                    // inserted automatically; the user still has to
                                                    // choose it.
                                                    this.ShowAutoCompleteItemsInternal( objWrapper, objListControl, objVisibleItems, intSelectedItemIndex, objFragment, false );
                                                }
                                            }
                                        }
                                    }
                                );
                            }
                        },
                        () =>
                        {
                            AsyncInvokeContext.Current.EndInvokeIgnoreAbort();
                        },
                        SafeCounter.Increment( ref m_intAsyncCounter )
                    );
                }
            } );
        }
        #endregion

        #region Private Methods: GetFragment, IsValidCharacter

        /// <summary>
        /// Gets current fragment around caret
        /// </summary>
        private AutoCompleteTextRange GetFragment( IAutoCompleteTextBox objWrapper )
        {
            // case: search text is selected by autocomplete
            if( objWrapper.SelectionLength > 0 )
            {
                // With a selection present, the range is returned as its constructor builds it,
                // skipping the caret scans below.
                return new AutoCompleteTextRange( objWrapper );
            }

            string strText = objWrapper.Text;
            AutoCompleteTextRange objResult = new AutoCompleteTextRange( objWrapper );

            // Empty text gives the range 0..0.
            if( string.IsNullOrEmpty( strText ) )
            {
                objResult.Start = 0;
                objResult.End = 0;

                return objResult;
            }

            // match the whole search text against the source
            if( this.MatchWholeText )
            {
                // With MatchWholeText the entire text is the fragment, wherever the caret is.
                objResult.Start = 0;
                objResult.End = strText.Length;

                return objResult;
            }

            // match the search text fragment around caret against the source
            int intIndex = objWrapper.SelectionStart;

            // Scans forward from the caret while characters match the pattern; End becomes the
            // index just past the last matching character. For "ab cd" with the caret at 4, 'd'
            // matches and the scan stops at 5.
            int intEnd = intIndex;
            Regex objRegex = this.SearchRegex;

            // end index
            while( intEnd >= 0 && intEnd < strText.Length )
            {
                char intChar = strText[intEnd];
                if( false == this.IsValidCharacter( intChar, objRegex ) )
                {
                    break;
                }

                ++intEnd;
            }

            objResult.End = intEnd;

            // start index
            int intStart = intIndex;

            // Scans backward from the caret, testing the character before each position; for the
            // same "ab cd" example, 'c' at 3 matches and the space at 2 does not, so Start is 3
            // and the fragment is "cd".
            while( intStart > 0 && intStart - 1 < strText.Length )
            {
                char intChar = strText[intStart - 1];
                if( false == this.IsValidCharacter( intChar, objRegex ) )
                {
                    break;
                }

                --intStart;
            }

            objResult.Start = intStart;

            // output
            return objResult;
        }

        /// <summary>
        /// Returns true if char is valid search pattern char
        /// </summary>
        protected virtual bool IsValidCharacter( char intChar, Regex objSearchRegex )
        {
            // Each character is matched on its own as a one-character string, so SearchPattern
            // only works as a per-character class here; anchors or multi-character sequences
            // cannot match across characters.
            string strText = intChar.ToString();
            return objSearchRegex.IsMatch( strText );
        }
        #endregion

        #region Attach/Detach

        /// <summary>
        /// Gets whether autocomplete is enabled for specified control
        /// </summary>
        /// <param name="objControl">Control to check whether it works via autocomplete.</param>
        /// <returns>State whether <paramref name="objControl"/> is auto completed by this instance.</returns>
        protected bool TryGetWrapper( object objControl, out IAutoCompleteTextBox objOutWrapper )
        {
            objOutWrapper = null;

            // An object that is itself an IAutoCompleteTextBox is accepted directly, without being
            // in m_objControls, so GetUseAutoCompleteMenu reports true for it even if it was never
            // registered.
            if( objControl is IAutoCompleteTextBox )
            {
                objOutWrapper = (IAutoCompleteTextBox)objControl;
                return true;
            }

            if( null != m_objControls )
            {
                // The dictionary lookup treats objControl as a Control; registered entries are
                // keyed by the original control, not by the wrapper.
                if( m_objControls.TryGetValue( (Control)objControl, out objOutWrapper ) )
                {
                    return true;
                }
            }

            // failure
            return false;
        }

        /// <summary>
        /// Gets an instance of IAutoCompleteTextBox from control.
        /// </summary>
        /// <param name="objControl">Control which causes IAutoCompleteTextBox</param>
        /// <returns>IAutoCompleteTextBox instance</returns>
        protected IAutoCompleteTextBox GetWrapper( object objControl )
        {
            IAutoCompleteTextBox objResult;

            if( false == this.TryGetWrapper( objControl, out objResult ) )
            {
                // Used where a wrapper is required, such as Show and TextBox_KeyDown; an
                // unregistered control ends the call here.
                throw new ArgumentException( "Unable to get the event provider!", "objControl" );
            }

            return objResult;
        }

        /// <summary>
        /// Gets whether autocomplete is enabled for specified control.
        /// </summary>
        /// <param name="objControl">Control which produces IAutoCompleteTextBox.</param>
        /// <returns>Is which autocomplete enabled for <paramref name="objControl"/>?</returns>
        [DefaultValue( false )]
        public bool GetUseAutoCompleteMenu( Control objControl )
        {
            IAutoCompleteTextBox objOutWrapper;

            if( this.TryGetWrapper( objControl, out objOutWrapper ) )
            {
                return true;
            }

            // failure
            return false;
        }

        /// <summary>
        /// Enables or disables autocomplete for control.
        /// </summary>
        /// <param name="objControl">Control which produces IAutoCompleteTextBox.</param>
        /// <param name="bUseAutoComplete">Use autocomplete feature or not?</param>
        [DefaultValue( false )]
        public void SetUseAutoCompleteMenu( Control objControl, bool bUseAutoComplete )
        {
            // Enabling an already registered control does nothing and disabling an unregistered
            // one does nothing, so repeated designer calls are harmless.
            if( bUseAutoComplete )
            {
                if( null == m_objControls )
                {
                    m_objControls = new Dictionary<Control, IAutoCompleteTextBox>();
                }

                if( false == m_objControls.ContainsKey( objControl ) )
                {
                    // CreateWrapperInstance throws for unsupported control types before anything
                    // is stored, so a failed call leaves the dictionary unchanged.
                    IAutoCompleteTextBox objWrapper = CreateWrapperInstance( objControl );
                    // AddListeners looks for the form through FindForm; while the control is not
                    // yet placed on a form no form handlers are attached, and EndInit attaches
                    // them for every registered wrapper later.
                    AddListeners( objWrapper );

                    m_objControls.Add( objControl, objWrapper );
                }
            }
            else
            {
                IAutoCompleteTextBox objWrapper;

                if( null != m_objControls && m_objControls.TryGetValue( objControl, out objWrapper ) )
                {
                    // Handlers are removed before the wrapper is disposed, so the wrapper cannot
                    // call back into this menu while it is being torn down.
                    RemoveListeners( objWrapper );
                    m_objControls.Remove( objControl );
                    objWrapper.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates an instance of IAutoCompleteTextBox.
        /// </summary>
        /// <param name="objTextBox">a type of textbox.</param>
        /// <returns>IAutoCompleteTextBox instance</returns>
        protected virtual IAutoCompleteTextBox CreateWrapperInstance( Object objTextBox )
        {
            // The order of these tests matters: a ready-made IAutoCompleteTextBox or provider
            // takes precedence, and RichTextBox is tested before TextBoxBase because it derives
            // from it and has its own wrapper.
            if( objTextBox is IAutoCompleteTextBox )
            {
                return new AutoCompleteTextBoxWrapper( (IAutoCompleteTextBox)objTextBox );
            }
            if( objTextBox is IAutoCompleteTextBoxProvider )
            {
                return ( (IAutoCompleteTextBoxProvider)objTextBox ).CreateAutoCompleteTextBox();
            }
            else if( objTextBox is RichTextBox )
            {
                return new RichTextBoxAutoCompleteTextBoxWrapper( (RichTextBox)objTextBox );
            }
            else if( objTextBox is TextBoxBase )
            {
                return new TextBoxBaseAutoCompleteTextBoxWrapper( (TextBoxBase)objTextBox );
            }
            else
            {
                // CanExtend accepts the same four kinds of object, so the designer only offers
                // UseAutoCompleteMenu on controls this method can wrap.
                throw new ArgumentException( "Unsupported control type!", "objTextBox" );
            }
        }

        /// <summary>
        /// Adds event handlers for control.
        /// </summary>
        /// <param name="objWrapper">Control that produces IAutoCompleteTextBox</param>
        protected void AddListeners( IAutoCompleteTextBox objWrapper )
        {
            // Losing focus, scrolling and mouse clicks close the menu, key presses drive it, and
            // disposal closes it and detaches these handlers.
            objWrapper.LostFocus += new EventHandler( TextBox_LostFocus );
            objWrapper.Scroll += new ScrollEventHandler( TextBox_Scroll );
            objWrapper.MouseDown += new MouseEventHandler( TextBox_MouseDown );
            objWrapper.KeyDown += new KeyEventHandler( TextBox_KeyDown );
            objWrapper.Disposing += new EventHandler( TextBox_Disposing );

            AddFormListeners( objWrapper );
        }

        /// <summary>
        /// Removes event handlers for control.
        /// </summary>
        /// <param name="objWrapper">Control that produces IAutoCompleteTextBox</param>
        protected void RemoveListeners( IAutoCompleteTextBox objWrapper )
        {
            // Removing by method group works because a delegate compares equal when its target and
            // method match the one added.
            objWrapper.LostFocus -= TextBox_LostFocus;
            objWrapper.Scroll -= TextBox_Scroll;
            objWrapper.MouseDown -= TextBox_MouseDown;
            objWrapper.KeyDown -= TextBox_KeyDown;
            objWrapper.Disposing -= TextBox_Disposing;

            RemoveFormListeners( objWrapper );
        }

        /// <summary>
        /// Adds <see cref="Form"/> event handlers
        /// </summary>
        /// <param name="objWrapper"></param>
        private void AddFormListeners( IAutoCompleteTextBox objWrapper )
        {
            // The drop-down is placed once at a point relative to the control and does not follow
            // the form, so moving, starting a resize or losing focus on the form closes it.
            Form objForm = objWrapper.FindForm();

            if( null != objForm )
            {
                objForm.LocationChanged += new EventHandler( Form_LocationChanged );
                objForm.ResizeBegin += new EventHandler( Form_LocationChanged );
                objForm.LostFocus += new EventHandler( Form_LocationChanged );
                objForm.FormClosing += new FormClosingEventHandler( Form_FormClosing );
            }
        }

        /// <summary>
        /// Removes <see cref="Form"/> event handlers.
        /// </summary>
        /// <param name="objWrapper"></param>
        protected void RemoveFormListeners( IAutoCompleteTextBox objWrapper )
        {
            // RemoveListeners calls this; it reaches the same form only if the control is still on
            // it.
            Form objForm = objWrapper.FindForm();

            if( null != objForm )
            {
                // Each new delegate here equals the one added in AddFormListeners, so these lines
                // remove those handlers.
                objForm.LocationChanged -= new EventHandler( Form_LocationChanged );
                objForm.ResizeBegin -= new EventHandler( Form_LocationChanged );
                objForm.LostFocus -= new EventHandler( Form_LocationChanged );
                objForm.FormClosing -= new FormClosingEventHandler( Form_FormClosing );
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Disposing event handler
        /// </summary>
        private void TextBox_Disposing( object sender, EventArgs e )
        {
            // The menu is closed before detaching, so a pending timer tick cannot try to show it
            // for a control that is going away.
            this.Close();

            IAutoCompleteTextBox objWrapper;
            if( this.TryGetWrapper( sender, out objWrapper ) )
            {
                RemoveListeners( objWrapper );
            }
        }

        /// <summary>
        /// Lost focus event handler
        /// </summary>
        private void TextBox_LostFocus( object sender, EventArgs e )
        {
            // Focus that moves into the drop-down or its list, as with CaptureFocus, must not close
            // the menu.
            if( false == this.DropDown.ContainsFocus )
            {
                Close();
            }
        }

        /// <summary>
        /// Mouse wheel event handler
        /// </summary>
        private void TextBox_Scroll( object sender, ScrollEventArgs e )
        {
            // Scrolling the text moves the fragment away from where the drop-down was placed, so
            // the menu is closed.
            this.Close();
        }

        /// <summary>
        /// Mouse down event handler
        /// </summary>
        private void TextBox_MouseDown( object sender, MouseEventArgs e )
        {
            // A click moves the caret and can change the fragment, so the open menu is dismissed.
            this.Close();
        }

        /// <summary>
        /// Key down event handler
        /// </summary>
        private void TextBox_KeyDown( object sender, KeyEventArgs e )
        {
            // The key handler is reached only for registered controls, so GetWrapper does not
            // throw here.
            IAutoCompleteTextBox objWrapper = GetWrapper( sender );

            // While the menu is open, navigation keys are consumed; every other key refreshes the
            // list after a timer delay.
            if( this.DropDown.Visible )
            {
                if( this.ProcessKeyInternal( objWrapper, e.KeyCode, e.Modifiers ) )
                {
                    // SuppressKeyPress keeps the handled key (for example Enter or an arrow) from
                    // also acting on the text box.
                    e.SuppressKeyPress = true;
                    return;
                }

                if( e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete )
                {
                    // Deleting text waits the full AppearInterval (500 ms by default) before
                    // refreshing, instead of the 1 ms used for ordinary typing.
                    this.StartTimer( objWrapper, this.AppearInterval );
                    return;
                }

                // Any other key refreshes the open list almost at once; the 1 ms delay lets the
                // key change the text before the fragment is read.
                this.StartTimer( objWrapper, 1 );
                return;
            }

            // Ctrl+Space forces the menu open at once, ignoring AutoPopup and
            // MinimumFragmentLength, and the space is not typed.
            if( e.Modifiers == Keys.Control && e.KeyCode == Keys.Space )
            {
                this.ShowAutoCompleteInternal( objWrapper, true );
                e.SuppressKeyPress = true;
                return;
            }

            // With the menu hidden, every other key schedules a show after AppearInterval;
            // ShowAutoCompleteInternal then decides whether anything appears.
            this.StartTimer( objWrapper, m_intAppearInterval );
        }

        /// <summary>
        /// Process key if menu is shown.
        /// </summary>
        private bool ProcessKeyInternal(
            IAutoCompleteTextBox objWrapper,
            Keys intKeyCode,
            Keys keyModifiers )
        {
            // Rows per page for PageUp/PageDown; for example a 200-pixel drop-down with 28-pixel
            // items moves 7 items.
            int intPageOffset = this.DropDown.Height / this.DropDown.List.ItemHeight;

            // Keys are handled only with no modifier, so Shift+Down or Ctrl+Enter fall through to
            // the text box.
            if( keyModifiers == Keys.None )
            {
                switch( intKeyCode )
                {
                    case Keys.Down:
                        // Without MatchWholeText, Down on the last item returns false, so the
                        // caller restarts the timer instead of consuming the key;
                        // SelectNextItemInternal clamps the index either way.
                        if( this.MatchWholeText || this.SelectedItemIndex < this.DropDown.List.Items.Count - 1 )
                        {
                            this.SelectNextItemInternal( 1 );
                            return true;
            }
                        break;

                    case Keys.PageDown:
                        this.SelectNextItemInternal( intPageOffset );
                        return true;

                    case Keys.Up:
                        // Same rule as Down: Up on the first item is consumed only when
                        // MatchWholeText is on.
                        if( this.MatchWholeText || this.SelectedItemIndex > 0 )
                        {
                            this.SelectNextItemInternal( -1 );
                            return true;
                        }

                        break;

                    case Keys.PageUp:
                        this.SelectNextItemInternal( -intPageOffset );
                        return true;

                    case Keys.Enter:
                        // Enter is always consumed while the menu is open, even if DoSelect finds
                        // no valid selection and does nothing.
                        this.DoSelect( objWrapper );
                        return true;

                    case Keys.Tab:
                        // With AllowsTabKey off, Tab returns false and the caller starts the
                        // refresh timer, so focus handling of Tab is left to the form.
                        if( this.AllowsTabKey )
                        {
                            this.DoSelect( objWrapper );
                            return true;
                        }
                        break;

                    case Keys.Left:
                    case Keys.Right:
                        // Left and Right close the menu but return false, so the caret still moves
                        // and TextBox_KeyDown then starts the 1 ms timer, which can reopen the
                        // menu for the fragment at the new caret position.
                        this.Close();
                        break;

                    case Keys.Escape:
                        // Escape closes the menu and is consumed so the form does not also react
                        // to it.
                        this.Close();
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region SelectedItem

        /// <summary>
        /// Gets/Sets selected menu item number
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public int SelectedItemIndex
        {
            get
            {
                // Reading or writing the index goes to the list, which builds the drop-down on
                // first use.
                return this.DropDown.List.SelectedIndex;
            }
            set
            {
                this.DropDown.List.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets selected menu item number
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public object SelectedItem
        {
            get
            {
                return this.DropDown.List.SelectedItem;
            }
        }


        /// <summary>
        /// Changes the selected item
        /// </summary>
        private void SelectNextItemInternal( int intOffset )
        {
            // Moves by the offset and clamps into range; with 10 items at index 8, an offset of 7
            // gives 15, which is clamped to 9, and with no selection (-1) an offset of 1 gives 0.
            int intIndex = this.SelectedItemIndex;
            intIndex += intOffset;

            int intItemCount = this.DropDown.List.Items.Count;

            // With an empty list the selection is left as it is.
            if( intItemCount > 0 )
            {
                if( intIndex >= intItemCount )
                {
                    intIndex = intItemCount - 1;
                }
                else if( intIndex < 0 )
                {
                    intIndex = 0;
                }

                this.SelectedItemIndex = intIndex;
            }
        }

        /// <summary>
        /// Select item
        /// </summary>
        private void DoSelect( IAutoCompleteTextBox objWrapper )
        {
            // backup
            int intIndex = this.SelectedItemIndex;
            // An index outside the list, such as -1 for no selection, makes DoSelect do nothing
            // and raise no events.
            int intCount = this.DropDown.List.Items.Count;

            // check
            if( intIndex >= 0 &&
                intIndex < intCount )
            {
                object objItem = this.SelectedItem;
                // The fragment is taken before any event handler runs, so the text replaced is the
                // one that was current when the user chose.
                AutoCompleteTextRange objFragment = this.GetFragment( objWrapper );

                // A handler of Selecting can stop the selection (Cancel), which leaves the menu
                // open, or take it over (Handled), which leaves the text to it.
                AutoCompleteItemSelectingEventArgs objSelectingArgs = new AutoCompleteItemSelectingEventArgs( objWrapper.Control, objItem, intIndex );
                // Selecting gets the control, the item and its index; see the note above for what
                // Cancel and Handled do.
                this.OnSelecting( objSelectingArgs );
                if( objSelectingArgs.Cancel )
                {
                    return;
                }

                if( !objSelectingArgs.Handled )
                {
                    // replace the search text
                    string strItemText = GetItemValue( objItem );
                    // Writing Text on the range replaces that span of the control's text with the
                    // item's value.
                    objFragment.Text = strItemText;
                }

                // Focus goes back to the text control before closing, since with CaptureFocus the
                // list may have held it.
                objWrapper.Control.Focus();
                this.Close();

                // Selected is raised after the menu has closed, so handlers see the final text and
                // a hidden menu.
                this.OnSelected( new AutoCompleteItemSelectedEventArgs( objWrapper.Control, objItem ) );
            }
        }

        /// <summary>
        /// Gets the object to insert in a text string.
        /// </summary>
        /// <returns></returns>
        private static string GetItemValue( object objItem )
        {
            // An IAutoCompleteItem inserts its Value, while the list displays its Text, so the
            // shown and inserted strings can differ; any other object uses ToString for both.
            IAutoCompleteItem objAutoCompleteItem = objItem as IAutoCompleteItem;
            if( null != objAutoCompleteItem )
            {
                return objAutoCompleteItem.Value;
            }

            return objItem.ToString();
        }
        #endregion

        #region Form events

        /// <summary>
        /// Form event handler
        /// </summary>
        private void Form_LocationChanged( object sender, EventArgs e )
        {
            // Registered for LocationChanged, ResizeBegin and LostFocus of the form; any of them
            // hides the menu.
            this.Close();
        }

        #endregion

        #region Menu container events

        /// <summary>
        /// Form closing event handler
        /// </summary>
        private void Form_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Closes the menu before its owning form goes away.
            this.Close();
        }

        #endregion

        #region ShowAutoCompleteInternal
        /// <summary>
        /// Shows popup menu immediately
        /// </summary>
        /// <param name="objControl">TextBox on which show menu</param>
        /// <param name="bIsForced">If True then MinimumFragmentLength will be ignored</param>
        public void Show( Control objControl, bool bIsForced )
        {
            // Throws ArgumentException for a control that was never registered; with bIsForced
            // true a single matching item is inserted without the menu appearing.
            IAutoCompleteTextBox objWrapper = this.GetWrapper( objControl );
            ShowAutoCompleteInternal( objWrapper, bIsForced );
        }

        /// <summary>
        /// Does actual showing operation
        /// </summary>
        private void ShowAutoCompleteInternal( IAutoCompleteTextBox objWrapper, bool bIsForced )
        {
            // necessary call any time, to cancel the asynchronous timer.
            lock( m_objAsyncLock )
            {
                // Both timers are stopped so that no pending tick repeats this work, and
                // everything runs under m_objAsyncLock to keep a background completion from
                // interleaving.
                this.StopTimer();
                this.StopAsyncTimer();

                // cancel if an asynchronous operation is active. 
                SafeCounter.Increment( ref m_intAsyncCounter );

                // false condition
                if( false == this.Enabled || objWrapper.IsReadOnly )
                {
                    this.Close();
                    return;
                }
                else if( false == bIsForced && false == this.AutoPopup )
                {
                    this.Close();
                    return;
                }

                // values by default
                IAutoCompleteSource objAutoCompleteSource = this.AutoCompleteSource;
                IAsyncAutoCompleteSource objAsyncDataSource = objAutoCompleteSource as IAsyncAutoCompleteSource;

                AutoCompleteTextRange objFragment = this.GetFragment( objWrapper );
                string strFragmentText = objFragment.Text;

                // For example, with the default minimum of 1, an empty fragment fails this check
                // and a one-letter fragment passes.
                bool bIsFragmentLengthOk = strFragmentText.Length >= this.MinimumFragmentLength;
                // The source decides per fragment whether the search is asynchronous, so one
                // source can answer short fragments at once and search others in the background.
                bool bIsAsync = null != objAsyncDataSource && objAsyncDataSource.IsAsync( strFragmentText );

                AutoCompleteItemCollection objVisibleItems = new AutoCompleteItemCollection();
                int intSelectedItemIndex = 0;

                // populate items if it is necessary
                if( null != objAutoCompleteSource && ( bIsForced | bIsFragmentLengthOk ) )
                {
                    const EAutoCompleteCompareType enCompareType = EAutoCompleteCompareType.Contains;
                    // The source returns the index of the item to preselect;
                    // ShowAutoCompleteItemsInternal corrects it if it is out of range.
                    intSelectedItemIndex = objAutoCompleteSource.PopulateItems( objVisibleItems, strFragmentText, objFragment, enCompareType );
                }

                // An empty result keeps the menu open only for an asynchronous search with a long
                // enough fragment, so that the spinner row can be shown while the background
                // search runs.
                if( objVisibleItems.Count == 0 )
                {
                    // popup capability for asynchronous behavior
                    if( false == bIsAsync || false == bIsFragmentLengthOk )
                    {
                        this.Close();
                        return;
                    }
                }

                IAutoCompleteListControl objListControl = this.DropDown.List;

                if( bIsAsync )
                {
                    // The spinner is started before the list is sized, so AdjustSize reserves the
                    // loading row above any items that were found synchronously.
                    objListControl.StartProgress();

                    // to make animation first
                    StartAsyncTimer( objWrapper, SearchingInterval );
                }
                else
                {
                    objListControl.StopProgress();
                }

                // Runs in both the synchronous and asynchronous cases; in the asynchronous case
                // the list may hold only the spinner row.
                ShowAutoCompleteItemsInternal( objWrapper, objListControl, objVisibleItems, intSelectedItemIndex, objFragment, bIsForced );
            }
        }

        /// <summary>
        /// Show auto complete item
        /// </summary>
        private void ShowAutoCompleteItemsInternal( IAutoCompleteTextBox objWrapper, IAutoCompleteListControl objListControl,
            AutoCompleteItemCollection objVisibleItems, int intSelectedItemIndex, AutoCompleteTextRange objFragment, bool bIsForced )
        {
            if( objVisibleItems.Count > 0 )
            {
                // An out-of-range preselection from the source falls back to the first item.
                if( intSelectedItemIndex < 0 || intSelectedItemIndex >= objVisibleItems.Count )
                {
                    intSelectedItemIndex = 0;
                }

                // The chosen item is remembered before sorting and its new position is looked up
                // afterwards; for [c, a, b] with index 0, sorting gives [a, b, c] and the index
                // becomes 2.
                object objSelectedItem = objVisibleItems[intSelectedItemIndex];

                objVisibleItems.Sort();
                intSelectedItemIndex = objVisibleItems.IndexOf( objSelectedItem );

                if( intSelectedItemIndex < 0 || intSelectedItemIndex >= objVisibleItems.Count )
                {
                    intSelectedItemIndex = 0;
                }

                objListControl.Items.Clear();
                // The list's items are replaced with the new collection.
                objListControl.Items.AddRange( objVisibleItems );
            }
            else
            {
                objListControl.Items.Clear();
            }

            // single item closed with the specific value
            if( bIsForced && objVisibleItems.Count == 1 && intSelectedItemIndex == 0 )
            {
                objListControl.SelectedIndex = intSelectedItemIndex;
                this.DoSelect( objWrapper );
                this.Close();
                return;
            }

            // The list uses this text to highlight matches when it paints; a SearchTextNeeded
            // handler can supply a different text from the fragment.
            objListControl.SearchText = GetSearchText( objFragment );
            // Nothing to list and no spinner running means there is nothing to show.
            if( objVisibleItems.Count == 0 && false == objListControl.IsRunning )
            {
                this.Close();
                return;
            }

            // Computed before the Opening event so that both paths below use the same position.
            Point intLocation = GetDropDownLocation( objWrapper, objFragment );

            if( false == this.IsShowing )
            {
                CancelEventArgs objArgs = new CancelEventArgs();
                // Opening is raised only when the menu goes from hidden to shown; a handler
                // setting Cancel leaves it hidden.
                this.OnOpening( objArgs );

                if( false == objArgs.Cancel )
                {
                    // Properties are applied only when the menu opens; this sets the list to
                    // MaximumSize, and UpdateItems then shrinks it to fit the content.
                    ApplyDropDownProperties( objWrapper );

                    // The order matters: the list sizes itself first, the drop-down then matches
                    // the list, and the selection is set last so ScrollToSelected works with the
                    // final client height.
                    objListControl.UpdateItems();

                    this.DropDown.AdjustSize();

                    if( objVisibleItems.Count > 0 )
                    {
                        this.DropDown.List.SelectedIndex = intSelectedItemIndex;
                    }

                    this.DropDown.List.ScrollToSelected();
                    this.DropDown.Show( objWrapper.Control, intLocation );

                    // With CaptureFocus the list takes focus. TextBox_LostFocus checks
                    // DropDown.ContainsFocus so that this focus move does not close the menu.
                    if( this.CaptureFocus )
                    {
                        // Moves keyboard focus into the list; from then on its ProcessCmdKey
                        // passes navigation keys to ProcessKeyInternal.
                        this.DropDown.ListControl.Focus();
                    }
                }
            }
            else
            {
                // An already open menu is refreshed without raising Opening or reapplying
                // properties; Show is called again so the drop-down moves to the new fragment
                // position.
                objListControl.UpdateItems();
                this.DropDown.AdjustSize();

                if( objVisibleItems.Count > 0 )
                {
                    this.DropDown.List.SelectedIndex = intSelectedItemIndex;
                }

                this.DropDown.List.ScrollToSelected();
                this.DropDown.Show( objWrapper.Control, intLocation );
            }
        }

        protected string GetSearchText( AutoCompleteTextRange objFragment )
        {
            // With a handler attached, the handler's SearchText replaces the fragment text;
            // without one, the fragment text is used.
            if( null != SearchTextNeeded )
            {
                AutoCompleteSearchTextNeededEventArgs objArgs = new AutoCompleteSearchTextNeededEventArgs( objFragment.Text );
                SearchTextNeeded( this, objArgs );
                return objArgs.SearchText;
            }

            return objFragment.Text;
        }

        /// <summary>
        /// Calculates screen position for popup menu
        /// </summary>
        private static Point GetDropDownLocation( IAutoCompleteTextBox objWrapper, AutoCompleteTextRange objFragment )
        {
            string strText = objWrapper.Text;

            bool bShiftNeeded = false;
            // Length of the whole text, used to detect a fragment that starts at or past the end.
            int intFragmentEnd = String.IsNullOrEmpty( strText ) ? 0 : strText.Length;

            // equalize an end index of the text and the caret.
            if( intFragmentEnd > 0 && objFragment.Start >= intFragmentEnd )
            {
                --objFragment.Start;

                // If that last character ends a line, its position is on the line above the caret,
                // so the menu is moved down one line below.
                if( strText.EndsWith( "\r" ) || strText.EndsWith( "\n" ) || strText.EndsWith( "\r\n" ) )
                {
                    bShiftNeeded = true;
                }
            }

            // Guards against a negative start before asking for a character position.
            int intFragmentStart = Math.Max( objFragment.Start, 0 );

            // client position from start index
            Point intLocation = objWrapper.GetPositionFromCharIndex( intFragmentStart );

            // client position from client
            int intFontHeight = objWrapper.Font.Height;
            // Places the menu 2 pixels right of the fragment and just below its line; a character
            // at (40, 3) with a 15-pixel font gives (42, 20).
            intLocation.Offset( 2, intFontHeight + 2 );

            // shift to fit caret
            if( bShiftNeeded )
            {
                // After a trailing line break the caret is on a new, empty line, so the menu moves
                // one more line down and back to the left edge.
                intLocation.Y += intFontHeight;
                intLocation.X = 2;
            }

            // exit
            return intLocation;
        }
        #endregion

        #region ListControl

        /// <summary>
        /// Assigns properties to control
        /// </summary>
        private void ApplyDropDownProperties( IAutoCompleteTextBox objWrapper )
        {
            // The host's direction is set separately from the list's, so both the drop-down frame
            // and the list get the same setting.
            this.DropDown.Host.RightToLeft = this.RightToLeft;
            Control objDropDownControl = this.DropDown.ListControl;

            objDropDownControl.MaximumSize = this.MaximumSize;
            // The list starts at the full MaximumSize; its AdjustSize then caps both width and
            // height at MaximumSize.
            objDropDownControl.Size = this.MaximumSize;
            objDropDownControl.Font = this.Font;
            objDropDownControl.RightToLeft = this.RightToLeft;

            // The list is always an AutoCompleteListBox here, so this cast succeeds; the check
            // keeps the method working if the control differs.
            IAutoCompleteListControl objListControl = objDropDownControl as IAutoCompleteListControl;

            if( null != objListControl )
            {
                objListControl.ImageList = this.ImageList;
                objListControl.LeftPadding = this.LeftPadding;
                // Tells the list which control it serves, so a double-click or a key pressed in
                // the list acts on the right text box.
                objListControl.TextBox = objWrapper;
            }
        }
        #endregion

        #region Close/Show

        /// <summary>
        /// Hides popup menu
        /// </summary>
        public void Close()
        {
            // Stopping both timers keeps a pending tick from reopening the menu after it was
            // dismissed; reading DropDown builds the drop-down if it does not exist yet.
            this.StopTimer();
            this.StopAsyncTimer();
            this.DropDown.Close();
        }

        /// <summary>
        /// Determines whether physical dropdown is shown.
        /// </summary>
        [Browsable( false )]
        public virtual bool IsShowing
        {
            get
            {
                // False when the drop-down has never been built, without building it.
                return null != m_objDropDown && m_objDropDown.Visible;
            }
        }


        /// <summary>
        /// Raises the <see cref="Opening"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnOpening( CancelEventArgs e )
        {
            if( null != Opening )
            {
                Opening( this, e );
            }
        }

        /// <summary>
        /// Raises the <see cref="Selecting"/> event.
        /// </summary>
        protected virtual void OnSelecting( AutoCompleteItemSelectingEventArgs e )
        {
            if( null != Selecting )
            {
                Selecting( this, e );
            }
        }

        /// <summary>
        /// Raises the <see cref="Selected"/> event.
        /// </summary>
        protected virtual void OnSelected( AutoCompleteItemSelectedEventArgs e )
        {
            if( null != Selected )
            {
                Selected( this, e );
            }
        }

        #endregion

        #region IExtenderProvider Members

        /// <summary>
        /// Gets whether the specific object can be extended by this provider.
        /// </summary>
        bool IExtenderProvider.CanExtend( object objExtendee )
        {
            // The menu never extends itself or another menu.
            if( objExtendee is AutoCompleteMenu )
            {
                return false;
            }

            // Same kinds of object that CreateWrapperInstance can wrap, so the designer never
            // offers a setting that would throw.
            if( objExtendee is TextBoxBase ||
                objExtendee is RichTextBox ||
                objExtendee is IAutoCompleteTextBox ||
                objExtendee is IAutoCompleteTextBoxProvider )
            {
                return true;
            }

            return false;
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Nothing is needed at the start of designer initialization.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// Designer code sets UseAutoCompleteMenu before the controls are placed on their form; by
        /// EndInit the forms exist, so the form handlers are attached here for every registered
        /// wrapper.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if( null != m_objControls )
            {
                foreach( IAutoCompleteTextBox objWrapper in m_objControls.Values )
                {
                    AddFormListeners( objWrapper );
                }
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Runs its cleanup only once: IsDisposed skips it on later calls, while base.Dispose is
        /// still called each time.
        /// </summary>
        protected override void Dispose( bool bIsDisposing )
        {
            if( false == this.IsDisposed )
            {
                if( bIsDisposing )
                {
                    // Timers are detached and disposed first, so no tick can reach the menu while
                    // the rest is torn down.
                    if( null != m_objTimer )
                    {
                        m_objTimer.Tick -= new SafeTimerTickEventHandler( this.Timer_Tick );
                        m_objTimer.Dispose();
                        m_objTimer = null;
                    }

                    if( null != m_objAsyncTimer )
                    {
                        m_objAsyncTimer.Tick -= new SafeTimerTickEventHandler( this.AsyncTimer_Tick );
                        m_objAsyncTimer.Dispose();
                        m_objAsyncTimer = null;
                    }

                    if( null != m_objControls )
                    {
                        // Each wrapper loses its handlers before it is disposed, as in
                        // SetUseAutoCompleteMenu(false).
                        foreach( IAutoCompleteTextBox objWrapper in m_objControls.Values )
                        {
                            RemoveListeners( objWrapper );
                            objWrapper.Dispose();
                        }

                        m_objControls.Clear();
                        m_objControls = null;
                    }

                    if( null != m_objDropDown )
                    {
                        IAutoCompleteListControl objListControl = m_objDropDown.List;
                        if( null != objListControl )
                        {
                            // Removes the subscription added when the drop-down was built; an
                            // equal new delegate removes it.
                            objListControl.ItemSelected -= new EventHandler( ListControl_ItemSelected );
                        }

                        m_objDropDown.Dispose();
                        m_objDropDown = null;
                    }

                    // The source is disposed together with the menu, which means the menu owns it
                    // once it is assigned.
                    if( null != m_objAutoCompleteSource )
                    {
                        ( (IDisposable)m_objAutoCompleteSource ).Dispose();
                        m_objAutoCompleteSource = null;
                    }

                    m_strSearchPattern = null;
                    m_objSearchRegex = null;
                    m_strSearchingText = null;
                    m_objFont = null;
                    m_objImageList = null;
                    m_objLoadManager = null;
                    // Clearing the events drops every subscriber reference that the component
                    // held.
                    this.Opening = null;
                    this.SearchTextNeeded = null;
                    this.Selecting = null;
                    this.Selected = null;
                    this.AutoCompleteSourceChanging = null;
                    this.AutoCompleteSourceChanged = null;
                }
            }

            base.Dispose( bIsDisposing );
        }
        #endregion

        /// <summary>
        /// The pop-up container: a ToolStripDropDown holding one ToolStripControlHost that wraps
        /// the list control, with its size managed explicitly instead of automatically.
        /// </summary>
        private class AutoCompleteDropDown : ToolStripDropDown
        {
            private AutoCompleteMenu m_objOwner;
            private ToolStripControlHost m_objHost;
            private Control m_objListControl;

            /// <summary>
            /// Constructor
            /// </summary>
            public AutoCompleteDropDown( AutoCompleteMenu objOwner )
                : base()
            {
                m_objOwner = objOwner;
                // With AutoClose off the drop-down does not hide itself on outside clicks or focus
                // changes; the menu closes it through its own handlers instead. AutoSize off lets
                // AdjustSize set the size.
                this.AutoClose = false;
                this.AutoSize = false;
                this.Margin = new Padding();
                this.Padding = new Padding();

                // The list takes the owner's settings when the drop-down is built; ImageList and
                // LeftPadding are applied again each time the menu opens, but ToolTipDuration only
                // here.
                m_objListControl = new AutoCompleteListBox
                {
                    LeftPadding = objOwner.LeftPadding,
                    ImageList = objOwner.ImageList,
                    ToolTipDuration = objOwner.ToolTipDuration,
                };

                // The 2-pixel margin on every side is why AdjustSize makes the drop-down 4 pixels
                // larger than the list in each direction.
                m_objHost = new ToolStripControlHost( m_objListControl )
                {
                    Margin = new Padding( 2, 2, 2, 2 ),
                    Padding = Padding.Empty,
                    AutoSize = false,
                    AutoToolTip = false,
                };

                this.Items.Add( m_objHost );
            }

            /// <summary>
            /// Owner provider
            /// </summary>
            public AutoCompleteMenu Owner
            {
                get
                {
                    return m_objOwner;
                }
            }

            /// <summary>
            /// Host
            /// </summary>
            public ToolStripControlHost Host
            {
                get
                {
                    return m_objHost;
                }
            }

            /// <summary>
            /// Control to display items
            /// </summary>
            public Control ListControl
            {
                get
                {
                    return m_objListControl;
                }
            }

            /// <summary>
            /// Control to display items
            /// </summary>
            public IAutoCompleteListControl List
            {
                get
                {
                    // The list is always an AutoCompleteListBox, which implements
                    // IAutoCompleteListControl, so this cast holds.
                    return (IAutoCompleteListControl)this.ListControl;
                }
            }

            /// <summary>
            /// Adjusts size
            /// </summary>
            public void AdjustSize()
            {
                Size objSize = this.ListControl.Size;

                this.Host.Size = objSize;
                // A 300x150 list gives a 300x150 host and a 304x154 drop-down, leaving room for
                // the host's margins.
                this.Size = new Size( objSize.Width + 4, objSize.Height + 4 );
            }

            #region Event Handlers

            /// <summary>
            /// <see cref="Control.MouseWheel"/> event handler.
            /// </summary>
            protected override void OnMouseWheel( MouseEventArgs e )
            {
                // Passes the wheel event to the base behaviour unchanged.
                base.OnMouseWheel( e );
            }

            #endregion

            #region Dispose
            protected override void Dispose( bool bIsDisposing )
            {
                if( false == this.IsDisposed )
                {
                    if( bIsDisposing )
                    {
                        // Drops the references to the host and the owner.
                        m_objHost = null;
                        m_objOwner = null;
                    }
                }

                base.Dispose( bIsDisposing );
            }
            #endregion
        }

        /// <summary>
        /// A user-painted list: it draws an optional spinner row followed by the visible items,
        /// highlights the selected item and matching search text, and scrolls with a lazily created
        /// scroll bar docked on the right.
        /// </summary>
        public class AutoCompleteListBox : DisposableUserControl, IAutoCompleteListControl
        {
            private ToolTip m_objToolTip;

            /// <summary>
            /// Index value meaning no selection, and no hovered item.
            /// </summary>
            private const int INVALID_INDEX = -1;
            /// <summary>
            /// Pixels trimmed from each side of an item rectangle before its text is drawn.
            /// </summary>
            private const int TEXT_PADDING = 4;

            private int m_intItemHeight;
            private int m_intSelectedItemIndex = INVALID_INDEX;
            private int m_intHoverItemIndex = INVALID_INDEX;
            private ImageList m_objImageList;
            private AutoCompleteItemCollection m_objItems;
            private string m_strSearchText;
            private IAutoCompleteTextBox m_objTextBox;
            private VScrollBar m_objVScrollBar;
            private ScrollBarState m_objVScrollBarState;
            private FireFoxProgressRenderer m_objProgressRenderer;

            #region Const

            /// <summary>
            /// Starts from the outer component's default; ApplyDropDownProperties sets it again
            /// each time the menu opens.
            /// </summary>
            private int m_intLeftPadding = DefaultLeftPadding;

            /// <summary>
            /// Left padding
            /// </summary>
            [DefaultValue( DefaultLeftPadding )]
            public int LeftPadding
            {
                get
                {
                    return m_intLeftPadding;
                }
                set
                {
                    m_intLeftPadding = value;
                }
            }

            private int m_intToolTipDuration = DefaultToolTipDuration;

            /// <summary>
            /// Tooltip display duration.
            /// </summary>
            [DefaultValue( DefaultToolTipDuration )]
            public int ToolTipDuration
            {
                get
                {
                    return m_intToolTipDuration;
                }

                set
                {
                    m_intToolTipDuration = value;
                }
            }
            #endregion

            #region Ctor

            /// <summary>
            /// Constructor
            /// </summary>
            public AutoCompleteListBox()
            {
                // UserPaint with double buffering lets OnPaint draw everything without flicker;
                // StandardClick and StandardDoubleClick make the control raise the click and
                // double-click events used below.
                this.SetStyle(
                    ControlStyles.UserPaint |
                    ControlStyles.StandardClick |
                    ControlStyles.StandardDoubleClick |
                    ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.OptimizedDoubleBuffer, true );

                // Item height depends on the font, so it is computed here and again whenever Font
                // changes.
                this.UpdateItemHeight();
                this.BackColor = Color.White;
            }
            #endregion

            #region VScrollBar

            private VScrollBar VScrollBar
            {
                get
                {
                    if( null == m_objVScrollBar )
                    {
                        // Built on first access, hidden and docked right; reading VScrollBar,
                        // VScrollBarValue or the canvas rectangle is enough to create it.
                        m_objVScrollBar = new VScrollBar
                        {
                            Visible = false,
                            Dock = DockStyle.Right
                        };

                        // Both the user scrolling and a value set in code repaint the list, since
                        // painting starts from the scroll value.
                        m_objVScrollBar.Scroll += VScrollBar_ValueChanged;
                        m_objVScrollBar.ValueChanged += VScrollBar_ValueChanged;

                        this.Controls.Add( m_objVScrollBar );
                    }

                    return m_objVScrollBar;
                }
            }

            private ScrollBarState VScrollBarState
            {
                get
                {
                    if( null == m_objVScrollBarState )
                    {
                        // Holds the scroll values computed by AdjustSize; they reach the real
                        // scroll bar through ScrollBarStateChangedEventArgs.Apply.
                        m_objVScrollBarState = new ScrollBarState();
                    }

                    return m_objVScrollBarState;
                }
            }

            protected int VScrollBarValue
            {
                get
                {
                    // A hidden scroll bar counts as position 0, so painting and hit-testing start
                    // from the first item.
                    if( VScrollBar.Visible )
                    {
                        return VScrollBar.Value;
                    }

                    // fallback
                    return 0;
                }
            }

            private void VScrollBar_ValueChanged( object sender, EventArgs e )
            {
                this.Invalidate();
            }

            /// <summary>
            /// Gets the general rendering rectangle for this control.
            /// </summary>
            private Rectangle GetCanvasRectangle()
            {
                Rectangle rcClient = this.ClientRectangle;
                return GetCanvasRectangle( rcClient );
            }

            /// <summary>
            /// Gets the general rendering rectangle for this control.
            /// </summary>
            private Rectangle GetCanvasRectangle( Rectangle rcClient )
            {
                // The canvas excludes the scroll bar's width so items are not painted underneath
                // it.
                if( VScrollBar.Visible )
                {
                    rcClient.Width -= VScrollBar.Width;
                }

                return rcClient;
            }
            #endregion

            #region Properties: DropDown, AutoCompleteMenu, Items, ItemHeight, SelectedIndex, HoverItemIndex, SelectedItem, TextBox

            private AutoCompleteDropDown DropDown
            {
                get
                {
                    // Assumes the list is hosted by an AutoCompleteDropDown, whose ToolStrip
                    // becomes the hosted control's parent.
                    return (AutoCompleteDropDown)( this.Parent );
                }
            }

            private AutoCompleteMenu AutoCompleteMenu
            {
                get
                {
                    return DropDown.Owner;
                }
            }

            public AutoCompleteItemCollection Items
            {
                get
                {
                    // Created on first access, so Items never returns null before Dispose.
                    if( null == m_objItems )
                    {
                        m_objItems = new AutoCompleteItemCollection();
                    }

                    return m_objItems;
                }
            }

            /// <summary>
            /// Height of menu item in pixel
            /// </summary>
            public int ItemHeight
            {
                get
                {
                    return m_intItemHeight;
                }
                private set
                {
                    m_intItemHeight = value;
                }
            }

            /// <summary>
            /// Height of "Loading" item.
            /// </summary>
            public int LoadingItemHeight
            {
                get
                {
                    // The spinner row is 8 pixels taller than an item; with 28-pixel items it is
                    // 36 pixels.
                    return this.ItemHeight + 8;
                }
            }

            private void UpdateItemHeight()
            {
                // Font height plus 2 plus 8 pixels of spacing; a 16-pixel font gives 26-pixel
                // items.
                int intHeight = Font.Height + 2 + ( 8 );
                this.ItemHeight = intHeight;
                this.Invalidate();
            }

            /// <summary>
            /// Text of search pattern (used for highlight)
            /// </summary>
            public string SearchText
            {
                get
                {
                    return m_strSearchText;
                }
                set
                {
                    m_strSearchText = value;
                }
            }

            /// <summary>
            /// Gets whether the progress renderer is running.
            /// </summary>
            public bool IsRunning
            {
                get
                {
                    // False before the first StartProgress, when no renderer exists.
                    return null != m_objProgressRenderer && m_objProgressRenderer.IsRunning;
                }
            }

            /// <summary>
            /// Starts progress renderer.
            /// </summary>
            public void StartProgress()
            {
                if( null == m_objProgressRenderer )
                {
                    // The renderer is built once, with a radius of half the item height at that
                    // time; later starts only refresh the circle color.
                    m_objProgressRenderer = new FireFoxProgressRenderer( this )
                    {
                        Radius = ItemHeight / 2,
                        CircleSize = 4,
                        CircleBorderWidth = 1,
                        CurrentCircleColor = this.AutoCompleteMenu.ProgressCircleColor,
                        CircleBorderColor = Color.Transparent,
                        CustomDraw = true,
                        Text = string.Empty
                    };
                }
                else
                {
                    m_objProgressRenderer.CurrentCircleColor = this.AutoCompleteMenu.ProgressCircleColor;
                }

                // Invalidate makes the next paint draw the spinner row; the size is only
                // recomputed when UpdateItems runs.
                m_objProgressRenderer.Start();
                this.Invalidate();
            }

            /// <summary>
            /// Stops progress renderer.
            /// </summary>
            public void StopProgress()
            {
                if( null != m_objProgressRenderer )
                {
                    // Stopping leaves the renderer in place for reuse; the repaint removes the
                    // spinner row.
                    m_objProgressRenderer.StopAll();
                }

                this.Invalidate();
            }

            /// <summary>
            /// Font of control
            /// </summary>
            public override Font Font
            {
                get
                {
                    return base.Font;
                }
                set
                {
                    // Item height is recalculated only when the font actually changes.
                    if( this.Font != value )
                    {
                        base.Font = value;
                        this.UpdateItemHeight();
                    }
                }
            }

            /// <summary>
            /// <see cref="IAutoCompleteListControl.ImageList"/>
            /// </summary>
            [DefaultValue( null )]
            public ImageList ImageList
            {
                get
                {
                    return m_objImageList;
                }
                set
                {
                    m_objImageList = value;
                }
            }

            /// <summary>
            /// <see cref="IAutoCompleteListControl.SelectedIndex"/> property
            /// </summary>
            [DefaultValue( INVALID_INDEX )]
            public int SelectedIndex
            {
                get
                {
                    return m_intSelectedItemIndex;
                }
                set
                {
                    // Setting the same index does nothing; a new valid index shows that item's
                    // tooltip and scrolls it into view, while an invalid one only repaints.
                    if( m_intSelectedItemIndex != value )
                    {
                        m_intSelectedItemIndex = value;

                        // valid item
                        object objItem = this.SelectedItem;

                        if( null != objItem )
                        {
                            this.ShowToolTip( objItem, this );
                            ScrollToSelected();
                        }

                        this.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Gets the index of the item with the mouse pointer on it.
            /// </summary>
            protected int HoverItemIndex
            {
                get
                {
                    return m_intHoverItemIndex;
                }
                private set
                {
                    m_intHoverItemIndex = value;
                }
            }

            /// <summary>
            /// <see cref="IAutoCompleteListControl.SelectedItem"/> property
            /// </summary>
            public object SelectedItem
            {
                get
                {
                    int intItemCount = this.SelectedIndex;

                    // Any index outside the items, including -1, yields null rather than throwing.
                    if( intItemCount >= 0 &&
                        intItemCount < this.Items.Count )
                    {
                        return this.Items[intItemCount];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Menu resizing
            /// </summary>
            private void AdjustSize()
            {
                // height
                int intItemHeight = this.ItemHeight;
                // One row per item plus 1 pixel; 5 items of 28 pixels give 141, or 177 with the
                // 36-pixel spinner row.
                int intHeight = intItemHeight * Items.Count + 1;

                if( this.IsRunning )
                {
                    intHeight += LoadingItemHeight;
                }

                // The scroll bar is needed only when the content is taller than the maximum
                // height.
                bool bIsVScrollNeeded = intHeight > this.MaximumSize.Height;

                // width
                int intWidth = GetMaximumItemWidth();
                // Padding is added on both sides plus 8 pixels; a widest text of 120 pixels with
                // LeftPadding 18 gives 164, plus the scroll bar width if needed.
                intWidth += LeftPadding * 2;
                intWidth += 8;

                if( bIsVScrollNeeded )
                {
                    intWidth += VScrollBar.Width;
                }

                // set width
                this.Size = new Size( Math.Min( intWidth, this.MaximumSize.Width ),
                    Math.Min( intHeight, this.MaximumSize.Height ) );

                // vertical scroll properties
                int intVisibleItemCount = this.Height / intItemHeight;

                VScrollBarState.Minimum = 0;
                // The maximum scroll position is the number of items that do not fit; 20 items
                // with 7 visible gives 13. The position is reset to the top on every resize.
                VScrollBarState.Maximum = Items.Count - intVisibleItemCount;
                VScrollBarState.Value = 0;
                VScrollBarState.SmallChange = 1;
                VScrollBarState.LargeChange = intVisibleItemCount;
                VScrollBarState.Delta = 1;
                // The bar is shown only when there are more items than fit, for example 20 items
                // against 7 rows.
                VScrollBarState.Visible = Items.Count > intVisibleItemCount;

                var objArgs = new ScrollBarStateChangedEventArgs( EScrollBarType.Vertical, VScrollBarState, EScrollBarStateChangedOptions.All );
                // Pushes all the computed values onto the real scroll bar.
                objArgs.Apply( VScrollBar, false );
            }

            /// <summary>
            /// Calculates the max. item width in pixel
            /// </summary>
            private int GetMaximumItemWidth()
            {
                bool bIsRunning = this.IsRunning;
                // With no items and no spinner the width is 0, and AdjustSize then sizes the list
                // from padding alone.
                if( bIsRunning || this.Items.Count > 0 )
                {
                    // size of item array
                    SizeF objItemSize = new SizeF();

                    // Allocate..
                    Font objFont = this.Font;
                    using( Graphics g = CreateGraphics() )
                    {
                        AutoCompleteUtility.InitializeGraphics( g );

                        using( StringFormat objStringFormat = AutoCompleteUtility.CreateStringFormat() )
                        {
                            if( bIsRunning )
                            {
                                string strLoadingText = this.AutoCompleteMenu.SearchingText;
                                if( false == string.IsNullOrEmpty( strLoadingText ) )
                                {
                                    // The searching label is measured only when it is not empty;
                                    // the spinner's width (item height plus 8) is added in either
                                    // case.
                                    objItemSize = g.MeasureString( strLoadingText, objFont, objStringFormat );
                                }

                                objItemSize.Width += ItemHeight + 8;
                            }

                            // enumerate the menu items
                            for( int i = 0; i < Items.Count; i++ )
                            {
                                object objItem = Items[i];
                                string strText = null;

                                IAutoCompleteItem objAutoCompleteItem = objItem as IAutoCompleteItem;
                                if( null != objAutoCompleteItem )
                                {
                                    // Widths use each item's display Text, the same string OnPaint
                                    // draws, not the Value that gets inserted.
                                    strText = objAutoCompleteItem.Text;
                                }
                                else
                                {
                                    strText = objItem.ToString();
                                }

                                if( false == string.IsNullOrEmpty( strText ) )
                                {
                                    SizeF objCurrentItemSize = g.MeasureString( strText, objFont, objStringFormat );
                                    // Each measured size is merged into objItemSize through
                                    // SizeUtility.UnionF, and the width is rounded up at the end
                                    // so text is not clipped.
                                    SizeUtility.UnionF( ref objItemSize, ref objCurrentItemSize );
                                }
                            }

                            return (int)( Math.Ceiling( objItemSize.Width ) );
                        }
                    }
                }

                return 0;
            }

            /// <summary>
            /// Scrolls to selected item
            /// </summary>
            public void ScrollToSelected()
            {
                int intIndex = this.SelectedIndex;

                // With no valid selection there is nothing to scroll to.
                if( intIndex >= 0 && intIndex < this.Items.Count ) // valid index
                {
                    // adjust VScrollBar
                    Size objClientSize = this.ClientSize;
                    int intItemHeight = this.ItemHeight;
                    int intScrollValue = this.VScrollBarValue;
                    int intClientHeight = objClientSize.Height;

                    // The spinner row takes space at the top, so fewer item rows are visible while
                    // it runs.
                    if( this.IsRunning )
                    {
                        intClientHeight -= this.LoadingItemHeight;
                    }

                    int intVisibleItemCount = intClientHeight / intItemHeight;

                    if( intIndex < intScrollValue )
                    {
                        // An item above the first visible row becomes the first visible row.
                        VScrollBar.Value = intIndex;
                    }
                    else if( intIndex >= intScrollValue + intVisibleItemCount )
                    {
                        // An item below the visible rows becomes the last visible row; with 7
                        // visible rows, index 9 gives position 9 - 7 + 1 = 3, capped at the bar's
                        // Maximum.
                        VScrollBar.Value = Math.Min( VScrollBar.Maximum, intIndex - ( intVisibleItemCount ) + 1 );
                    }
                }
            }

            #region Tooltip

            /// <summary>
            /// Displays tooltip for item.
            /// Called from <see cref="SelectedIndex"/> property.
            /// </summary>
            private void ShowToolTip( object objItem, Control objControl )
            {
                const int intPadding = 3;

                IAutoCompleteItem objAutoCompleteItem = objItem as IAutoCompleteItem;
                // The tooltip is placed 3 pixels to the right of the list's top-right corner.
                Point intLocation = new Point( this.Width + intPadding, 0 );

                if( null != objAutoCompleteItem )
                {
                    // An item that provides no tool tip hides the shown one.
                    TooltipUtility.ShowModalTooltip( objControl, ToolTip, objAutoCompleteItem as ITooltipProvider, intLocation, ToolTipDuration );
                }
                else
                {
                    // A plain object gets its ToString as the tooltip text, with an empty title
                    // and no icon.
                    string strText = objItem.ToString();
                    TooltipUtility.ShowModalTooltip( objControl, ToolTip, string.Empty, strText, ToolTipIcon.None, intLocation, ToolTipDuration );
                }
            }

            /// <summary>
            /// <see cref="ToolTip"/> instance to use for tooltip
            /// </summary>
            protected ToolTip ToolTip
            {
                get
                {
                    if( null == m_objToolTip )
                    {
                        // AutomaticDelay is taken from ToolTipDuration only when the tooltip is
                        // first created; later changes to the duration do not reach it.
                        m_objToolTip = new ToolTip()
                        {
                            AutomaticDelay = ToolTipDuration
                        };
                    }

                    return m_objToolTip;
                }
            }

            #endregion

            #region Events
            /// <summary>
            /// Raised only by a double-click on an item; the owning menu handles it by inserting
            /// the selected item.
            /// </summary>
            public event EventHandler ItemSelected;

            protected virtual void OnItemSelected( EventArgs e )
            {
                if( null != ItemSelected )
                {
                    ItemSelected( this, e );
                }
            }
            #endregion

            #region Mouse
            /// <summary>
            /// Mouse click event handler
            /// </summary>
            protected override void OnMouseClick( MouseEventArgs e )
            {
                base.OnMouseClick( e );

                // A single left click only highlights the item; inserting it takes a double-click,
                // Enter or Tab.
                if( e.Button == MouseButtons.Left )
                {
                    // Clicks below the last item give an index outside the list and are ignored.
                    int intSelectedIndex = this.GetItemFromPoint( e.Location );

                    if( intSelectedIndex >= 0 &&
                        intSelectedIndex < this.Items.Count )
                    {
                        SelectItem( intSelectedIndex );
                    }
                }
            }

            /// <summary>
            /// Mouse double click event handler
            /// </summary>
            protected override void OnMouseDoubleClick( MouseEventArgs e )
            {
                base.OnMouseDoubleClick( e );

                if( e.Button == MouseButtons.Left )
                {
                    int intSelectedIndex = this.GetItemFromPoint( e.Location );

                    if( intSelectedIndex >= 0 &&
                        intSelectedIndex < this.Items.Count )
                    {
                        // Selecting first makes the menu's DoSelect, reached through ItemSelected,
                        // use the clicked item.
                        this.SelectedIndex = intSelectedIndex;
                        this.Invalidate();
                        this.OnItemSelected( EventArgs.Empty );
                    }
                }
            }

            /// <summary>
            /// Mouse wheel event handler
            /// </summary>
            protected override void OnMouseWheel( MouseEventArgs e )
            {
                // has vertical scroll?
                if( VScrollBarState.Visible )
                {
                    // adjust values
                    const float fSpeed = 3.0f;

                    VScrollBarState.ApplyMouseWheel( e, fSpeed );
                    this.Invalidate();
                }

                base.OnMouseWheel( e );
            }

            /// <summary>
            /// Gets the index of item from client position
            /// </summary>
            /// <param name="pntLocation">Client position</param>
            /// <returns>An index of item which is placed the specific client position.</returns>
            protected int GetItemFromPoint( Point pntLocation )
            {
                // Adds the rows scrolled past and divides by item height; with y = 70, position 3
                // and 28-pixel items, (70 + 84) / 28 gives index 5.
                int intScrollPosition = this.VScrollBarValue;
                int intItemHeight = this.ItemHeight;

                // adjust client position by progress renderer.
                if( this.IsRunning )
                {
                    // While the spinner runs, the points are shifted up by its row height so that
                    // the first item row starts at 0.
                    pntLocation.Y -= this.LoadingItemHeight;
                }

                // exit.
                return ( pntLocation.Y + intScrollPosition * intItemHeight ) / intItemHeight;
            }

            /// <summary>
            /// Selects found item
            /// </summary>
            /// <param name="intItemIndex">Show an item with the specific index.</param>
            public void SelectItem( int intItemIndex )
            {
                // Same as a single click: it highlights and scrolls the item but does not insert
                // it.
                this.SelectedIndex = intItemIndex;
                this.ScrollToSelected();
                this.Invalidate();
            }
            #endregion //end of mouse

            #region Key
            /// <summary>
            /// KeyDown event handler
            /// </summary>
            protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
            {
                // When the list has focus, as with CaptureFocus, keys reach it instead of the text
                // box, so they are passed on to the menu's ProcessKeyInternal.
                AutoCompleteDropDown objDropDown = this.DropDown;
                if( null != objDropDown )
                {
                    AutoCompleteMenu objMenu = objDropDown.Owner;
                    if( null != objMenu )
                    {
                        // keyData carries any modifier bits, so only unmodified keys match the
                        // cases in ProcessKeyInternal; all other keys go to the base handling.
                        if( objMenu.ProcessKeyInternal( this.TextBox, keyData, Keys.None ) )
                        {
                            return true;
                        }
                    }
                }

                return base.ProcessCmdKey( ref msg, keyData );
            }
            #endregion

            #region Paint

            /// <summary>
            /// Paint event handler.
            /// </summary>
            protected override void OnPaint( PaintEventArgs e )
            {
                Graphics objGraphics = e.Graphics;

                // Client rect.
                Rectangle rcClient = this.ClientRectangle;

                // get rendering rectangle which don't overlap with v-scrollbar
                Rectangle rcCanvas = this.GetCanvasRectangle( rcClient );

                // rect for drawing
                if( rcCanvas.Width > 0 && rcCanvas.Height > 0 )
                {
                    // Nothing is drawn when the scroll bar leaves no room for items.
                    AutoCompleteUtility.InitializeGraphics( objGraphics );

                    // init local vars
                    Color intGradiationBegin = this.AutoCompleteMenu.MenuItemSelectedBackColorFrom;
                    Color intGradiationEnd = this.AutoCompleteMenu.MenuItemSelectedBackColorTo;
                    int intItemHeight = this.ItemHeight;
                    int intLeftPadding = this.LeftPadding;
                    string strSearchText = this.SearchText;

                    // string format
                    bool bRightToLeft = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                    StringFormat objStringFormat = AutoCompleteUtility.CreateStringFormat();
                    if( bRightToLeft )
                    {
                        objStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }

                    Font objFont = this.Font;
                    // Running vertical position: it starts at 0 and moves below the spinner row
                    // when one is drawn.
                    int intYOffset = 0;

                    using( Brush objForeBrush = new SolidBrush( this.AutoCompleteMenu.MenuItemForeColor ) )
                    {
                        using( Brush objSearchForeBrush = new SolidBrush( this.AutoCompleteMenu.MenuItemSearchForeColor ) )
                        {
                            using( Brush objSelectedForeBrush = new SolidBrush( this.AutoCompleteMenu.MenuItemSelectedForeColor ) )
                            {
                                using( Brush objSelectedSearchForeBrush = new SolidBrush( this.AutoCompleteMenu.MenuItemSelectedSearchForeColor ) )
                                {
                                    // loading... progress renderer
                                    if( this.IsRunning )
                                    {
                                        // margin of loading item
                                        int intHeight = this.LoadingItemHeight;

                                        // draw progress renderer with margins
                                        if( null != m_objProgressRenderer )
                                        {
                                            // The spinner sits in a square as high as an item,
                                            // LeftPadding from the left and 4 pixels from the top.
                                            m_objProgressRenderer.Draw( objGraphics, new RectangleF( intLeftPadding, 4, intItemHeight, intItemHeight ) );
                                        }

                                        // "Searching..."
                                        string strText = this.AutoCompleteMenu.SearchingText;
                                        if( false == string.IsNullOrEmpty( strText ) )
                                        {
                                            // The label starts 8 pixels right of the spinner and
                                            // is centred vertically within an item-high band.
                                            Rectangle objRect = new Rectangle( intLeftPadding + intItemHeight + ( 8 ), 4 + (intItemHeight - objFont.Height) / 2, rcClient.Width - intLeftPadding - intItemHeight - 4, intItemHeight );
                                            objGraphics.DrawString( strText, objFont, objForeBrush, objRect, objStringFormat );
                                        }

                                        // draw a line under loading item
                                        if( this.Items.Count > 0 )
                                        {
                                            using( var objPen = new Pen( SystemColors.ControlDark ) )
                                            {
                                                objGraphics.DrawLine( objPen, new Point( 0, intHeight - 1 ), new Point( rcClient.Right, intHeight - 1 ) );
                                            }
                                        }

                                        // yOffset
                                        intYOffset += intHeight;
                                    }

                                    // normal menu items (don't draw a label but search pattern)
                                    if( this.Items.Count > 0 )
                                    {
                                        ImageList objImageList = this.AutoCompleteMenu.ImageList;
                                        int intIndex = this.SelectedIndex;
                                        int intHoverIndex = this.HoverItemIndex;

                                        // optimize the painting
                                        int intBegin = VScrollBarValue;
                                        // Only rows that can be seen are painted: from the scroll
                                        // position through the rows that fit, including one row
                                        // that may be partly cut off, clamped to the last item.
                                        int intEnd = intBegin + rcCanvas.Height / intItemHeight;

                                        if( intBegin < 0 )
                                        {
                                            intBegin = 0;
                                        }

                                        if( intEnd >= this.Items.Count )
                                        {
                                            intEnd = this.Items.Count - 1;
                                        }

                                        // The bold and underlined font is used by DrawText for the
                                        // parts of an item that match the search text.
                                        using( Font objSelectedFont = new Font( objFont, FontStyle.Bold | FontStyle.Underline ) )
                                        {
                                            // for each visible item
                                            for( int i = intBegin; i <= intEnd; i++ )
                                            {
                                                // current item and its rendering rectangle
                                                object objCurrentItem = Items[i];
                                                Rectangle rcItem;

                                                if( bRightToLeft )
                                                {
                                                    // In right-to-left mode the rectangle starts at x =
                                                    // 1 instead of after the left padding; its width is
                                                    // the same in both modes.
                                                    rcItem = new Rectangle( 1, intYOffset, rcClient.Width - 1 - intLeftPadding, intItemHeight - 1 );
                                                }
                                                else
                                                {
                                                    rcItem = new Rectangle( intLeftPadding, intYOffset, rcClient.Width - 1 - intLeftPadding, intItemHeight - 1 );
                                                }

                                                // draw back
                                                if( i == intIndex )
                                                {
                                                    // The gradient runs from 3 pixels above the row to
                                                    // its bottom, from MenuItemSelectedBackColorFrom to
                                                    // MenuItemSelectedBackColorTo, and the border uses
                                                    // the end color.
                                                    using( Brush objCurBrush = new LinearGradientBrush( new Point( 0, intYOffset - 3 ), new Point( 0, intYOffset + intItemHeight ), intGradiationBegin, intGradiationEnd ) )
                                                    {
                                                        objGraphics.FillRectangle( objCurBrush, rcItem );
                                                    }

                                                    using( var objRoundedPen = new Pen( intGradiationEnd, 1.0f ) )
                                                    {
                                                        objGraphics.DrawRectangle( objRoundedPen, rcItem );
                                                    }
                                                }
                                                else if( i == intHoverIndex )
                                                {
                                                    // A hovered item that is not selected only gets a
                                                    // red outline.
                                                    using( var objHoverPen = new Pen( Color.Red, 1.0f ) )
                                                    {
                                                        objGraphics.DrawRectangle( objHoverPen, rcItem );
                                                    }
                                                }

                                                // set icon for item, only if icons are loaded (set in ImageList property).
                                                if( null != objImageList )
                                                {
                                                    // current Item icon index
                                                    int intItemIconIndex = AutoCompleteUtility.GetItemImageIndex( objCurrentItem );

                                                    // draw icon
                                                    if( intItemIconIndex >= 0 &&
                                                        intItemIconIndex < objImageList.Images.Count )
                                                    {
                                                        Size szImage = objImageList.ImageSize;
                                                        // Centred horizontally inside the left padding and
                                                        // vertically within the row.
                                                        Point intImageLocation = new Point(
                                                            ( intLeftPadding - szImage.Width ) / 2,
                                                            intYOffset + ( intItemHeight - szImage.Height ) / 2 );

                                                        objImageList.Draw( objGraphics, intImageLocation, intItemIconIndex );
                                                    }
                                                }

                                                // draw text
                                                Rectangle rcTextItem = rcItem;
                                                // Text is drawn inside the item rectangle shrunk by
                                                // TEXT_PADDING on each side.
                                                RectangleUtility.Deflate( ref rcTextItem, TEXT_PADDING, TEXT_PADDING );

                                                string strItemText = null;
                                                IAutoCompleteItem objAutoCompleteItem = objCurrentItem as IAutoCompleteItem;
                                                if( null != objAutoCompleteItem )
                                                {
                                                    strItemText = objAutoCompleteItem.Text;
                                                }
                                                else
                                                {
                                                    strItemText = objCurrentItem.ToString();
                                                }

                                                if( false == string.IsNullOrEmpty( strItemText ) )
                                                {
                                                    // drawing.
                                                    if( i == intIndex )
                                                    {
                                                        // selected item
                                                        AutoCompleteUtility.DrawText( objGraphics, strItemText, strSearchText, rcTextItem,
                                                            objSelectedForeBrush, objSelectedSearchForeBrush, objFont, objSelectedFont, objStringFormat );
                                                    }
                                                    else
                                                    {
                                                        // unselected item
                                                        AutoCompleteUtility.DrawText( objGraphics, strItemText, strSearchText, rcTextItem,
                                                            objForeBrush, objSearchForeBrush, objFont, objSelectedFont, objStringFormat );
                                                    }
                                                }

                                                // update offset
                                                intYOffset += intItemHeight;
                                            } //end of drawing
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Updates items visibility. This method executes the AdjustSize, and Invalidate method.
            /// </summary>
            public void UpdateItems()
            {
                // Called by the menu after it has replaced the items or started the spinner, so
                // size and scroll range match the new content.
                this.AdjustSize();
                this.Invalidate();
            }
            #endregion

            #region Layout
            protected override void OnLayout( LayoutEventArgs e )
            {
                base.OnLayout( e );
            }
            #endregion

            #region IAutoCompleteListControl Members

            /// <summary>
            /// Callback textbox
            /// </summary>
            protected IAutoCompleteTextBox TextBox
            {
                get
                {
                    return m_objTextBox;
                }
                private set
                {
                    m_objTextBox = value;
                }
            }

            /// <summary>
            /// Callback textbox
            /// </summary>
            IAutoCompleteTextBox IAutoCompleteListControl.TextBox
            {
                get
                {
                    return this.TextBox;
                }
                set
                {
                    // The private setter is reachable only through this interface member, which
                    // ApplyDropDownProperties uses when the menu opens.
                    this.TextBox = value;
                }
            }
            #endregion

            #region Dispose
            protected override void Dispose( bool bIsDisposing )
            {
                if( false == this.IsDisposed )
                {
                    if( bIsDisposing )
                    {
                        if( null != m_objToolTip )
                        {
                            m_objToolTip.Dispose();
                            m_objToolTip = null;
                        }

                        if( null != m_objItems )
                        {
                            // The item collection is disposed only if it implements IDisposable.
                            IDisposable objDisposable = m_objItems as IDisposable;
                            if( null != objDisposable )
                            {
                                objDisposable.Dispose();
                            }

                            m_objItems = null;
                        }

                        if( null != m_objVScrollBar )
                        {
                            // The handlers are removed before the scroll bar is disposed, matching
                            // the two subscriptions made when it was created.
                            m_objVScrollBar.Scroll -= VScrollBar_ValueChanged;
                            m_objVScrollBar.ValueChanged -= VScrollBar_ValueChanged;
                            m_objVScrollBar.Dispose();
                            m_objVScrollBar = null;
                        }

                        if( null != m_objProgressRenderer )
                        {
                            m_objProgressRenderer.Dispose();
                            m_objProgressRenderer = null;
                        }

                        m_objVScrollBarState = null;
                        m_objTextBox = null;
                        m_objImageList = null;
                        m_strSearchText = null;
                        // Clearing the event drops the menu's subscription along with any other.
                        this.ItemSelected = null;
                    }
                }

                base.Dispose( bIsDisposing );
            }
            #endregion
        }
    }
}
