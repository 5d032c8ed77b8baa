using System;
using Privivan.Runtime;
namespace Privivan.Undo
{
	/// <summary>
	/// A stack to hold undo units.
	/// </summary>
	[System.ComponentModel.DefaultProperty("Enabled")]
	[System.ComponentModel.DefaultEvent("StateChanged")]
	public abstract class UndoStack: DisposableObject
	{
		/// <summary>Default of the enable property.</summary>
		public const bool DefaultEnabled = true;
		/// <summary>An invalid array index.</summary>
		protected const int INVALID_INDEX = -1;
		/// <summary>Called when the state has changed. Intended for UI customization.</summary>
		[field: NonSerialized]
		public event System.EventHandler StateChanged;
		/// <summary>
		/// Guards current index and unit list changes between undo, redo and added units.
		/// </summary>
		[NonSerialized]
		private readonly object m_objSyncLock = new object();
		#region Constructors
		protected UndoStack(UndoEngine objUndoEngine)
		{
			m_objUndoEngine = objUndoEngine;
			AttachEvents(m_objUndoEngine);
			// Raised in the constructor, before any subscriber of this instance can be attached.
			OnStateChanged(System.EventArgs.Empty);
		}
		#endregion
		
		#region Fields
		private UndoEngine m_objUndoEngine;
		private UndoUnitCollection m_objUndoUnits;
		private int m_intEnabledSuspended = 0;
		private int m_intUiUndoRedoEnabledSuspended = 0;
		private bool m_bIsUndoRedo = false;
		/// <summary>
		/// Index of the last applied unit; -1 means nothing can be undone, and units above it are
		/// redos.
		/// </summary>
		private int m_intCurrentIndex = INVALID_INDEX;
		private bool m_bIsEnabled = DefaultEnabled;
		private BookmarkCollection m_objBookmarks;
		private SavedStateBookmark m_objSavedState;
		private SavedUndoUnitCollection m_objSavedUndoUnits;
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the undo units.
		/// </summary>
		protected UndoUnitCollection UndoUnits
		{
			get
			{
				if(m_objUndoUnits == null)
				{
					m_objUndoUnits = new UndoUnitCollection();
				}
				return m_objUndoUnits;
			}
		}
		/// <summary>
		/// Gets the saved undo units.
		/// </summary>
		protected SavedUndoUnitCollection SavedUndoUnits
		{
			get
			{
				if(m_objSavedUndoUnits == null)
				{
					m_objSavedUndoUnits = new SavedUndoUnitCollection();
				}
				return m_objSavedUndoUnits;
			}
		}
		/// <summary>Gets the bookmarks.</summary>
		public BookmarkCollection Bookmarks
		{
			get
			{
				if(m_objBookmarks == null)
				{
					m_objBookmarks = new BookmarkCollection(this);
				}
				return m_objBookmarks;
			}
		}
		private SavedStateBookmark SavedStateInternal
		{
			get
			{
				return m_objSavedState;
			}
		}
		/// <summary>
		/// The saved state bookmarks the current unit; with nothing to undo no bookmark is set and
		/// the saved state is the empty history.
		/// </summary>
		private void SetSavedState()
		{
			// Remove previous saved state.
			ClearSavedState();
			// Set new saved state.
			if(CurrentIndex >= 0)
			{
				var objCurrentUndoUnit = UndoUnits[CurrentIndex];
				m_objSavedState = new SavedStateBookmark(objCurrentUndoUnit);
				Bookmarks.AddInternal(m_objSavedState, objCurrentUndoUnit);
			}
			OnStateChanged(System.EventArgs.Empty);
		}
		private void ClearSavedState()
		{
			if(m_objSavedState != null && m_objBookmarks != null && m_objBookmarks.Contains(m_objSavedState))
			{
				m_objBookmarks.Remove(m_objSavedState);
				m_objSavedState = null;
				OnStateChanged(System.EventArgs.Empty);
			}
		}
		/// <summary>
		/// Gets the saved state index.
		/// </summary>
		protected int SavedStateIndex
		{
			get
			{
				if(m_objSavedState != null && m_objBookmarks != null && m_objBookmarks.Contains(m_objSavedState))
				{
					// -1 if the bookmarked unit has since been removed from the list.
					return this.UndoUnits.IndexOf(m_objSavedState.UndoUnit);
				}
				else
				{
					return INVALID_INDEX;
				}
			}
		}
		/// <summary>
		/// Gets the current index.
		/// </summary>
		protected int CurrentIndex
		{
			get
			{
				return m_intCurrentIndex;
			}
		}
		/// <summary>Clears all underlying lists.</summary>
		public void Clear()
		{
			// The saved state field is only nulled; the bookmark goes with the disposed
			// collection.
			if(m_objUndoUnits != null)
			{
				m_objUndoUnits.Dispose();
				m_objUndoUnits = null;
			}
			if(m_objBookmarks != null)
			{
				m_objBookmarks.Dispose();
				m_objBookmarks = null;
			}
			if(m_objSavedUndoUnits != null)
			{
				m_objSavedUndoUnits.Dispose();
				m_objSavedUndoUnits = null;
			}
			m_intCurrentIndex = INVALID_INDEX;
			m_objSavedState = null;
		}
		/// <summary>Gets the undo manager.</summary>
		public UndoEngine UndoEngine
		{
			get
			{
				return m_objUndoEngine;
			}
		}
		/// <summary>Gets or sets the enabled.</summary>
		public bool Enabled
		{
			get
			{
				// Disabled if switched off or suspended at least once; suspend and resume calls
				// must pair.
				return m_bIsEnabled && SafeCounter.IsZero(ref m_intEnabledSuspended);
			}
			set
			{
				if(value != m_bIsEnabled)
				{
					m_bIsEnabled = value;
					OnStateChanged(System.EventArgs.Empty);
				}
			}
		}
		/// <summary>Increase suspend count.</summary>
		public int SuspendEnabled()
		{
			return SafeCounter.Increment(ref m_intEnabledSuspended);
		}
		/// <summary>Decreases the suspend count.</summary>
		public int ResumeEnabled()
		{
			return SafeCounter.Decrement(ref m_intEnabledSuspended);
		}
		/// <summary>Gets the is ui undo redo enabled.</summary>
		public bool IsUiUndoRedoEnabled
		{
			get
			{
				return SafeCounter.IsZero(ref m_intUiUndoRedoEnabledSuspended);
			}
		}
		/// <summary>Increase suspend count.</summary>
		public int SuspendUiUndoRedoEnabled()
		{
			int intCount = SafeCounter.Increment(ref m_intUiUndoRedoEnabledSuspended);
			// Only the first suspend and the last resume raise StateChanged, so nesting does not
			// flood listeners.
			if(intCount == 1)
				OnStateChanged(System.EventArgs.Empty);
			return intCount;
		}
		/// <summary>Decreases the suspend count.</summary>
		public int ResumeUiUndoRedoEnabled()
		{
			int intCount = SafeCounter.Decrement(ref m_intUiUndoRedoEnabledSuspended);
			if(intCount == 0)
				OnStateChanged(System.EventArgs.Empty);
			return intCount;
		}
		/// <summary>Gets a value indicating whether the change list is inside an open transaction.</summary>
		public bool InTransaction
		{
			get
			{
				return this.UndoEngine.InTransaction;
			}
		}
		/// <summary>
		/// Gets the has changes.
		/// </summary>
		public bool HasChanges
		{
			get
			{
				if(IsUiUndoRedoEnabled && Enabled)
				{
					int intSavedStateIndex = SavedStateIndex;
					if(intSavedStateIndex >= 0)
					{
						// Any move away from the saved index is a change, including undoing past
						// it.
						return intSavedStateIndex != CurrentIndex;
					}
					else
					{
						// No saved state: any applied unit counts as a change.
						return CurrentIndex >= 0;
					}
				}
				else
				{
					return false;
				}
			}
		}
		/// <summary>Gets the can undo.</summary>
		public bool CanUndo
		{
			get
			{
				return IsUiUndoRedoEnabled && Enabled && CurrentIndex >= 0;
			}
		}
		/// <summary>Gets the can redo.</summary>
		public bool CanRedo
		{
			get
			{
				// Example: three units with current index 1 can redo unit 2.
				return IsUiUndoRedoEnabled && Enabled && CurrentIndex < UndoUnits.Count -1;
			}
		}
		/// <summary>
		/// Gets the current undo unit.
		/// </summary>
		public UndoUnit CurrentUndoUnit
		{
			get
			{
				lock(m_objSyncLock)
				{
					return CanUndo ? UndoUnits[CurrentIndex] : null;
				}
			}
		}
		/// <summary>
		/// Gets the current redo unit.
		/// </summary>
		public UndoUnit CurrentRedoUnit
		{
			get
			{
				lock(m_objSyncLock)
				{
					return CanRedo ? UndoUnits[CurrentIndex + 1] : null;
				}
			}
		}
		/// <summary>Performs an undo.</summary>
		public void Undo(IUndoProgressConsumer objProgressConsumer = null)
		{
			lock(m_objSyncLock)
			{
				// Re-entrant calls raised from within an undo are ignored.
				if(CanUndo && !m_bIsUndoRedo)
				{
					m_bIsUndoRedo = true;
					try
					{
						var objCurrentUndoUnit = CurrentUndoUnit;
						var intSavedState = GetSavedState(objCurrentUndoUnit);
						objCurrentUndoUnit.Undo(EUndoRedoMode.Undo, intSavedState, objProgressConsumer);
						// Moved only after the unit succeeds; an exception leaves the index
						// unchanged.
						m_intCurrentIndex--;
						OnStateChanged(System.EventArgs.Empty);
					}
					finally
					{
						m_bIsUndoRedo = false;
					}
				}
			}
		}
		/// <summary>
		/// Performs a redo.
		/// </summary>
		public void Redo(IUndoProgressConsumer objProgressConsumer = null)
		{
			lock(m_objSyncLock)
			{
				if(CanRedo && !m_bIsUndoRedo)
				{
					m_bIsUndoRedo = true;
					try
					{
						var objCurrentRedoUnit = CurrentRedoUnit;
						var intSavedState = GetSavedState(objCurrentRedoUnit);
						objCurrentRedoUnit.Undo(EUndoRedoMode.Redo, intSavedState, objProgressConsumer);
						m_intCurrentIndex++;
						OnStateChanged(System.EventArgs.Empty);
					}
					finally
					{
						m_bIsUndoRedo = false;
					}
				}
			}
		}
		/// <summary>Gets the current undo events.</summary>
		public int CurrentUndoEvents
		{
			get
			{
				lock(m_objSyncLock)
				{
					return CanUndo ? CurrentUndoUnit.UndoEvents.Count : 0;
				}
			}
		}
		/// <summary>Gets the current redo events.</summary>
		public int CurrentRedoEvents
		{
			get
			{
				lock(m_objSyncLock)
				{
					return CanRedo ? CurrentRedoUnit.UndoEvents.Count : 0;
				}
			}
		}
		/// <summary>
		/// Gets the name of the undo.
		/// </summary>
		public string UndoDescription
		{
			get
			{
				lock(m_objSyncLock)
				{
					return CanUndo ? CurrentUndoUnit.Name : null;
				}
			}
		}
		/// <summary>
		/// Gets the menu text for the undo command.
		/// </summary>
		public string FullUndoDescription
		{
			get
			{
				return string.Format(Resource.UIResourceManager.GetString<UndoStack>("FullUndoDescription"), UndoDescription);
			}
		}
		/// <summary>Gets the full undoing description.</summary>
		public string FullUndoingDescription
		{
			get
			{
				return string.Format(Resource.UIResourceManager.GetString<UndoStack>("FullUndoingDescription"), UndoDescription);
			}
		}
		/// <summary>Gets the description of the current undo/redo unit.</summary>
		public string GetFullUndoingRedoingDescription(EUndoRedoMode intMode)
		{
			switch(intMode)
			{
				case EUndoRedoMode.Undo:
					return FullUndoingDescription;
				case EUndoRedoMode.Redo:
					return FullRedoingDescription;
				default:
					throw new ArgumentOutOfRangeException("intMode");
			}
		}
		/// <summary>Gets the name of the redo.</summary>
		public string RedoDescription
		{
			get
			{
				lock(m_objSyncLock)
				{
					if(CanRedo)
					{
						UndoUnit objUndoUnit = CurrentRedoUnit;
						if(objUndoUnit == null)
							throw new ApplicationException("Unable to get valid undo unit!");
						return objUndoUnit.Name;
					}
					else
					{
						return null;
					}
				}
			}
		}
		/// <summary>
		/// Gets the menu text for the redo command.
		/// </summary>
		public string FullRedoDescription
		{
			get
			{
				return string.Format(Resource.UIResourceManager.GetString<UndoStack>("FullRedoDescription"), RedoDescription);
			}
		}
		/// <summary>Gets the full redoing description.</summary>
		public string FullRedoingDescription
		{
			get
			{
				return string.Format(Resource.UIResourceManager.GetString<UndoStack>("FullRedoingDescription"), RedoDescription);
			}
		}
		#endregion

