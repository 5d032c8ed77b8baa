/*
 * Shows an animated FireFoxProgressBar over a parent control while operations run, counting nested
 * Start and Stop calls. The first Start adds and configures the bar, and the Stop that brings the
 * count back to zero stops and hides it. Text and color properties are stored locally and are
 * pushed to the bar at once only while it is visible; otherwise Start copies them when the bar is
 * shown. The bar follows the parent's client area through a Layout handler attached in the
 * parent-subscription overrides. UpdateProgress appends a percentage to the bar's text on the
 * bar's UI thread.
 */
using Privivan.ComponentModel;
using Privivan.Resource;
using Privivan.Ui.Forms;
using Privivan.Runtime;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{                 
    public class ProgressManager : ChildComponent<Control>
    {
        /// <summary>
        /// Only this overload sets Text to the localized default; the overload taking an owner sets
        /// the parent control instead and leaves Text unset.
        /// </summary>
        public ProgressManager( IContainer objContainer ) : base( objContainer )
        {
            this.Text = DefaultText;
        }
        public ProgressManager( IContainer objContainer, Control objOwner ) : base( objContainer )
        {
            this.ParentComponent = objOwner;
        }
        public static string DefaultText
        {
            get
            {
                // Looked up from the resources on every read, so the value is not cached.
                return UIResourceManager.GetString<ProgressManager>( "Loading" );
            }
        }
        /// <summary>
        /// Each color goes through its setter, so a visible bar picks up the new table immediately.
        /// </summary>
        public void ApplyColorTable( IProgressColorTable objColorTable )
        {
            this.NormalCircleColor = objColorTable.ProgressNormalColor;
            this.CurrentCircleColor = objColorTable.ProgressCurrentColor;
            this.CircleBorderColor = objColorTable.ProgressBorderColor;
            this.ForeColor = objColorTable.ProgressForeColor;
        }
        [Localizable( true )]
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                // The value is always stored, but it reaches the bar only if the bar exists and is
                // visible. A hidden bar receives the stored value in Start, and the four color
                // setters below follow the same rule.
                if ( value != m_strText )
                {
                    m_strText = value;
                    if ( m_objProgressBar != null )
                    {
                        if ( m_objProgressBar.Visible )
                        {
                            m_objProgressBar.Text = value;
                        }
                    }                                       
                }
            }
        }
        public Color CurrentCircleColor
        {
            get
            {
                return m_intCurrentCircleColor;
            }
            set
            {
                if ( value != m_intCurrentCircleColor )
                {
                    m_intCurrentCircleColor = value;
                    if ( m_objProgressBar != null )
                    {
                        if ( m_objProgressBar.Visible )
                        {
                            m_objProgressBar.CurrentCircleColor = value;
                        }
                    }
                }
            }
        }
        public Color NormalCircleColor
        {
            get
            {
                return m_intNormalCircleColor;
            }
            set
            {
                if ( value != m_intNormalCircleColor )
                {
                    m_intNormalCircleColor = value;
                    if ( m_objProgressBar != null )
                    {
                        if ( m_objProgressBar.Visible )
                        {
                            m_objProgressBar.NormalCircleColor = value;
                        }
                    }
                }
            }
        }
        public Color CircleBorderColor
        {
            get
            {
                return m_intCircleBorderColor;
            }
            set
            {
                if ( value != m_intCircleBorderColor )
                {
                    m_intCircleBorderColor = value;
                    if ( m_objProgressBar != null )
                    {
                        if ( m_objProgressBar.Visible )
                        {
                            m_objProgressBar.CircleBorderColor = value;
                        }
                    }
                }
            }
        }
        public Color ForeColor
        {
            get
            {
                return m_intForeColor;
            }
            set
            {
                if ( value != m_intForeColor )
                {
                    m_intForeColor = value;
                    if ( m_objProgressBar != null )
                    {
                        if ( m_objProgressBar.Visible )
                        {
                            m_objProgressBar.ForeColor = value;
                        }
                    }
                }
            }
        }
        protected override void OnSubscribeParentComponentEvents( Control objParentComponent )
        {
            base.OnSubscribeParentComponentEvents( objParentComponent );
            if ( objParentComponent != null )
            {
                // Hooked so the bar can track the parent's size; detached again in the unsubscribe
                // override before the base call.
                objParentComponent.Layout += this.ParentControl_Layout;
            }
        }
        protected override void OnUnsubscribeParentComponentEvents( Control objParentComponent )
        {
            if ( objParentComponent != null )
            {
                objParentComponent.Layout -= this.ParentControl_Layout;
            }
            base.OnUnsubscribeParentComponentEvents( objParentComponent );
        }
        /// <summary>
        /// The bar is positioned by hand instead of being docked (Start sets Dock to None), so
        /// every parent layout resizes a visible bar to the parent's client rectangle.
        /// </summary>
        private void ParentControl_Layout( object sender, LayoutEventArgs e )
        {
            Control objCtrl = ( Control ) sender;
            if ( m_objProgressBar != null )
            {
                if ( m_objProgressBar.Visible )
                {
                    m_objProgressBar.Bounds = objCtrl.ClientRectangle;
                }
            }
        }
        /// <summary>
        /// Creates the bar lazily without adding it to any parent; Start does that.
        /// </summary>
        private FireFoxProgressBar ProgressBar
        {
            get
            {
                if ( m_objProgressBar == null )
                {                    
                    m_objProgressBar = new FireFoxProgressBar();                    
                }
                return m_objProgressBar;
            }
        }
        /// <summary>
        /// Only the call that moves the count from 0 to 1 sets up the bar. With Start, Start, the
        /// first call returns 1 and shows the bar, and the second returns 2 and only brings it to
        /// the front. Without a parent the count still rises but nothing is shown.
        /// </summary>
        public void Start()
        {
            FireFoxProgressBar objProgressBar = this.ProgressBar;
            if ( 1 == SafeCounter.Increment( ref m_intProgess ) )
            {
                Control objParent = this.ParentComponent;
                if ( objParent != null )
                {
                    if ( !objParent.Controls.Contains( objProgressBar ) )
                    {
                        objParent.Controls.Add( objProgressBar );
                    }
                    // Stored text and colors are copied here because the setters skip the bar
                    // while it is hidden.
                    objProgressBar.BackColor = Color.Transparent;
                    objProgressBar.Cursor = Cursors.WaitCursor;
                    objProgressBar.UseWaitCursor = true;                                    
                    objProgressBar.Dock = DockStyle.None;
                    objProgressBar.Text = this.Text;
                    objProgressBar.ForeColor = this.ForeColor;
                    objProgressBar.CurrentCircleColor = this.CurrentCircleColor;
                    objProgressBar.NormalCircleColor = this.NormalCircleColor;
                    objProgressBar.CircleBorderColor = this.CircleBorderColor;
                    objProgressBar.BringToFront();
                    objProgressBar.Visible = true;
                    m_objProgressBar.Start();
                    objParent.BringToFront();
                    // Forces a Layout event, whose handler sets the bar's bounds to the parent's
                    // client area.
                    objParent.PerformLayout();
                }
            }
            if ( objProgressBar != null )
            {
                // Runs on every call, nested or not, keeping the bar above siblings added since it
                // was shown.
                objProgressBar.BringToFront();
            }
        }
        /// <summary>
        /// The bar is hidden only when the count returns to zero, and it stays in the parent's
        /// controls for the next Start. After Start, Stop, Stop, the second Stop sees a negative
        /// count and throws.
        /// </summary>
        public void Stop()
        {
            int intStat = SafeCounter.Decrement( ref m_intProgess );
            if ( 0 == intStat )
            {
                if ( m_objProgressBar != null )
                {                    
                    try
                    {
                        m_objProgressBar.Stop();
                        m_objProgressBar.Visible = false;
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            else if ( intStat < 0 )
            {
                throw new ApplicationException( "Mismatched progress count!" );
            }
        }
        [Browsable( false )]
        public bool IsRunning
        {
            get
            {
                return SafeCounter.Get( ref m_intProgess ) > 0;
            }
        }
        public void UpdateProgress( int intValue, int intMaximum )
        {
            // Maximums of 2 or less are ignored, as are calls made while not running.
            if ( intMaximum > 2 && this.IsRunning )
            {
                FireFoxProgressBar objProgressBar = m_objProgressBar;
                if ( objProgressBar != null )
                {
                    // Posted asynchronously to the bar's thread with errors suppressed. IsRunning
                    // is checked again inside because a Stop may run before the delegate executes.
                    ControlUtility.BeginInvoke( objProgressBar, delegate ()
                    {
                        if ( this.IsRunning )
                        {
                            if ( m_objProgressBar != null )
                            {
                                // For value 3 and maximum 12 this gives 0.25, formatted by
                                // PercentUtility after the base text. Text itself is not changed,
                                // so the next Start shows the plain text.
                                float fltValue = ( float ) intValue / ( float ) intMaximum;
                                m_objProgressBar.Text = string.Format( "{0} {1}", this.Text, PercentUtility.ToString( fltValue, PercentFormatOptions.None ) );
                            }
                        }
                    }, EInvokeOptions.AsyncNoThrow );
                }                
            }
        }
        protected override void Dispose( bool bIsDisposing )
        {
            if ( !this.IsDisposed )
            {
                if ( bIsDisposing )
                {
                    if ( m_objProgressBar != null )
                    {
                        // Only the reference is dropped; the bar itself is left in the parent's
                        // control collection.
                        m_objProgressBar = null;
                    }
                    m_strText = null;
                }
            }
            base.Dispose( bIsDisposing );
        }
        /// <summary>
        /// Number of outstanding Start calls, changed only through SafeCounter.
        /// </summary>
        private volatile int m_intProgess;
        /// <summary>
        /// Null until the first Start or the first read of ProgressBar.
        /// </summary>
        private FireFoxProgressBar m_objProgressBar;
        private string m_strText;
        private Color m_intCurrentCircleColor = FireFoxProgressRenderer.DefaultCurrentCircleColor;
        private Color m_intNormalCircleColor = FireFoxProgressRenderer.DefaultNormalCircleColor;
        private Color m_intCircleBorderColor = FireFoxProgressRenderer.DefaultCircleBorderColor;
        private Color m_intForeColor = FireFoxProgressRenderer.DefaultForeColor;
    }
}
