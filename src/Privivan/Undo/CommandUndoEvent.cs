namespace Privivan.Undo
{
	using System.Collections;
	using System.Diagnostics;
	using Privivan.Ui;

	/// <summary>
	/// Undo event that executes a command.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Command = {Command.GetType().Name}, Is Released = {IsReleased}")]
	public class CommandUndoEvent : UndoEvent
	{
		/// <summary>
		/// The command to call.
		/// </summary>
		private IUICommand m_objCommand = null;

		/// <summary>
		/// The command handle.
		/// </summary>
		private System.IDisposable m_objCommandHandle = null;

		/// <summary>
		/// Indicates whether this instance was released.
		/// </summary>
		private bool m_bIsReleased = false;

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		/// <param name="objUndoEngine">The undo manager.</param>
		/// <param name="objCommand">The command to be used for undo.</param>
		public CommandUndoEvent(UndoEngine objUndoEngine, IUICommand objCommand)
		{
			// The command is pinned for as long as this event lives; the handle is disposed
			// together with the event.
			m_objCommandHandle = ((IPinneableObject)objCommand).Pin();
			m_objCommand =
				objCommand;
		}

		/// <summary>
		/// Returns the command object of this class.
		/// </summary>
		public IUICommand Command
		{
			get { return m_objCommand; }
		}

		#region IReleasable Members

		/// <summary>
		/// Releases allocated resources.
		/// </summary>
		public override void Release()
		{
			// Release only sets the flag and does not touch the command; the command stays pinned
			// until Dispose.
			m_bIsReleased = true;
		}

		/// <summary>
		/// Gets whether the object was released.
		/// </summary>
		public override bool IsReleased
		{
			get { return m_bIsReleased; }
		}

		#endregion

		/// <summary>
		/// Performs an undo operation based on the passed context.
		/// </summary>
		/// <param name="objContext">Provides context for the operation.</param>
		public override void Undo(UndoUnitContext objContext)
		{
			// Each call alternates the command: an executed command is rolled back, and any other
			// state runs it again.
			if (m_objCommand.State == EUICommandState.Execute)
			{
				m_objCommand.Rollback(new UICommandExecuteEventArgs(objContext.Mode));
			}
			else
			{
				m_objCommand.Execute(new UICommandExecuteEventArgs(objContext.Mode));
			}

			base.Undo(objContext);
		}

		/// <summary>
		/// Indicates which modified state was performed by this event. Called before an
		/// undo and a redo.
		/// </summary>
		/// <param name="intEventState">The event state which is about to change.</param>
		/// <param name="intSavedState">The saved state which should be compared.</param>
		public override EModifiedState GetModifiedState(EUndoEventState intEventState, EUndoSavedState intSavedState)
		{
			// Return EModifiedState.Changed, because we have no idea which component changed.
			return EModifiedState.Changed;
		}

		/// <summary>
		/// Returns the component which is owner of the event.
		/// </summary>
		/// <param name="objUndoEngine">The undo manager.</param>
		public override object GetComponent(UndoEngine objUndoEngine)
		{
			// The component and list come from the command, so Commit notifies whatever the
			// command reports.
			return m_objCommand.GetComponent(objUndoEngine);
		}

		/// <summary>
		/// Returns the component list of the event.
		/// </summary>
		/// <param name="objUndoEngine">The undo engine.</param>
		public override IList GetList(UndoEngine objUndoEngine)
		{
			return m_objCommand.GetList(objUndoEngine);
		}

		/// <summary>
		/// Called to dispose the object.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object will be disposed.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// Dispose managed resources.
					if (m_objCommand != null)
					{
						((System.IDisposable)m_objCommand).Dispose();
						m_objCommand = null;
					}
					if (m_objCommandHandle != null)
					{
						m_objCommandHandle.Dispose();
						m_objCommandHandle = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
    }
}