		#region Event dispatchers
		private void AttachEvents(UndoEngine objManager)
		{
			objManager.AddUndoUnit += new UndoUnitEventHandler(UndoEngine_AddUndoUnit);
			objManager.DiscardUndoUnit += new UndoUnitEventHandler(UndoEngine_DiscardUndoUnit);
		}
		private void DetachEvents(UndoEngine objManager)
		{
			objManager.AddUndoUnit -= new UndoUnitEventHandler(UndoEngine_AddUndoUnit);
			objManager.DiscardUndoUnit -= new UndoUnitEventHandler(UndoEngine_DiscardUndoUnit);
		}
		#region Undo Event Handlers
		private void UndoEngine_AddUndoUnit(object sender, UndoUnitEventArgs e)
		{
			OnAddUndoUnit(e.UndoUnit);
		}
		protected virtual void OnAddUndoUnit(UndoUnit objUndoUnit)
		{
			// Units added while disabled or suspended are not recorded and leave the index
			// unchanged.
			if(this.Enabled)
			{
				lock(m_objSyncLock)
				{
					var objUndoUnits = UndoUnits;
					// Remove bookmarks which are outside the new range.
					var arrBookmarks = new System.Collections.Generic.List<Bookmark>(Bookmarks);
					for(int intLoopIndex = 0; intLoopIndex < arrBookmarks.Count; intLoopIndex++)
					{
						var objBookmark = arrBookmarks[intLoopIndex];
						var objUndoUnit2 = objBookmark.UndoUnit;
						int intBookmarkIndex = objUndoUnits.IndexOf(objUndoUnit2);
						if(intBookmarkIndex < 0)
						{
							// Every bookmark must point to a unit still in the list.
							throw new ApplicationException("Does not contain the bookmark unit!");
						}
						// Bookmarks on the redo branch are dropped because the new unit discards
						// that branch.
						if(intBookmarkIndex > CurrentIndex || intBookmarkIndex >= objUndoUnits.Count)
						{
							Bookmarks.Remove(objBookmark);
						}
					}
					var objSavedUndoUnits = SavedUndoUnits;
					// Remove all undo units after current index if any.
					for(int intLoopIndex = objUndoUnits.Count -1; intLoopIndex >= CurrentIndex + 1; intLoopIndex--)
					{
						var objRemovedUndoUnit = objUndoUnits[intLoopIndex];
						objUndoUnits.RemoveAt(intLoopIndex);
						// Saved units are kept alive because SavedUndoUnits still references them
						// for GetChanges.
						if(!objSavedUndoUnits.Contains(objRemovedUndoUnit))
						{
							// Only release and dispose undo unit if it's not saved.
							objRemovedUndoUnit.Release();
							objRemovedUndoUnit.Dispose();
						}
					}
					objUndoUnits.Add(objUndoUnit);
					// The new unit is always the top; redo is impossible right after adding.
					m_intCurrentIndex = objUndoUnits.Count -1;
				}
				OnStateChanged(System.EventArgs.Empty);
			}
		}
		#endregion
		#region Redo Event Handlers
		private void UndoEngine_DiscardUndoUnit(object sender, UndoUnitEventArgs e)
		{
			OnDiscardUndoUnit(e.UndoUnit);
		}
		protected virtual void OnDiscardUndoUnit(UndoUnit objUndoUnit)
		{
			if(this.Enabled)
			{
				OnStateChanged(System.EventArgs.Empty);
			}
		}
		#endregion
		#endregion
		
