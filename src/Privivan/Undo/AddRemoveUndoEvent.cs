namespace Privivan.Undo
{
	using System;
	using System.Collections;
	using System.Diagnostics;

	/// <summary>
	/// Undo event which can add or remove a component to/from a component list.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Operation = {Operation}, Is Released = {IsReleased}")]
	public class AddRemoveUndoEvent : UndoEvent
	{
		/// <summary>
		/// The component which is added/removed.
		/// </summary>
		private object m_objComponent = null;

		/// <summary>
		/// How the component of the collection is modified (removed or added).
		/// </summary>
		private EAddRemoveUndoOperation m_intOperation;

		/// <summary>
		/// Specifies a way to store serialized data.
		/// </summary>
		private ISerializationStore m_objSerializedData = null;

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
		/// <param name="intOperation">The undo operation.</param>
		public AddRemoveUndoEvent(UndoEngine objUndoEngine, object objComponent, IList objList, int intIndex, EAddRemoveUndoOperation intOperation)
		{
			// The operation flips on every undo, so it always names what the next call will
			// reverse, not what the user originally did.
			m_intOperation = intOperation;
			m_objComponent = objComponent;
			m_objList = objList;
			m_intIndex = intIndex;
			// The component is serialized at construction, so the store holds its state at the
			// moment of the add or remove; undoing a remove rebuilds it from this snapshot.
			m_objSerializedData = objUndoEngine.CreateStore();
			objUndoEngine.SerializeAdd(m_objSerializedData, objComponent);
		}

		#region IReleasable Members

		/// <summary>
		/// Releases allocated resources.
		/// </summary>
		public override void Release()
		{
			if (m_objSerializedData != null)
			{
				m_objSerializedData.Release();
			}
		}

		/// <summary>
		/// Gets whether the object was released.
		/// </summary>
		public override bool IsReleased
		{
			get { return ((m_objSerializedData == null) || (m_objSerializedData.IsReleased)); }
		}

		#endregion

		/// <summary>
		/// Performs an undo operation based on the passed context.
		/// </summary>
		/// <param name="objContext">Provides context for the operation.</param>
		public override void Undo(UndoUnitContext objContext)
		{
			switch (m_intOperation)
			{
			case EAddRemoveUndoOperation.Add:
				// Remove.
				objContext.UndoEngine.DeserializeRemove(m_objSerializedData, objContext, m_objList, out m_intIndex);
				m_intOperation = EAddRemoveUndoOperation.Remove;
				break;

			case EAddRemoveUndoOperation.Remove:
				// Add.
				objContext.UndoEngine.DeserializeAdd(m_objSerializedData, objContext, m_objList, ref m_intIndex);

				m_intOperation = EAddRemoveUndoOperation.Add;
				break;

			default:
				// Only Add and Remove are handled; any other value stops the undo before the base
				// toggles its changed flag.
				throw new ApplicationException("Unknown operation!");
			}

			// The base call runs last, so it only runs once the deserialization has succeeded.
			base.Undo(objContext);
		}

		/// <summary>
		/// The component which is added or removed.
		/// </summary>
		public EAddRemoveUndoOperation Operation
		{
			get { return m_intOperation; }
		}

		/// <summary>
		/// Indicates which modified state was performed by this event. Called before an
		/// undo and a redo.
		/// </summary>
		/// <param name="intEventState">The event state which is about to change.</param>
		/// <param name="intSavedState">The saved state which should be compared.</param>
		public override EModifiedState GetModifiedState(EUndoEventState intEventState, EUndoSavedState intSavedState)
		{
			switch (intEventState)
			{
			case EUndoEventState.Undo:
				// Both states give the same answer because the operation field was already flipped
				// by the previous undo or redo.
				return ((m_intOperation == EAddRemoveUndoOperation.Add) ? EModifiedState.Added : EModifiedState.Removed);

			case EUndoEventState.Redo:
				return ((m_intOperation == EAddRemoveUndoOperation.Add) ? EModifiedState.Added : EModifiedState.Removed);

			default:
				throw new ArgumentException("Unknown state!", "intEventState");
			}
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
					if (m_objSerializedData != null)
					{
						m_objSerializedData.Dispose();
						m_objSerializedData = null;
					}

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
