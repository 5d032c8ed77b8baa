/*
 * Tracks undo units for an undo engine, reports which objects differ from the last saved state,
 * and supports nested contexts that each run on a forked engine. GetChanges compares the saved
 * unit list with the live list, walks their events in undo or redo order into ModifiedObject
 * entries, and merges the per-event states. A context pushes itself on its parent's context stack
 * when built and pops on dispose, optionally holding a lock. A lock climbs to the outermost
 * controller and locks its engine and every nested context's engine.
 */
using System;
using Privivan.Collections;
namespace Privivan.Undo
{
	/// <summary>
	/// Used to control undo states and the undo engine. Allows nested undo controlling.
	/// </summary>
	public class UndoController: UndoStack, Privivan.Ui.IUIService
	{
		#region Constructor
		public UndoController(UndoEngine objUndoEngine)
			: base(objUndoEngine)
		{
		}
		#endregion

		#region Methods
		/// <summary>Gets the changes.</summary>
		public ModifiedObjectCollection GetChanges(EUndoControllerChanges intChanges)
		{
			var objModifiedObjects = new ModifiedObjectCollection();
			var objSavedUndoUnits = this.SavedUndoUnits;
			var objUndoUnits = this.UndoUnits;
			// Saved reports the effect of undoing every saved unit, newest first.
			switch(intChanges)
			{
				case EUndoControllerChanges.Saved:
					for(int intIndex = objSavedUndoUnits.Count -1; intIndex >= 0; intIndex--)
					{
						AddModifiedObjectInternal(objSavedUndoUnits, objModifiedObjects, intIndex, EUndoEventState.Undo, EUndoSavedState.Saved);
					}
					break;
				case EUndoControllerChanges.Unsaved:
					// HasChanges is false with no changes or while undo is disabled or suspended,
					// and the result then stays empty.
					if(this.HasChanges)
					{
						var intCurrentIndex = this.CurrentIndex;
						// Index of the last unit shared by the saved and live lists. Example:
						// saved [A,B,C], live [A,B,D,E], current 3 gives 1, so E and D are walked
						// as unsaved undos and C as a saved redo.
						var intChangesStartIndex = GetChangesStartIndex(intCurrentIndex, objSavedUndoUnits, objUndoUnits);
						var bHasUndos = intCurrentIndex > intChangesStartIndex;
						var bHasRedos = intChangesStartIndex + 1 < objSavedUndoUnits.Count;
						if(!bHasUndos && !bHasRedos && !bHasUndos)
							throw new ApplicationException("No changes...");
						// undos
						for(int intIndex = intCurrentIndex; intIndex > intChangesStartIndex; intIndex--)
						{
							var objUndoUnit = objUndoUnits[intIndex];
							AddModifiedObjectInternal(objUndoUnits, objModifiedObjects, intIndex, EUndoEventState.Undo, EUndoSavedState.Unsaved);
						}
						// redos
						for(int intIndex = intChangesStartIndex + 1; intIndex < objSavedUndoUnits.Count; intIndex++)
						{
							UndoUnit objSavedUndoUnit = objSavedUndoUnits[intIndex];
							if(objUndoUnits.Contains(objSavedUndoUnit))
							{
								objUndoUnits.IndexOf(objSavedUndoUnit);
							}
							AddModifiedObjectInternal(objSavedUndoUnits, objModifiedObjects, intIndex, EUndoEventState.Redo, EUndoSavedState.Saved);
						}
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("intChanges");
			}
			// postprocess
			for(int intIndex = objModifiedObjects.Count -1; intIndex >= 0; intIndex--)
			{
				// Objects whose merged state cancelled to None, such as one added and then
				// removed, are dropped; walking backwards keeps RemoveAt from shifting entries not
				// yet visited.
				if(objModifiedObjects[intIndex].ModifiedState == EModifiedState.None)
				{
					objModifiedObjects.RemoveAt(intIndex);
				}
			}
			return objModifiedObjects;
		}
		/// <summary>
		/// Returns -1 when nothing is current or nothing is saved. The scan stops at the first
		/// position where the lists differ or that lies past the current index; if every saved unit
		/// matches, the last saved index is returned. Example: current 0, saved [A,B] gives 0
		/// because index 1 is past current.
		/// </summary>
		private static int GetChangesStartIndex(int intCurrentIndex, SavedUndoUnitCollection objSavedUndoUnits, UndoUnitCollection objUndoUnits)
		{
			if(intCurrentIndex < 0)
				return -1;
			for(int intLoopIndex = 0; intLoopIndex < objSavedUndoUnits.Count; intLoopIndex++)
			{
				if(intLoopIndex <= intCurrentIndex)
				{
					var objSavedUndoUnit = objSavedUndoUnits[intLoopIndex];
					var objCurrentUndoUnit = objUndoUnits[intLoopIndex];
					if(objSavedUndoUnit != objCurrentUndoUnit)
					{
						return intLoopIndex - 1;
					}
				}
				else
				{
					return intLoopIndex - 1;
				}
			}
			return objSavedUndoUnits.Count - 1;
		}
		private static void AddModifiedObjectInternal(UndoUnitCollection objUndoUnits, ModifiedObjectCollection objModifiedObjects, int intIndex, EUndoEventState intEventState, EUndoSavedState intSavedState)
		{
			var objUndoUnit = objUndoUnits[intIndex];
			// Changes are only collected while the engine's current event is None; otherwise an
			// exception is thrown.
			if(objUndoUnit.UndoEngine.CurrentEvent != EObjectChangeEvent.None)
				throw new ApplicationException("Invalid event state!");
			switch(intEventState)
			{
				// Undo walks the unit's events last to first and redo first to last, mirroring
				// undo and redo order.
				case EUndoEventState.Undo:
					for(int intEventIndex = objUndoUnit.UndoEvents.Count -1; intEventIndex >= 0; intEventIndex--)
					{
						AddModifiedObject(objUndoUnit, objModifiedObjects, intEventIndex, intEventState, intSavedState);
					}
					break;
				case EUndoEventState.Redo:
					for(int intEventIndex = 0; intEventIndex < objUndoUnit.UndoEvents.Count; intEventIndex++)
					{
						AddModifiedObject(objUndoUnit, objModifiedObjects, intEventIndex, intEventState, intSavedState);
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("intEventState");
			}
		}
		private static void AddModifiedObject(UndoUnit objUndoUnit, ModifiedObjectCollection objModifiedObjects, int intIndex, EUndoEventState intEventState, EUndoSavedState intSavedState)
		{
			var objUndoEvent = objUndoUnit.UndoEvents[intIndex];
			// Events that did not change their component for this direction and saved state add
			// nothing.
			if(!objUndoEvent.HasComponentChanged(intEventState, intSavedState))
				return;
			// component
			var objComponent = objUndoEvent.GetComponent(objUndoUnit.UndoEngine);
			ModifiedObject objModifiedObject = null;
			// Entries are matched by reference to the component, so each component gets one entry
			// across all units walked.
			if(!objModifiedObjects.ContainsObject(objComponent))
			{
				// A new entry starts as None so the first merge takes the event's state unchanged.
				objModifiedObject = new ModifiedObject(objComponent, EModifiedState.None, objUndoEvent.LastChange);
				objModifiedObjects.Add(objModifiedObject);
			}
			else
			{
				objModifiedObject = objModifiedObjects.GetItemByObject(objComponent);
			}
			var objModifiedState = objUndoEvent.GetModifiedState(intEventState, intSavedState);
			var objChangeUndoEvent = objUndoEvent as ChangeUndoEvent;
			if(objChangeUndoEvent != null)
			{
				// Change events also record the member, at most once per entry.
				var objMember  = objChangeUndoEvent.Member;
				if(!objModifiedObject.Members.Contains(objMember))
				{
					objModifiedObject.Members.Add(objMember);
				}
			}
			objModifiedObject.ModifiedState = MergeModifiedStates(objModifiedState, objModifiedObject.ModifiedState);
			// Keeps the latest change time seen across all events for the component.
			if(objModifiedObject.LastChange < objUndoEvent.LastChange)
			{
				objModifiedObject.LastChange = objUndoEvent.LastChange;
			}
		}
		/// <summary>
		/// The result does not depend on argument order. None and EndEdit yield the other state,
		/// Added and Removed cancel to None, and otherwise Added or Removed wins over Changed.
		/// Example: Changed with Added gives Added; Added with Removed gives None.
		/// </summary>
		private static EModifiedState MergeModifiedStates(EModifiedState intBeforeState, EModifiedState intAfterState)
		{
			// At least one Modifiedstate is None.
			if(intBeforeState == EModifiedState.None)
				return intAfterState;
			if(intAfterState == EModifiedState.None)
				return intBeforeState;
			// At least one Modifiedstate is EndEdit.
			if(intBeforeState == EModifiedState.EndEdit)
				return intAfterState;
			if(intAfterState == EModifiedState.EndEdit)
				return intBeforeState;
			// Both Modifiedstate is not None and not EndEdit.
			if(intBeforeState == EModifiedState.Added &&  intAfterState == EModifiedState.Removed
				|| intBeforeState == EModifiedState.Removed &&  intAfterState == EModifiedState.Added)
			{
				// One Added and one Removed.
				return EModifiedState.None;
			}
			if(intBeforeState == EModifiedState.Added || intAfterState == EModifiedState.Added)
			{
				// One Added (Either beforestate or afterstate).
				return EModifiedState.Added;
			}
			// Both arguments are tested here; Removed with Changed yields Removed.
			if(intBeforeState == EModifiedState.Removed || intAfterState == EModifiedState.Removed)
			{
				// One Removed (Either beforestate or afterstate).
				return EModifiedState.Removed;
			}
			return EModifiedState.Changed;
		}
		#endregion
		
		#region Methods - Overrides
		protected override void OnAddUndoUnit(UndoUnit objUndoUnit)
		{
			base.OnAddUndoUnit(objUndoUnit);
		}
		protected override void OnDiscardUndoUnit(UndoUnit objUndoUnit)
		{
			base.OnDiscardUndoUnit(objUndoUnit);
		}
		#endregion
		#region Methods
		/// <summary>
		/// The lock covers the outermost controller and all its contexts, not just this controller.
		/// </summary>
		public UndoControllerLock CreateLock()
		{
			return new UndoControllerLock(this);
		}
		public UndoControllerContext CreateContext(string strName, EUndoControllerContextLockMode intLockMode)
		{
			// The context runs on a fork of this engine, named for the context.
			var objUndoEngine = this.UndoEngine.Fork();
			objUndoEngine.Name = strName;
			return new UndoControllerContext(this, objUndoEngine, intLockMode);
		}
		internal void AddContextInternal(UndoControllerContext objContext)
		{
			// Contexts nest as a stack; RemoveContextInternal pops the top entry whatever context
			// is passed, so contexts are expected to be disposed in reverse order of creation.
			Contexts.Push(objContext);
		}
		internal void RemoveContextInternal(UndoControllerContext objContext)
		{
			Contexts.Pop();
		}
		internal void LockAllInternal(UndoEngine.LockStack objLocks)
		{
			// This engine's lock is pushed first, then each context adds its own and its nested
			// contexts' locks recursively.
			var objLock = this.UndoEngine.CreateLock();
			objLocks.Push(objLock);
			for(int intLoopIndex = 0; intLoopIndex < Contexts.Count; intLoopIndex++)
			{
				Contexts[intLoopIndex].LockAllInternal(objLocks);
			}
		}
		#endregion

		#region Properties
		protected UndoControllerContextStack Contexts
		{
			get
			{
				if(m_objContexts == null)
				{
					m_objContexts = new UndoControllerContextStack();
				}
				return m_objContexts;
			}
		}
		public bool HasContexts
		{
			get
			{
				return this.Contexts.Count > 0;
			}
		}
		#endregion
		
		#region Methods - Overrides
		protected override void Dispose(bool bIsDisposing)
		{
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					if(m_objContexts != null)
					{
						m_objContexts.Dispose();
						m_objContexts = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion

		#region Member Variables
		private UndoControllerContextStack m_objContexts;
		#endregion
	}
	/// <summary>
	/// A nested context of an UndoController.
	/// </summary>
	public sealed class UndoControllerContext: UndoController
	{
		#region Constructors
		/// <summary>
		/// The lock is taken before this context is pushed on the parent, so it covers the engines
		/// of the outermost controller and of contexts already open, but not this context's own
		/// forked engine.
		/// </summary>
		public UndoControllerContext(UndoController objParent, UndoEngine objUndoManager, EUndoControllerContextLockMode intLockMode)
			: base(objUndoManager)
		{
			m_objParent = objParent;
			ApplyLockInternal(intLockMode);
			m_objParent.AddContextInternal(this);
		}
		#endregion

		#region Member Variables
		private UndoController m_objParent;
		private UndoControllerLock m_objLock;
		#endregion
		
		#region Methods
		private void ApplyLockInternal(EUndoControllerContextLockMode intLockMode)
		{
			// None takes no lock; All locks the whole tree through the parent.
			switch(intLockMode)
			{
				case EUndoControllerContextLockMode.None:
					break;
				case EUndoControllerContextLockMode.All:
					m_objLock = m_objParent.CreateLock();
					break;
				default:
					throw new ArgumentOutOfRangeException("intLockMode");
			}
		}
		#endregion

		#region Properties
		public UndoController Parent
		{
			get
			{
				return m_objParent;
			}
		}
		#endregion
		
		#region Methods - Overrides
		protected override void OnAddUndoUnit(UndoUnit objUndoUnit)
		{
			base.OnAddUndoUnit(objUndoUnit);
		}
		protected override void OnDiscardUndoUnit(UndoUnit objUndoUnit)
		{
			base.OnDiscardUndoUnit(objUndoUnit);
		}
		protected override void Dispose(bool bIsDisposing)
		{
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					// The tree lock is released first, then the context leaves the parent's stack.
					if(m_objLock != null)
					{
						m_objLock.Unlock();
						m_objLock.Dispose();
						m_objLock = null;
					}
					if(m_objParent != null)
					{
						m_objParent.RemoveContextInternal(this);
						m_objParent = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion
	}
	/// <summary>
	/// A stack of undo controller contexts.
	/// </summary>
	public sealed class UndoControllerContextStack: StackBase<UndoControllerContext>
	{
		/// <summary>
		/// Initializes a new instance of the UndoControllerContextStack class.
		/// </summary>
		public UndoControllerContextStack()
		{
		}
		/// <summary>Gets the allow null value.</summary>
		protected override bool AllowNull
		{
			get
			{
				return false;
			}
		}
		/// <summary>Gets a value indicating whether the items should be disposed on clear.</summary>
		protected override bool DisposeItems
		{
			get
			{
				return true;
			}
		}
	}
	/// <summary>
	/// Holds one engine lock per controller in a nested tree and releases them all together on
	/// Unlock or Dispose.
	/// </summary>
	public class UndoControllerLock: DisposableObject
	{
		#region Constructors
		internal UndoControllerLock(UndoController objParent)
		{
			var objContext = objParent;
			// Follows Parent links until reaching a controller that is not a context, so a lock
			// made from any depth covers the whole tree.
			while(objContext != null && objContext is UndoControllerContext)
			{
				objContext = ((UndoControllerContext)objContext).Parent;
			}
			objContext.LockAllInternal(ParentLocks);
		}
		#endregion

		#region Member Variables
		private UndoEngine.LockStack m_objParentLocks;
		#endregion
		
		#region Properties
		private UndoEngine.LockStack ParentLocks
		{
			get
			{
				if(m_objParentLocks == null)
				{
					m_objParentLocks = new UndoEngine.LockStack();
				}
				return m_objParentLocks;
			}
		}
		public bool IsLocked
		{
			get
			{
				// True until Unlock empties the collected locks.
				return ParentLocks.Count > 0;
			}
		}
		#endregion
		
		#region Methods
		public void Unlock()
		{
			// Each engine lock is unlocked and disposed in push order; the list is then cleared,
			// so a second call finds nothing to release.
			for(int intLoopIndex = 0; intLoopIndex < ParentLocks.Count; intLoopIndex++)
			{
				using(var objParentLock = ParentLocks[intLoopIndex])
				{
					objParentLock.Unlock();
				}
			}
			ParentLocks.Clear();
		}
		#endregion

		#region Methods - Overrides
		protected override void Dispose(bool bIsDisposing)
		{
			if(!base.IsDisposed)
			{
				if(bIsDisposing)
				{
					// Held locks are released before the lock list itself is disposed.
					Unlock();
					if(m_objParentLocks != null)
					{
						m_objParentLocks.Dispose();
						m_objParentLocks = null;
					}
				}
			}
		}
		#endregion
	}
}