		#region Methods
		/// <summary>
		/// Gets the saved state of the undo unit.
		/// </summary>
		protected EUndoSavedState GetSavedState(UndoUnit objUndoUnit)
		{
			if(this.SavedUndoUnits.Contains(objUndoUnit))
			{
				return EUndoSavedState.Saved;
			}
			else
			{
				return EUndoSavedState.Unsaved;
			}
		}
		/// <summary>
		/// Called when the undo stack has been saved. Allows internal state cleanup; removes saved undo units not in current stack.
		/// </summary>
		public virtual void ApplyChanges()
		{
			var objSavedUndoUnits = this.SavedUndoUnits;
			var objUndoUnits = this.UndoUnits;
			// Remove saved states not part of current undo unit stack.
			for(int intLoopIndex = objSavedUndoUnits.Count - 1; intLoopIndex >= 0; intLoopIndex--)
			{
				var objSavedUndoUnit = objSavedUndoUnits[intLoopIndex];
				// Removed first so the list is empty before the rebuild below.
				objSavedUndoUnits.RemoveAt(intLoopIndex);
				if(!objUndoUnits.Contains(objSavedUndoUnit))
				{
					// Release and dispose undo unit if not part of current stack.
					objSavedUndoUnit.Release();
					objSavedUndoUnit.Dispose();
				}
			}
			// Add all undo units up until current undo unit to save undo unit.
			for(int intLoopIndex = 0; intLoopIndex <= CurrentIndex; intLoopIndex++)
			{
				var objUndoUnit = objUndoUnits[intLoopIndex];
				objSavedUndoUnits.Add(objUndoUnit);
			}
			SetSavedState();
			OnStateChanged(System.EventArgs.Empty);
		}
		protected virtual void OnStateChanged(System.EventArgs e)
		{
			if(StateChanged != null)
			{
				StateChanged(this, e);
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
					// Clear runs before the engine is detached and disposed, while the collections
					// can still reach it.
					Clear();
					if(m_objUndoEngine != null)
					{
						DetachEvents(m_objUndoEngine);
						m_objUndoEngine.Dispose();
						m_objUndoEngine = null;
					}
					StateChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
