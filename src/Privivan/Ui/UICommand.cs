/*
 * Runs an undoable UI command through a fixed sequence around the subclass's ExecuteCore or
 * RollbackCore. The sequence is: look up the required object change service with this command as
 * provider, fire a command-executing notification, call the before hook, run the core step, call
 * the after hook, then fire command-executed. The last-run state is written in a finally block, so
 * it changes even when a step throws. The command's description, component and list lookups are
 * forwarded to abstract Core members. UICommandEventArgs pairs a command with its undo/redo mode.
 */
using System;

using Privivan.Undo;

namespace Privivan.Ui
{
  [System.Diagnostics.DebuggerDisplay( "{GetType().Name}, Description = {DescriptionCore}, State = {State}" )]
  public abstract class UICommand : PinneableObject, IUICommand, IServiceProvider
  {
    /// <summary>
    /// Set once by the constructor; GetService forwards every lookup here, including the
    /// change-service lookup in Execute and Rollback, so the command can only run until Dispose
    /// clears it.
    /// </summary>
    IServiceProvider m_objServiceProvider;
    /// <summary>
    /// Records which of Execute or Rollback ran last; it keeps its default value until either has
    /// been called.
    /// </summary>
    EUICommandState m_intState;

    protected abstract void ExecuteCore( UICommandExecuteEventArgs e );
    protected abstract void RollbackCore( UICommandExecuteEventArgs e );
    protected abstract string DescriptionCore { get; }
    protected abstract object GetComponentCore( UndoEngine objUndoEngine );
    protected abstract System.Collections.IList GetListCore( UndoEngine objUndoEngine );

    protected UICommand( IServiceProvider objServiceProvider )
    {
      m_objServiceProvider = objServiceProvider;
    }

    protected EUICommandState State
    {
      get { return m_intState; }
    }

    #region IUICommand Members

    EUICommandState IUICommand.State
    {
      get { return m_intState; }
    }

    public void Execute()
    {
      Execute( UICommandExecuteEventArgs.DefaultNone );
    }

    protected virtual void OnBeforeExecute( EventArgs e )
    {
    }

    protected virtual void OnAfterExecute( EventArgs  e )
    {
    }

    protected void Execute( UICommandExecuteEventArgs e )
    {
      try
      {
        IObjectChangeService objObjectChangeService = ObjectChangeServiceUtility.GetRequiredObjectChangeService( this );
        objObjectChangeService.FireCommandExecuting( new UICommandExecutingEventArgs( this, e.UndoState ) );
        this.OnBeforeExecute( EventArgs.Empty );
        // The inner finally pairs OnAfterExecute with OnBeforeExecute even when ExecuteCore
        // throws; FireCommandExecuted is then skipped, so listeners see executing without
        // executed.
        try
        {
          this.ExecuteCore( e );
        }
        finally
        {
          this.OnAfterExecute( EventArgs.Empty );
        }
        objObjectChangeService.FireCommandExecuted( new UICommandExecutedEventArgs( this, e.UndoState ) );
      }
      finally
      {
        // Set in the outer finally, so State reads Execute even if the service lookup or the core
        // step failed.
        m_intState = EUICommandState.Execute;
      }
    }

    void IUICommand.Execute( UICommandExecuteEventArgs e )
    {
      this.Execute( e );
    }

    public void Rollback()
    {
      Rollback( UICommandExecuteEventArgs.DefaultNone );
    }

    protected virtual void OnBeforeRollback( EventArgs  e )
    {
    }

    protected virtual void OnAfterRollback( EventArgs e )
    {
    }

    protected void Rollback( UICommandExecuteEventArgs e )
    {
      try
      {
        IObjectChangeService objObjectChangeService = ObjectChangeServiceUtility.GetRequiredObjectChangeService( this );
        // Rollback raises the same executing and executed notifications, with the same argument
        // types, as Execute.
        objObjectChangeService.FireCommandExecuting( new UICommandExecutingEventArgs( this, e.UndoState ) );
        this.OnBeforeRollback( EventArgs.Empty );
        try
        {
          this.RollbackCore( e );
        }
        finally
        {
          this.OnAfterRollback( EventArgs.Empty );
        }
        objObjectChangeService.FireCommandExecuted( new UICommandExecutedEventArgs( this, e.UndoState ) );
      }
      finally
      {
        m_intState = EUICommandState.Rollback;
      }
    }

    void IUICommand.Rollback( UICommandExecuteEventArgs e )
    {
      this.Rollback( e );
    }

    string IUICommand.Description
    {
      get { return DescriptionCore; }
    }

    object IUICommand.GetComponent( UndoEngine objUndoEngine )
    {
      return this.GetComponentCore( objUndoEngine );
    }

    System.Collections.IList IUICommand.GetList( UndoEngine objUndoEngine )
    {
      return this.GetListCore( objUndoEngine );
    }

    #endregion

    #region IServiceProvider Members

    public object GetService( Type objServiceType )
    {
      return m_objServiceProvider.GetService( objServiceType );
    }

    #endregion

    #region IDisposableObject Members

    /// <summary>
    /// The provider reference is dropped only on explicit disposal and only the first time; later
    /// calls just reach the base.
    /// </summary>
    protected override void Dispose( bool bIsDisposing )
    {
      if( !IsDisposed )
      {
        if( bIsDisposing )
        {
          m_objServiceProvider = null;
        }
      }
      // Call the base class
      base.Dispose( bIsDisposing ); 
    }

    #endregion
  }

  public class UICommandEventArgs : EventArgs
  {
    public UICommandEventArgs( IUICommand objCommand, EUndoRedoMode intUndoState )
    {
      Command = objCommand;
      UndoState = intUndoState;
    }

    public IUICommand Command { get; private set; }

    public EUndoRedoMode UndoState { get; private set; }
  }
}
