namespace Privivan.Undo
{
	using System;
	using System.Collections;
	using Privivan.Ui;

    /// <summary>
	/// Undo event which performs a edit operation in an component list.
	/// </summary>
	public class EndEditUndoEvent : UndoEvent
	{
		/// <summary>
		/// The component which is added/removed.
		/// </summary>
		private object m_objComponent = null;

		/// <summary>
		/// The list that contains m_objComponent.
		/// </summary>
		private IList m_objList = null;

		/// <summary>
		/// The index that m_objComponent has in m_objList.
		/// </summary>
		private int m_intIndex = -1;

        /// <summary>
		/// Constructs an instance.
		/// </summary>
		/// <param name="objUndoEngine">The undo manager.</param>
		/// <param name="objComponent">The component to add.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intIndex">The component index if the operation is removing.</param>
		public EndEditUndoEvent(UndoEngine objUndoEngine, object objComponent, IList objList, int intIndex)
        {
            m_objComponent = objComponent;
			m_objList = objList;
			m_intIndex = intIndex;
		}

		#region IReleasable Members

		/// <summary>
		/// Releases allocated resources.
		/// </summary>
		public override void Release()
		{
		}

		/// <summary>
		/// Gets whether the object was released.
		/// </summary>
		public override bool IsReleased
		{
			get { return true; }
		}

		#endregion

		/// <summary>
		/// Performs an undo operation based on the passed context.
		/// </summary>
		/// <param name="objContext">Provides context for the operation.</param>
		public override void Undo(UndoUnitContext objContext)
		{
            // Only a redo raises the EndEdit notification; an undo only toggles the base state.
            // The index is checked against the list's current count because the list may have
            // shrunk since the event was recorded.
            if (objContext.Mode == EUndoRedoMode.Redo
                && m_intIndex >= 0
                && m_intIndex < m_objList.Count)
            {
                // A list that does not implement IUIEditableList is skipped silently.
                IUIEditableList objMenuItemList = (object)m_objList as IUIEditableList;
                if (objMenuItemList != null)
                {
                    objMenuItemList.RaiseEditableListChanged(
                        new UIEditableListChangedEventArgs(EUIEditableListEditMode.ItemCommited, m_intIndex, m_objComponent, objContext.Mode));
                }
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
			return EModifiedState.EndEdit;
		}

		/// <summary>
		/// Returns the component which is owner of the event.
		/// </summary>
		/// <param name="objUndoEngine">The undo manager.</param>
		public override object GetComponent(UndoEngine objUndoEngine)
		{
			return m_objComponent;
		}

		/// <summary>
		/// Returns the component list of the event.
		/// </summary>
		/// <param name="objUndoEngine">The undo engine.</param>
		public override IList GetList(UndoEngine objUndoEngine)
		{
			// No list is returned, so Commit raises no list notification for an end edit.
			return null;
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

					m_objComponent =
						null;
					m_objList =
						null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
