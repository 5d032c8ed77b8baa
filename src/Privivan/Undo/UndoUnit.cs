namespace Privivan.Undo
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using Privivan.Collections;
    using Privivan.Ui;

    /// <summary>
    /// Representa an undo/redo unit that contains UndoEvents. When an undo/redo operation is perfomed, a UndoUnit can be Undone or Redone
    /// </summary>
    public class UndoUnit : DisposableObject
    {
		/// <summary>The undo manager.</summary>
		private UndoEngine m_objUndoEngine = null;

        /// <summary>The unit name.</summary>
		private string m_strName = null;

        /// <summary>The reverse flag.</summary>
        private bool m_bReverse;

        /// <summary>Whether this undo unit is currently performing an undo/redo operation.</summary>
        private int m_intIsUndoing = 0;

        /// <summary>List of undo events.</summary>
        private UndoEventCollection m_lstEvents = null;

		/// <summary>The synchronization lock object.</summary>
        [NonSerialized]
        private readonly object m_objSyncLock =
			new object();

        /// <summary>List of change events (for left complete support).</summary>
        private ListBase<ChangeUndoEvent> m_lstChangeEvents = null;

        /// <summary>List of remove events (for left complete support).</summary>
        private ListBase<AddRemoveUndoEvent> m_lstRemoveEvents =
			null;


		/// <summary>
		/// Constructs a new instance of the <see cref="UndoUnit"/> class.
		/// </summary>
		/// <param name="objUndoEngine">The undo manager.</param>
		/// <param name="strName">A name to identify the type of events that this instance manages.</param>
		public UndoUnit(UndoEngine objUndoEngine, string strName)
		{
			m_strName = strName;
			m_objUndoEngine = objUndoEngine;
			// Units start in reverse order, because the first call is an undo and recorded events
			// must be taken back newest first. Each UndoCore call flips this.
			m_bReverse = true;
		}

		/// <summary>
		/// Gets whether we're undoing.
		/// </summary>
		public bool IsUndoing
		{
			get { return (m_intIsUndoing > 0); }
			// This is a counter, not a bool, so a nested undo on the same thread (the lock allows
			// re-entry) leaves IsUndoing true until the outermost call ends.
			private set
			{
				if (value)
				{
					m_intIsUndoing++;
				}
				else
				{
					m_intIsUndoing--;
				}
			}
		}

		/// <summary>
		/// The list of underlying events that is managed by this instance.
		/// </summary>
		public UndoEventCollection UndoEvents
		{
			get
			{
				if (m_lstEvents == null)
				{
					m_lstEvents = new UndoEventCollection();
				}

				return m_lstEvents;
			}
		}

		/// <summary>
		/// Lazy-created collection of change events.
		/// </summary>
		private ListBase<ChangeUndoEvent> ChangeEvents
		{
			get
			{
				if (m_lstChangeEvents == null)
				{
					m_lstChangeEvents = new ListBase<ChangeUndoEvent>();
				}

				return m_lstChangeEvents;
			}
		}

		/// <summary>
		/// Lazy-created collection of remove events.
		/// </summary>
		private ListBase<AddRemoveUndoEvent> RemoveEvents
		{
			get
			{
				if (m_lstRemoveEvents == null)
				{
					m_lstRemoveEvents = new ListBase<AddRemoveUndoEvent>();
				}

				return m_lstRemoveEvents;
			}
		}

        /// <summary>
        /// Indicates whether this event is the only ChangeEvent that will require moving to the end of the undo code once the change group is closed.
        /// </summary>
        /// <param name="intStartIndex">The first index previous to the index at which the event to reposition exists (UndoEvents[intStartIndex + 1] should be the same object as objChangedMember).</param>
        /// <param name="objChangedObject">The component whose member is being changed.</param>
        /// <param name="objChangedMember">The name of the member whose event needs repositioning.</param>
        private bool CanRepositionEvent(int intStartIndex, object objChangedObject, MemberDescriptor objChangedMember)
        {
            bool bHitAddEvent = false;
            // This flag is never set, so the result depends only on the add and same-change
            // checks.
            bool bNeedsReposition = false;
            bool bHitSameChange = false;
            for (int i = intStartIndex + 1; i < UndoEvents.Count; i++)
            {
                UndoEvent objEvent = UndoEvents[i];
                AddRemoveUndoEvent objArEvent = objEvent as AddRemoveUndoEvent;
                if (objArEvent != null && objArEvent.Operation == EAddRemoveUndoOperation.Add)
                {
                    bHitAddEvent = true;
                }
                else
                {
                    ChangeUndoEvent objCEvent = objEvent as ChangeUndoEvent;
                    if (objCEvent != null &&
                        ChangeEventsSymmetricInternal(objCEvent.GetComponent(this.UndoEngine), objCEvent.Member, objChangedObject, objChangedMember))
                    {
                        bHitSameChange = true;
                    }
                }
            }

            // A move is allowed only if an Add follows the event and no later event records the
            // same component and member. For example, [Change(x.P), Add(y)] allows it, but
            // [Change(x.P), Add(y), Change(x.P)] does not.
            return bHitAddEvent && (!bNeedsReposition) && !bHitSameChange;
        }

        /// <summary>
        /// Helper method to see if two objects derived from ChangeEvent are symmetric (i.e. the GetComponent methods return the same obj and Member ).
        /// </summary>
        /// <param name="objChangingObject">The component whose member is being changed.</param>
        /// <param name="objChangingMember">The name of the member whose event needs repositioning.</param>
        /// <param name="objChangedObject">The other component whose member is being changed.</param>
        /// <param name="objChangedMember">The other name of the member whose event needs repositioning.</param>
        private static bool ChangeEventsSymmetricInternal(object objChangingObject, MemberDescriptor objChangingMember, object objChangedObject, MemberDescriptor objChangedMember)
        {
            // The descriptors are compared by reference, not with Equals.
            return objChangingObject == objChangedObject && objChangingMember == objChangedMember;
        }

		/// <summary>
		/// Notifies the changed components and component lists of this unit that the undo/redo was committed.
		/// </summary>
		/// <param name="intMode">The undo/redo mode.</param>
        public void Commit(EUndoRedoMode intMode)
        {
            // Changed components.
            LookupTable<Object> objChanged = new LookupTable<object>(this.UndoEvents.Count);
            // Capacity is the event count, since each event gives at most one component and one
            // list.
            LookupTable<IList> objListsChanged = new LookupTable<IList>(UndoEvents.Count);

            UndoEngine objUndoEngine = this.UndoEngine;
            for (int i = 0; i < this.UndoEvents.Count; i++)
            {
                UndoEvent objUndoEvent = this.UndoEvents[i];

                object objChangedObject = objUndoEvent.GetComponent(objUndoEngine);

                // The notification is raised only when TryAdd succeeds, that is, the first time
                // a component is seen in this loop, so each component is notified once.
                if ((objChangedObject != null) &&
                    (objChanged.TryAdd(objChangedObject)))
                {
                    IUIEditableObject objDescrObject =
                        objChangedObject as IUIEditableObject;

                    if (objDescrObject != null)
                    {
						objDescrObject.RaiseEditableObjectChanged(
							new UIEditableObjectChangedEventArgs(EUIEditableObjectEditMode.Commited, intMode));
                    }
                }

                IList objChangedList = objUndoEvent.GetList(objUndoEngine);

                // The same rule applies to lists: a list is notified only the first time it
                // appears.
                if ((objChangedList != null) &&
                    (objListsChanged.TryAdd(objChangedList)))
                {
                    IUIEditableList objDescrList =
                        objChangedList as IUIEditableList;

                    if (objDescrList != null)
                    {
						objDescrList.RaiseEditableListChanged(
							new UIEditableListChangedEventArgs(EUIEditableListEditMode.Commit, intMode));
                    }
                }
            }
        }

		/// <summary>
		/// Releases allocated resources.
		/// </summary>
		public void Release()
		{
			if (m_lstEvents != null)
			{
				for (int i = 0; i < m_lstEvents.Count; i++)
				{
					m_lstEvents[i].Release();
				}
			}
		}

		/// <summary>
		/// Determines whether the unit was released.
		/// </summary>
		public bool IsReleased
		{
			get
			{
				if (m_lstEvents != null)
				{
					for (int i = 0; i < m_lstEvents.Count; i++)
					{
						if (!m_lstEvents[i].IsReleased)
						{
							return false;
						}
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Disposes the lists of change and remove events.
		/// </summary>
		public virtual void Close()
		{
			lock (m_objSyncLock)
			{
				// Only the helper lookup lists are disposed; the recorded events stay available
				// for undo and redo.
				if (m_lstChangeEvents != null)
				{
					m_lstChangeEvents.Dispose();
					m_lstChangeEvents = null;
				}
				if (m_lstRemoveEvents != null)
				{
					m_lstRemoveEvents.Dispose();
					m_lstRemoveEvents = null;
				}
			}
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		public override string ToString()
        {
            return Name;
        }

        #region Public Properties

		/// <summary>
		/// The name of the side-effect.
		/// </summary>
		public string Name
		{
			get { return m_strName; }
		}

		/// <summary>
		/// Returns the undo manager.
		/// </summary>
		public UndoEngine UndoEngine
		{
			get { return m_objUndoEngine; }
		}

		#endregion

		/// <summary>
		/// Indicates whether the undo unit has no events.
		/// </summary>
		public virtual bool IsEmpty
		{
			get { return (UndoEvents.Count == 0); }
		}

        /// <summary>Gets the reverse flag.</summary>
        protected bool Reverse
        {
            get { return m_bReverse; }
        }

		/// <summary>
		/// Undo this instance.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnBeforeUndo(EventArgs e)
		{
		}

		/// <summary>
		/// Undo this instance.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnAfterUndo(EventArgs e)
		{
		}

		/// <summary>
		/// Undoes or redoes
		/// </summary>
		/// <param name="intMode">The undo/redo mode.</param>
		/// <param name="intSavedState">The saved undo state.</param>
		/// <param name="objProgressConsumer">The undo/redo progress callback.</param>
		public void Undo(EUndoRedoMode intMode, EUndoSavedState intSavedState, IUndoProgressConsumer objProgressConsumer)
        {
            lock (m_objSyncLock)
            {
                IsUndoing = true;
                try
                {
                    UndoUnit objUndoingUnit = UndoEngine.BeginUndoingInternal(intMode, this, objProgressConsumer);
                    try
                    {
                        Object objTransaction = null;
                        try
                        {
                            // Each run gets a unique transaction name built from a GUID, so
                            // concurrent or nested runs do not share one.
                            objTransaction =
                                this.UndoEngine.CreateTransaction("(Internal Undo transaction " + Guid.NewGuid().ToString() + ")");

                            // OnAfterUndo runs even if the core fails, so the before and after
                            // hooks always come in pairs.
                            OnBeforeUndo(EventArgs.Empty);
                            try
                            {
                                UndoCore(intMode, intSavedState, objProgressConsumer);
                            }
                            finally
                            {
                                OnAfterUndo(EventArgs.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                // On failure the transaction is closed without committing. Any
                                // error from that close is recorded, and the original exception is
                                // rethrown with its stack trace.
                                this.UndoEngine.CloseTransaction(objTransaction, false);
                                objTransaction = null;	// Mark transaction as cancelled, so we don't cancel it a second time.
                            }
                            catch (Exception exCancel)
                            {
                                UndoEngine.InternalExceptions.Add(exCancel);
                            }

                            throw
                                ExceptionUtility.PreserveStackTrace(ex);
                        }

                        // This line is only reached when no exception was thrown, so the
                        // transaction is committed here.
                        if (objTransaction != null)
                        {
                            this.UndoEngine.CloseTransaction(objTransaction, true);
                        }
                    }
                    finally
                    {
                        // The end notification always runs, whether the undo succeeded or failed,
                        // so the engine's undoing state is always restored.
                        UndoEngine.EndUndoingInternal(intMode, objUndoingUnit, objProgressConsumer);
                    }
                }
                finally
                {
                    IsUndoing = false;
                }
            }
        }

        /// <summary>
        /// Performs the undo or redo.
		/// </summary>
		/// <param name="intMode">The undo/redo mode.</param>
		/// <param name="intSavedState">The saved undo state.</param>
		/// <param name="objProgressConsumer">The undo/redo progress callback.</param>
        protected virtual void UndoCore(EUndoRedoMode intMode, EUndoSavedState intSavedState, IUndoProgressConsumer objProgressConsumer)
        {
            using (UndoUnitContext objContext = new UndoUnitContext(this.UndoEngine, intMode, intSavedState))
            {
                // Undone events are executed in reverse order; redone events in order.
                if (UndoEvents.Count > 0)
                {
                    int intCount = UndoEvents.Count;

                    if (Reverse)
                    {
                        // Events are walked from the last to the first.
                        for (int i = intCount - 1; i >= 0; i--)
                        {
                            // Create dynamic change block.
                            int intEventID = i;
                            // This collects a run of side-effect events going backwards. For
                            // example, with ChangeEvents at 3..5 and i = 5, the block is 5, 4, 3.
                            // A non-side-effect event at i itself forms a block of one.
                            for (int j = i; j >= 0; j--)
                            {
                                if (!UndoEvents[j].CausesSideEffects)
                                {
                                    break;
                                }
                                intEventID = j;
                            }

                            // Perform undo operation
                            for (int j = i; j >= intEventID; j--)
                            {
                                // All events in the block capture their after state before any of
                                // them is undone, so undoing one change cannot spoil the snapshot
                                // of another.
                                UndoEvents[j].BeforeUndo(this.UndoEngine, intSavedState);
                            }
                            for (int j = i; j >= intEventID; j--)
                            {
                                UndoEvents[j].Undo(objContext);
                            }

                            // Create progress change event.
                            i = intEventID;
                            UndoProgressEventArgs objProgressArgs =
                                new UndoProgressEventArgs(intMode, 0, intCount - 1, intCount - 1 - i);

                            if (objProgressConsumer != null)
                            {
                                objProgressConsumer.OnUndoProgress(objProgressArgs);
                            }
                            this.UndoEngine.FireProgressUndo(objProgressArgs);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < intCount; i++)
                        {
                            // Create dynamic change block.
                            int intEventID = i;
                            // Forward order for a redo collects the block of side-effect events
                            // ahead of i.
                            for (int j = i; j < intCount; j++)
                            {
                                if (!UndoEvents[j].CausesSideEffects)
                                {
                                    break;
                                }
                                intEventID = j;
                            }

                            // Perform undo operation
                            for (int j = i; j <= intEventID; j++)
                            {
                                UndoEvents[j].BeforeUndo(this.UndoEngine, intSavedState);
                            }
                            for (int j = i; j <= intEventID; j++)
                            {
                                UndoEvents[j].Undo(objContext);
                            }

                            // Create progress change event.
                            i = intEventID;
                            UndoProgressEventArgs objProgressArgs =
                                new UndoProgressEventArgs(intMode, 0, intCount - 1, i);

                            if (objProgressConsumer != null)
                            {
                                objProgressConsumer.OnUndoProgress(objProgressArgs);
                            }
                            this.UndoEngine.FireProgressUndo(objProgressArgs);
                        }
                    }
                }

                // The order flips after every run, even for an empty unit, so undo and redo
                // alternate.
                m_bReverse = !m_bReverse; // flip the order of execution, if this occurs again
                // The commit runs while the context is still open and only after every event has
                // run.
                Commit(intMode);
            }
        }

		#region ObjectProviderUndo Overrides

		/// <summary>
		/// Creates a new event for adding and removing a component.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		/// <param name="objComponent">The component to add.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intIndex">The component index.</param>
		/// <param name="intOperation">The undo operation.</param>
        protected virtual AddRemoveUndoEvent CreateAddRemoveUndoEvent(UndoEngine objManager, Object objComponent, IList objList, int intIndex, EAddRemoveUndoOperation intOperation)
        {
            return new AddRemoveUndoEvent(objManager, objComponent, objList, intIndex, intOperation);
        }

		/// <summary>
		/// Creates a special undo event for end edit operation.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		/// <param name="objComponent">The component to change.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intIndex">The component index.</param>
        protected virtual EndEditUndoEvent CreateEndEditUndoEvent(UndoEngine objManager, Object objComponent, IList objList, int intIndex)
        {
            return new EndEditUndoEvent(objManager, objComponent, objList, intIndex);
        }

		/// <summary>
		/// Creates a new event for changing a property of a component.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		/// <param name="objComponent">The component to change.</param>
		/// <param name="objProperty">The property descriptor.</param>
		/// <param name="bShouldSerializeBeforeState">Whether the changed propery before change should be serialized.</param>
        protected virtual ChangeUndoEvent CreateChangeUndoEvent(UndoEngine objManager, Object objComponent, PropertyDescriptor objProperty, bool bShouldSerializeBeforeState)
        {
            return new ChangeUndoEvent(objManager, objComponent, objProperty, bShouldSerializeBeforeState);
        }

		/// <summary>
		/// Creates a new event for changing the position of a component in a list.
		/// </summary>
		/// <param name="objManager">The undo manager.</param>
		/// <param name="objComponent">The component to move.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intOldIndex">The old component index.</param>
		/// <param name="intNewIndex">The new component index.</param>
        protected virtual MoveUndoEvent CreateMoveUndoEvent(UndoEngine objManager, Object objComponent, IList objList, int intOldIndex, int intNewIndex)
        {
            return new MoveUndoEvent(objManager, objComponent, objList, intOldIndex, intNewIndex);
        }

		/// <summary>
		/// Creates a command undo event.
		/// </summary>
		/// <param name="objManager">The undo engine.</param>
		/// <param name="objCommand">The command.</param>
		protected virtual CommandUndoEvent CreateCommandUndoEvent(UndoEngine objManager, IUICommand objCommand)
        {
            return new CommandUndoEvent(objManager, objCommand);
        }

		/// <summary>
		/// Called to signal that an component has been added to the designer.
		/// </summary>
		/// <param name="objComponent">The component to add.</param>
        public virtual void OnComponentAdding(Object objComponent)
        {
        }

		/// <summary>
		/// Called to signal that an component has been removed to the designer.
		/// </summary>
		/// <param name="objComponent">The added component.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intIndex">The component index.</param>
        public virtual void OnComponentAdded(Object objComponent, IList objList, int intIndex)
        {
            lock (m_objSyncLock)
            {
                AddRemoveUndoEvent objEvent =
                    CreateAddRemoveUndoEvent(this.UndoEngine, objComponent, objList, intIndex, EAddRemoveUndoOperation.Add);
                UndoEvents.Add(objEvent);
            }
        }

		/// <summary>
		/// Called to signal that an component has been removed to the designer.
		/// </summary>
		/// <param name="objComponent">The changing component.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intIndex">The component index.</param>
        public virtual void OnComponentEndEdit(Object objComponent, IList objList, int intIndex)
        {
            lock (m_objSyncLock)
            {
                EndEditUndoEvent objEvent =
                    CreateEndEditUndoEvent(this.UndoEngine, objComponent, objList, intIndex);

                UndoEvents.Add(objEvent);
            }
        }

		/// <summary>
		/// Called to signal that a property is about to change in an component to the designer.
		/// </summary>
		/// <param name="objComponent">The changing component.</param>
		/// <param name="objProperty">The changing property descriptor.</param>
		public virtual void OnComponentChanging(Object objComponent, PropertyDescriptor objProperty)
		{
			lock (m_objSyncLock)
			{
				// Content members always get a new event, because setting them can change nested
				// state. Other members are recorded only once per component and member.
				if ((objProperty != null && objProperty.Attributes.Contains(DesignerSerializationVisibilityAttribute.Content))
					|| !ContainsChange(objComponent, objProperty))
				{
					ChangeUndoEvent objChangeEvent = null;

                    bool bShouldSerializeBeforeState =
                        true;
                    {
                        objChangeEvent =
                            CreateChangeUndoEvent(this.UndoEngine, objComponent, objProperty, bShouldSerializeBeforeState);
                        UndoEvents.Add(objChangeEvent);
                        // The event is also kept in ChangeEvents, so ContainsChange can find it
                        // without scanning every event.
                        ChangeEvents.Add(objChangeEvent);
					}
				}
			}
		}

        /// <summary>
		/// Indicates whether this undo unit contains this change event.
		/// </summary>
		/// <param name="objComponent">The changed component.</param>
		/// <param name="objProperty">The changed member.</param>
		public bool ContainsChange(Object objComponent, MemberDescriptor objProperty)
        {
            for (int i = 0; i < ChangeEvents.Count; i++)
            {
                ChangeUndoEvent objChangeEvent =
                    ChangeEvents[i];

                if (objChangeEvent.GetComponent(this.UndoEngine) == objComponent &&
                    objChangeEvent.ContainsChange(objProperty))
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Called to signal that a property has changed to the designer.
		/// </summary>
		/// <param name="objComponent">The changed component.</param>
		/// <param name="objMember">The changed member.</param>
		public virtual void OnComponentChanged(Object objComponent, MemberDescriptor objMember)
		{
			lock (m_objSyncLock)
			{
				// Setting a property can trigger the serialization of an arbitrary number of useChanges to
				// other properties of the object (and to entirely different objects as well). As a result,
				// we need to ensure that these serialization-related changes to the object are recorded AFTER
				// the property set change, so that when the changes are done, the undo engine is in the correct
				// state. We do this by checking to see if the change event has been marked as having a
				// visibility of Content, and if it has, modifying the undo event collection so that this
				// event is always last when the transaction is committed.
				if (objMember != null && objMember.Attributes.Contains(DesignerSerializationVisibilityAttribute.Content))
				{
					// The list is changed during the loop. After RemoveAt, the event that moves
					// into index i is skipped.
					for (int i = 0; i < UndoEvents.Count; i++)
					{
						ChangeUndoEvent objEvent = UndoEvents[i] as ChangeUndoEvent;

						// The event is never moved when it is already last, so the same event
						// cannot be re-added forever.
						if (objEvent != null
							&& ChangeEventsSymmetricInternal(objEvent.GetComponent(this.UndoEngine), objEvent.Member, objComponent, objMember)
							&& i != UndoEvents.Count - 1
							&& CanRepositionEvent(i, objComponent, objMember))
						{

							UndoEvents.RemoveAt(i);
							UndoEvents.Add(objEvent);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called to signal that an component is about to be removed from the designer.
		/// </summary>
		/// <param name="objComponent">The removed component.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intIndex">The component index.</param>
        public virtual void OnComponentRemoving(Object objComponent, IList objList, int intIndex)
		{
			lock (m_objSyncLock)
			{
				try
				{
					AddRemoveUndoEvent objEvent =
						CreateAddRemoveUndoEvent(this.UndoEngine, objComponent, objList, intIndex, EAddRemoveUndoOperation.Remove);
					UndoEvents.Add(objEvent);
					// If creating the event fails, nothing is added to either list and the
					// exception is swallowed.
					RemoveEvents.Add(objEvent);
				}
				catch (System.Reflection.TargetInvocationException)
				{
					// it can throw invocation exceptions in the object is not fully constructed
				}
			}
		}

		/// <summary>
		/// Called to signal that an component was removed from the designer.
		/// </summary>
		/// <param name="objComponent">The already removed component.</param>
        public virtual void OnComponentRemoved(Object objComponent)
        {
            lock (m_objSyncLock)
            {
                if (UndoEvents.Count > 0)
                {
                    // Now we move the ChangeEvents that were done to objComponent to before the Remove (so they Undo in the correct order)
                    int intFirstChangeEventIndex = -1;
                    ChangeUndoEvent objFirstChangeEvent = null;

                    for (int i = UndoEvents.Count - 1; i >= 0; i--)
                    {
                        UndoEvent objEvent = UndoEvents[i];

                        if (objFirstChangeEvent == null)
                        {
                            // This stays on the newest event from the end even if it is not a
                            // change event; it only becomes non-null at a ChangeUndoEvent.
                            objFirstChangeEvent = objEvent as ChangeUndoEvent;
                            intFirstChangeEventIndex = i;
                        }

                        AddRemoveUndoEvent objArEvent = objEvent as AddRemoveUndoEvent;
                        if (objArEvent != null && objArEvent.GetComponent(this.UndoEngine) == objComponent)
                        {
                            if (i == UndoEvents.Count - 1)
                            {
                                // A remove that is already the newest event was not caused by
                                // other edits, so it stays where it is.
                                break; // not side-effect based op, so just get out
                            }

                            if (objFirstChangeEvent == null)
                            {
                                return; // Nothing to move, nothing to do.
                            }

                            bool bOnlyChangeEvents = true;
                            // Only change events may sit between the remove and the insertion
                            // point; any other event stops the reorder.
                            for (int j = i + 1; j < intFirstChangeEventIndex; j++)
                            {
                                if (!(UndoEvents[j] is ChangeUndoEvent))
                                {
                                    bOnlyChangeEvents = false;
                                    break;
                                }
                            }

                            if (!bOnlyChangeEvents)
                            {
                                return; // Cannot do the swap, there is a negative side-effect
                            }

                            UndoEvents.RemoveAt(i);
                            // The remove is put after the last change event, so on undo the
                            // component is restored before its changes are undone. For example,
                            // [R, C1, C2] becomes [C1, C2, R].
                            UndoEvents.Insert(intFirstChangeEventIndex, objArEvent);
                            return;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Called to signal that an component is about to be moved in the designer.
		/// </summary>
		/// <param name="objComponent">The moved component.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intOldIndex">The old component index.</param>
		/// <param name="intNewIndex">The new component index.</param>
        public virtual void OnComponentMoving(Object objComponent, IList objList, int intOldIndex, int intNewIndex)
        {
        }

		/// <summary>
		/// Called to signal that an component is about to be moved in the designer.
		/// </summary>
		/// <param name="objComponent">The moved component.</param>
		/// <param name="objList">The component list.</param>
		/// <param name="intOldIndex">The old component index.</param>
		/// <param name="intNewIndex">The new component index.</param>
        public virtual void OnComponentMoved(Object objComponent, IList objList, int intOldIndex, int intNewIndex)
        {
            lock (m_objSyncLock)
            {
                MoveUndoEvent objEvent =
                    CreateMoveUndoEvent(this.UndoEngine, objComponent, objList, intOldIndex, intNewIndex);

                UndoEvents.Add(objEvent);
            }
        }

		/// <summary>
		/// Called to signal that a command is about to be executed.
		/// </summary>
		/// <param name="objCommand">The executing command.</param>
        public virtual void OnCommandExecuting(IUICommand objCommand)
        {
		}

		/// <summary>
		/// Called to signal that a command was executed.
		/// </summary>
		/// <param name="objCommand">The executing command.</param>
        public virtual void OnCommandExecuted(IUICommand objCommand)
        {
            lock (m_objSyncLock)
            {
                CommandUndoEvent objEvent =
                    CreateCommandUndoEvent(this.UndoEngine, objCommand);
                UndoEvents.Add(objEvent);
            }
        }

        #endregion
		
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
					Close();

                    if (m_lstEvents != null)
                    {
                        // Disposing the event list also disposes every event, because DisposeItems
                        // is true.
                        m_lstEvents.Dispose();
                        m_lstEvents = null;
                    }

					m_objUndoEngine = null;
					m_strName =
						null;

					if (m_lstChangeEvents != null)
					{
						m_lstChangeEvents.Dispose();
						m_lstChangeEvents = null;
					}
					if (m_lstRemoveEvents != null)
					{
						m_lstRemoveEvents.Dispose();
						m_lstRemoveEvents = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
