namespace Privivan.Undo
{
	using System;
	using System.Collections;
	using Privivan.Collections;

	/// <summary>
	/// Abstract class which represents an undo event which will be stacked by a UndoUnit.
	/// </summary>
	public abstract class UndoEvent : DisposableObject
	{
		/// <summary>Indicates whether the useChanges was performed or undone.</summary>
		private bool m_bHasChanged = true;

		/// <summary>The time of the last undo/redo. This is used to detect side-effects.</summary>
		private DateTime m_dtLastChange = DateTime.Now;

		/// <summary>
		/// Ctor
		/// </summary>
		protected UndoEvent() {}

        #region IReleasable Members

		/// <summary>
        /// Releases allocated resources.
        /// </summary>
        public abstract void Release();

		/// <summary>
        /// Determines whether this object was released.
        /// </summary>
        public abstract bool IsReleased { get; }

		#endregion

		/// <summary>
		/// Returns the component which is owner of the event.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		public abstract object GetComponent(UndoEngine objManager);


		/// <summary>
		/// Returns the component list of the event.
		/// </summary>
		/// <param name="objManager">The undo engine.</param>
		public abstract IList GetList(UndoEngine objManager);

		/// <summary>
		/// Indicates which modified state was performed by this event. Called before an
		/// undo and a redo.
		/// </summary>
		/// <param name="intEventState">The event state which is about to change.</param>
		/// <param name="intSavedState">The saved state which should be compared.</param>
		public abstract EModifiedState GetModifiedState(EUndoEventState intEventState, EUndoSavedState intSavedState);

		/// <summary>
		/// Prepares this undo unit before an undo or redo operation.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		/// <param name="intSavedState">The saved undo state. This is used to verify that we do not save state twice.</param>
		public virtual void BeforeUndo(UndoEngine objManager, EUndoSavedState intSavedState)
		{
		}

        /// <summary>
        /// Performs an undo operation based on the passed context.
        /// </summary>
        /// <param name="objContext">Provides context for the operation.</param>
        public virtual void Undo(UndoUnitContext objContext)
		{
			// Every undo or redo toggles this flag. Subclasses call the base only after their own
			// work succeeded, so the flag follows what was actually applied.
			m_bHasChanged = !m_bHasChanged;
			// The time is taken from the local clock, not UTC.
			m_dtLastChange = DateTime.Now;
		} 
		 
		/// <summary>
		/// Indicates whether the component has changed.
		/// </summary>
		/// <param name="intState">The undo engine state.</param>
		/// <param name="intSavedState">The saved undo state.</param>
		public virtual bool HasComponentChanged(EUndoEventState intState, EUndoSavedState intSavedState)
		{
			// A component counts as changed when the next step reverses the last one applied: an
			// undo after a perform, or a redo after an undo.
			return ((m_bHasChanged && intState == EUndoEventState.Undo) ||
				(!m_bHasChanged && intState == EUndoEventState.Redo));
		}

		/// <summary>
		/// Indicates whether the undo event may cause side-effects (adding/removing components).
		/// </summary>
		public virtual bool CausesSideEffects
		{
			get { return false; }	
		}

		/// <summary>
		/// Indicates when the last undo/redo happened.
		/// </summary>
		public DateTime LastChange
		{
			get { return m_dtLastChange; }
		}
	}
}
