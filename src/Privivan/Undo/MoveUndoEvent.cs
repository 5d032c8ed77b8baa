namespace Privivan.Undo
{
	using System;
	using System.Collections;
	using Privivan.Ui;

	/// <summary>
	/// Undo event which performs a move operation in an component list.
	/// </summary>
	public class MoveUndoEvent : UndoEvent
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
		/// Indicates whether the current state was changed, or it is restored.
		/// </summary>
		private bool m_bIsChanged = false;

		/// <summary>
		/// The old component index in the list.
		/// </summary>
		private int m_intOldIndex = -1;

		/// <summary>
		/// The new component index in the list.
		/// </summary>
		private int m_intNewIndex = -1;

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		/// <param name="objUndoEngine">The undo manager.</param>
		/// <param name="objComponent">The component to add.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intOldIndex">The component index if the operation is removing.</param>
		/// <param name="intNewIndex">The new index.</param>
		public MoveUndoEvent(UndoEngine objUndoEngine, object objComponent, IList objList, int intOldIndex, int intNewIndex)
		{
			m_objComponent = objComponent;
			m_objList = objList;
			m_intOldIndex = intOldIndex;
			m_intNewIndex = intNewIndex;
			// A new event starts in the changed state; each undo or redo flips it.
			m_bIsChanged = true;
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
			// There is no serialized data to hold, so the event always reports itself as released.
			get { return true; }
		}

		#endregion

		/// <summary>
		/// Performs an undo operation based on the passed context.
		/// </summary>
		/// <param name="objContext">Provides context for the operation.</param>
		public override void Undo(UndoUnitContext objContext)
		{
            // The recorded move is already done: swapping the indexes first moves the item back,
            // and the next call (redo) moves it again. For example, 2 to 5 becomes 5 to 2.
            MathUtility.Swap(ref m_intOldIndex, ref m_intNewIndex);

            // Only UIObjectListDescriptor lists can move items; any other list throws.
            UIObjectListDescriptor objMenuItemList = (object)m_objList as UIObjectListDescriptor;
			if (objMenuItemList != null)
			{
				objMenuItemList.Move(m_intOldIndex, m_intNewIndex, objContext.Mode);
			}
			else
			{
                throw
                    new NotSupportedException();
			}

            m_bIsChanged = !m_bIsChanged;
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
			return EModifiedState.Changed;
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
			return m_objList;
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
