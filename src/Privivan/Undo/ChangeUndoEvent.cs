namespace Privivan.Undo
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
    using Privivan.Ui;

	/// <summary>
	/// Undo event which performs a undo operation on a given object and member.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Member = {Member.Name}, Is Released = {IsReleased}")]
	public class ChangeUndoEvent : UndoEvent
	{
		/// <summary>The serialized states.</summary>
		private ISerializationStore m_objBeforeState = null, m_objAfterState = null;

		/// <summary>The member to change.</summary>
		private PropertyDescriptor m_objProperty;

		/// <summary>The component whose member will be changed.</summary>
		private object m_objComponent;

		/// <summary>Indicates whether the after state was saved.</summary>
		private bool m_bSavedAfterState;
    
		/// <summary>
		/// Constructs a new instance of the <see cref="ChangeUndoEvent"/> class.
		/// </summary>
		/// <param name="objManager">The undo engine.</param>
		/// <param name="objComponent">Component to change.</param>
		/// <param name="objProperty"> Property descriptor to change. If null, we are tracking multiple useChanges to the component or we are creating a placeholder for lazy serialization.</param>
		/// <param name="bShouldSerializeBeforeState">True if the called object wants the before state to be serialized.</param>
		public ChangeUndoEvent(UndoEngine objManager, object objComponent, PropertyDescriptor objProperty, bool bShouldSerializeBeforeState)
		{
			// With a null property the whole component is serialized, and ContainsChange then
			// matches any member of this component.
			m_objComponent = objComponent;
			m_objProperty = objProperty;

			if (bShouldSerializeBeforeState)
			{
				// The after state is not taken here; BeforeUndo captures it the first time this
				// event is undone.
				m_objBeforeState = Serialize(objManager, m_objComponent, m_objProperty);
			}
		}

		#region IReleasable Members

		/// <summary>
		/// Releases allocated resources.
		/// </summary>
		public override void Release()
		{
			if (m_objBeforeState != null)
			{
				m_objBeforeState.Release();
			}
			if (m_objAfterState != null)
			{
				m_objAfterState.Release();
			}
		}

		/// <summary>
		/// Gets whether the object was released.
		/// </summary>
		public override bool IsReleased
		{
			get
			{
				if ((m_objBeforeState != null) && (!m_objBeforeState.IsReleased))
				{
					return false;
				}

				return ((m_objAfterState == null) || (m_objAfterState.IsReleased));
			}
		}

		#endregion

		/// <summary>
		/// Prepares this undo useChanges
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		/// <param name="intSavedState">The saved undo state. This is used to verify that we do not save state twice.</param>
		public override void BeforeUndo(UndoEngine objManager, EUndoSavedState intSavedState)
		{
			if (!m_bSavedAfterState)
			{
				// The flag is set before serializing, so the after state is only ever captured
				// once, even when later undos swap the stores.
				m_bSavedAfterState = true;
                object objComponent = m_objComponent;
				m_objAfterState = Serialize(objManager, objComponent, m_objProperty);
			}
		}

		/// <summary>
		/// Indicates whether this undo events contains this property change.
		/// </summary>
		/// <param name="objChangedMember">The changed member.</param>
		public bool ContainsChange(MemberDescriptor objChangedMember)
		{
			// A null property means this event covers the whole component, so every member change
			// counts as already recorded.
			if (m_objProperty == null)
			{
				return true;
			}

			if (objChangedMember == null)
			{
				return false;
			}

			return objChangedMember.Equals(m_objProperty);
		}

		/// <summary>
		/// Subclasses may override this to provide custom serialization.
		/// </summary>
		/// <param name="objUndoEngine">The undo engine.</param>
		/// <param name="objComponent">The component.</param>
		/// <param name="objProperty">The property descriptor that was changed. This may be null if multiple properties were changed.</param>
		private ISerializationStore Serialize(UndoEngine objUndoEngine, object objComponent, PropertyDescriptor objProperty)
		{
			ISerializationStore objResult = objUndoEngine.CreateStore();
			// Hidden members cannot be serialized on their own, so the whole component is stored
			// for them instead.
			if ((objProperty != null) && (!objProperty.Attributes.Contains(DesignerSerializationVisibilityAttribute.Hidden)))
			{
				objUndoEngine.SerializeMemberAbsolute(objResult, objComponent, objProperty);
			}
			else
			{
				objUndoEngine.SerializeAbsolute(objResult, objComponent);
			}

			return objResult;
		}

		/// <summary>
		/// Performs an undo operation using this event
		/// </summary>
		/// <param name="objContext">Provides context for the operation.</param>
		public override void Undo(UndoUnitContext objContext)
		{
			// The before state can be null when the constructor was told not to serialize it; then
			// nothing is restored, but the swap below still runs.
			if (m_objBeforeState != null)
			{
				objContext.UndoEngine.DeserializeProperties(m_objBeforeState, objContext);
			}

			// After the swap the state just applied becomes the after state, so the next call
			// restores the other one and undo and redo alternate.
			MathUtility.Swap(ref m_objAfterState, ref m_objBeforeState);

			base.Undo(objContext);
		}

		/// <summary>
		/// Indicates whether this undo unit supports undo.
		/// </summary>
		/// <param name="intSavedState">The saved undo state.</param>
        protected bool SupportsUndo(EUndoSavedState intSavedState)
        {
            return AllowUndoAttribute.SupportsUndo(m_objComponent, m_objProperty, intSavedState);
        }

		/// <summary>
		/// Indicates which modified state was performed by this event. Called before an
		/// undo and a redo.
		/// </summary>
		/// <param name="intEventState">The event state which is about to change.</param>
		/// <param name="intSavedState">The saved state which should be compared.</param>
        public override EModifiedState GetModifiedState(EUndoEventState intEventState, EUndoSavedState intSavedState)
        {
            if (!SupportsUndo(intSavedState))
            {
                return EModifiedState.None;
            }
            return EModifiedState.Changed;
        }

        /// <summary>
        /// Indicates whether the component has changed.
        /// </summary>
        /// <param name="intState">The undo engine state.</param>
        /// <param name="intSavedState">The saved undo state.</param>
		public override bool HasComponentChanged(EUndoEventState intState, EUndoSavedState intSavedState)
		{
            bool bResult =
                base.HasComponentChanged(intState, intSavedState);
            // Even a changed component counts as unchanged when its attribute does not allow undo
            // in this saved state.
            if (bResult && (!SupportsUndo(intSavedState)))
            {
                return false;
            }
            return bResult;
		}

		/// <summary>
		/// Indicates whether the undo event may cause side-effects (adding/removing components).
		/// </summary>
		public override bool CausesSideEffects
		{
			// Returning true lets UndoCore put consecutive change events into one block, so all of
			// their BeforeUndo calls run before any Undo.
			get { return true; }
		}
		
        /// <summary>
		/// The changed member.
		/// </summary>
		public MemberDescriptor Member
		{
			get { return m_objProperty; }
		}

		/// <summary>
		/// Returns the component which is owner of the event.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		public override object GetComponent(UndoEngine objManager)
		{
			return m_objComponent;
		}

		/// <summary>
		/// Returns the component list of the event.
		/// </summary>
		/// <param name="objUndoEngine">The undo engine.</param>
		public override IList GetList(UndoEngine objUndoEngine)
		{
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
					if (m_objBeforeState != null)
					{
						m_objBeforeState.Dispose();
						m_objBeforeState = null;
					}
					if (m_objAfterState != null)
					{
						m_objAfterState.Dispose();
						m_objAfterState = null;
					}

					m_objComponent =
						null;
					m_objProperty =
						null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
