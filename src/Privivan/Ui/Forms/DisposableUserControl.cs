/*
 * Supplies a ContainerControl base that adds nestable update and initialization counters, a
 * one-time OnLoad hook and a flag-guarded dispose path. BeginUpdate and EndUpdate must be paired:
 * the first BeginUpdate and the matching last EndUpdate send message 0x0B to the window handle,
 * and the last one can also invalidate. Public Dispose goes through DisposeCore, which raises the
 * Disposing event before calling Dispose(true). The finalizer takes the same guarded path with
 * Dispose(false).
 */
using System;
using System.Windows.Forms;
using Privivan.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Privivan;
using Privivan.ComponentModel;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
  /// <summary>
  /// Base class for disposable designable windows controls.
  /// </summary>
  [DefaultEvent( "OnLoad" )]
  [Designer( typeof( ControlDesigner ) )]
  [Designer( typeof( DocumentDesigner ), typeof( IRootDesigner ) )]
  [DesignerCategory( "UserControl" )]
  public class DisposableUserControl
    : ContainerControl,
    IDisposableUserControl
  {
    private int m_intUpdateCounter;
    private int m_intInitializing;
    private int m_intOnLoadCalled;

    [NonSerialized]
    private int m_bIsDisposing;

    [field: NonSerialized]
    public event EventHandler Disposing;

    /// <summary>
    /// Initializes a new instance of the DisposableUserControl class
    /// </summary>
    protected DisposableUserControl()
    {
      // Turns off automatic scroll handling and lets the control accept a transparent BackColor.
      SetScrollState( ScrollStateAutoScrolling, false );
      SetStyle( ControlStyles.SupportsTransparentBackColor, true );
    }


    /// <summary>
    /// Ruft einen Wert ab, der angibt, ob das Objekt gerade aufgeräumt wird.
    /// </summary>
    /// <value>
    /// Ist der Wert des 
    /// Eigenschaftsparameters "true", dann wird das Objekt gerade aufgeräumt.
    /// </value>
    [Browsable( false )]
    public bool IsDisposing
    {
      get
      {
        return SafeSignal.Get( ref this.m_bIsDisposing );

      }
    }
    #region Events


    ~DisposableUserControl()
    {
      // Dispose(false) runs only when TrySet succeeds, and the finally block clears the flag again
      // even if disposal throws.
      if( SafeSignal.TrySet( ref this.m_bIsDisposing, true ) == true )
      {
        try
        {
          this.Dispose( false );
        }
        finally
        {
          SafeSignal.Set( ref this.m_bIsDisposing, false );
        }
      }
    }

    protected override void OnCreateControl()
    {
      base.OnCreateControl();

      // m_intOnLoadCalled is never cleared, so OnLoad runs at most once per instance.
      if( SafeSignal.TrySet( ref this.m_intOnLoadCalled, true ) == true )
      {
        this.OnLoad( EventArgs.Empty );
      }
    }

    /// <summary>
    /// Called once, when the control is created for the first time.
    /// </summary>
    /// <param name="e"><see cref="EventArgs"/> that
    /// contiains the event datas.</param>
    protected virtual void OnLoad( EventArgs e ) { }


    [Browsable( true )]
    [DefaultValue( AutoSizeMode.GrowOnly )]
    [Localizable( true )]
    public AutoSizeMode AutoSizeMode
    {
      get
      {
        return base.GetAutoSizeMode();
      }
      set
      {
        // Forwards only actual changes to SetAutoSizeMode.
        if( this.AutoSizeMode != value )
        {
          base.SetAutoSizeMode( value );
        }
      }
    }


    [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    protected bool IsInitializing
    {
      get
      {
        return SafeCounter.Get( ref this.m_intInitializing ) > 0;
      }
    }

    public virtual void BeginInit()
    {
      SafeCounter.Increment( ref this.m_intInitializing );
    }

    public virtual void EndInit()
    {
      SafeCounter.Decrement( ref this.m_intInitializing );
    }

    public virtual void BeginUpdate()
    {
      // Example: two nested BeginUpdate calls raise the counter to 2, and only the first sends the
      // message. The first EndUpdate lowers it to 1 with no effect. The second reaches 0, sends
      // 0x0B with 1 and invalidates. Without a created handle the messages are skipped, but the
      // counter still changes.
      if( SafeCounter.Increment( ref this.m_intUpdateCounter ) == 1 )
      {
        if( this.IsHandleCreated )
        {
          Privivan.Windows.Win32.NativeMethods.SendMessage( Handle, 0x0B, new IntPtr( 0 ), IntPtr.Zero );
        }
      }
    }

    public virtual void EndUpdate()
    {
      EndUpdate( true );
    }

    public void EndUpdate( bool bInvalidate )
    {
      if( SafeCounter.Decrement( ref this.m_intUpdateCounter ) == 0 )
      {
        if( this.IsHandleCreated )
        {
          Privivan.Windows.Win32.NativeMethods.SendMessage( this.Handle, 0x0B, new IntPtr( 1 ), IntPtr.Zero );
        }

        if( bInvalidate )
        {
          this.Invalidate();
        }
      }
    }

    [Browsable( false )]
    public bool IsUpdating
    {
      get
      {
        return SafeCounter.Get( ref this.m_intUpdateCounter ) > 0;
      }
    }


    #endregion


    protected override void OnEnabledChanged( EventArgs e )
    {
      base.OnEnabledChanged( e );
      // Invalidates so the control is repainted to match the new Enabled state.
      this.Invalidate();
    }



    protected override void Dispose( bool bIsDisposing )
    {
      if( !this.IsDisposed )
      {
        // Disposing handlers are dropped only on explicit disposal of a live control whose parent
        // is not in design mode, while the base Dispose always runs.
        if( !ControlUtility.IsParentDesignMode( this ) )
        {
          if( bIsDisposing )
          {
            this.Disposing = null;
          }
        }
      }

      base.Dispose( bIsDisposing );
    }

    protected virtual void OnDisposing( EventArgs e )
    {
      if( this.Disposing != null )
        this.Disposing( this, e );
    }

    void IDisposable.Dispose()
    {
      this.Dispose();
    }

    public void Dispose()
    {
      DisposeCore();
    }

    protected virtual void DisposeCore()
    {
      // The flag blocks reentry: a Dispose call made while this one is running, for example from a
      // Disposing handler, does nothing.
      if( SafeSignal.TrySet( ref this.m_bIsDisposing, true ) == true )
      {
        this.OnDisposing( EventArgs.Empty );

        try
        {
          this.Dispose( true );
        }
        finally
        {
          // Runs in finally, so finalization is suppressed and the flag cleared even if
          // Dispose(true) throws.
          GC.SuppressFinalize( this );
          SafeSignal.Set( ref this.m_bIsDisposing, false );
        }
      }
    }


    bool IDisposableObject.IsDisposed
    {
      get
      {
        return this.IsDisposed;
      }
    }
  }
}
