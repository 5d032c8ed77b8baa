/*
 * Records undo history by turning paired component notifications into UndoUnit objects. A subclass
 * calls the protected handlers in before/after pairs (Adding/Added, Moving/Moved,
 * Changing/Changed, Removing/Removed, CommandExecuting/CommandExecuted). A "before" handler opens
 * a unit when nothing is recording and no undo is running. ValidateAndSetEvent tracks the pending
 * half of the pair, every unit on the stack is notified, and the "after" handler closes the unit
 * with EndRecordingInternal. Transactions keep their unit open until commit or cancel. Lock
 * tokens, the Enabled flag and the suspend counter silence the handlers, and m_objEventLock guards
 * the shared stacks and event state.
 */
namespace Privivan.Undo
{
	using System;
	using System.Threading;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Collections;
	using System.IO;

	using Privivan.Globalization;
	using Privivan.Ui;
	using Privivan.Resource;
	using Privivan.Runtime;
	using Privivan.Collections;

	public abstract class UndoEngine: DisposableObject, IUIService
	{
		#region NestedClasses

		/// <summary>
		/// Disposable token that holds the engine locked from construction until Unlock or Dispose.
		/// While any token is registered, IsLocked on the engine is true and the transaction and
		/// component handlers ignore every event.
		/// </summary>
		public sealed class Lock: DisposableObject
		{
			#region Members

			private UndoEngine m_objUndoEngine;

			#endregion

			#region Constructors

			/// <summary>
			/// Registers itself at once, so a token returned by CreateLock is already locking the
			/// engine.
			/// </summary>
			internal Lock(UndoEngine objUndoEngine)
			{
				m_objUndoEngine = objUndoEngine;

				m_objUndoEngine.AddLock(this);
			}

			#endregion

			#region Operations

			/// <summary>
			/// Clears the engine reference after removing the lock, so a second Unlock or a later
			/// Dispose does nothing instead of popping another entry.
			/// </summary>
			public void Unlock()
			{
				if (m_objUndoEngine != null)
				{
					m_objUndoEngine.RemoveLock(this);
					m_objUndoEngine = null;
				}
			}

			#endregion

			#region Properties

			public UndoEngine UndoEngine
			{
				get {
					return m_objUndoEngine;
				}
			}

			/// <summary>
			/// True until this token has been released; it says nothing about other tokens still
			/// holding the engine.
			/// </summary>
			public bool IsLocked
			{
				get {
					return UndoEngine != null;
				}
			}

			#endregion

			#region Overrides

			/// <summary>
			/// Releasing on Dispose lets a using block scope a lock, and the IsDisposed check keeps
			/// a repeated Dispose from releasing twice.
			/// </summary>
			protected override void Dispose(bool bIsDisposing)
			{
				if (!IsDisposed)
				{
					if (bIsDisposing)
						Unlock();
				}

				base.Dispose(bIsDisposing);
			}

			#endregion
		}

		/// <summary>
		/// Stack of outstanding Lock tokens. Null is refused and DisposeItems is true, whereas
		/// TransactionStack returns false for the transaction objects it holds.
		/// </summary>
		public sealed class LockStack: StackBase<Lock>
		{
			#region Constructors

			public LockStack()
			{
			}

			#endregion

			#region StackBase<Lock> Members

			protected override bool AllowNull
			{
				get {
					return false;
				}
			}

			protected override bool DisposeItems
			{
				get {
					return true;
				}
			}

			#endregion
		}

		/// <summary>
		/// Holds the opaque transaction objects pushed by OnTransactionOpening; InTransaction is
		/// simply whether it has any entries.
		/// </summary>
		private sealed class TransactionStack: StackBase<object>
		{
			#region Constructors

			public TransactionStack()
			{
			}

			#endregion
			
			#region StackBase<object> Members

			protected override bool AllowNull
			{
				get {
					return false;
				}
			}

			protected override bool DisposeItems
			{
				get {
					return false;
				}
			}

			#endregion
		}
		#endregion

		#region Members

		public const bool DefaultEnabled = true;

		/// <summary>
		/// C# lock is reentrant on the owning thread, so a handler can call BeginRecordingInternal
		/// or EndRecordingInternal, which lock again, without deadlocking.
		/// </summary>
		[NonSerialized] private readonly object m_objEventLock = new object();
		/// <summary>
		/// Set when an add, move, change or remove begins and cleared when the matching completion
		/// handler runs.
		/// </summary>
		private object m_objCurrentComponent;
		/// <summary>
		/// Thread that constructed the engine; InvokeRequired compares the calling thread against
		/// it.
		/// </summary>
		private int m_intThreadId;
		private LockStack m_objLocks;
		private UndoUnitStack m_objUnitStack;
		private TransactionStack m_objTransactions;
		private UndoUnit m_objExecutingUnit;
		/// <summary>
		/// Nesting depth of SuspendEnabled calls; Enabled stays false while it is nonzero, whatever
		/// m_bIsEnabled says.
		/// </summary>
		private int m_intEnabledSuspended;
		private bool m_bIsEnabled = true;
		/// <summary>
		/// The "before" event still waiting for its "after" partner, or None between pairs; only
		/// ValidateAndSetEvent changes it.
		/// </summary>
		private EObjectChangeEvent m_intCurrentEvent;
		/// <summary>
		/// Numbers debug lines; it advances only when a DebugStream is attached.
		/// </summary>
		private long m_lngEventCounter;
		private TextWriter m_objDebugStream;
		private string m_strName;
		private bool m_bInTransactionWhenCreated;

		#endregion

		#region Events

		[field: NonSerialized] public event UndoProgressEventHandler BeforeUndo;
		[field: NonSerialized] public event UndoProgressEventHandler AfterUndo;
		[field: NonSerialized] public event UndoProgressEventHandler ProgressUndo;
		[field: NonSerialized] public event UndoUnitEventHandler AddUndoUnit;
		[field: NonSerialized] public event UndoUnitEventHandler DiscardUndoUnit;

		#endregion

		#region Constructors

		/// <summary>
		/// Captures the creating thread, so an engine built on a worker thread reports
		/// InvokeRequired on every other thread, the UI thread included.
		/// </summary>
		public UndoEngine()
		{
			m_intThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		#endregion

		#region Properties

		public EObjectChangeEvent CurrentEvent
		{
			get {
				return m_intCurrentEvent;
			}
		}

		private TransactionStack Transactions
		{
			get {
				if (m_objTransactions == null)
				{
					m_objTransactions = new TransactionStack();
				}

				return m_objTransactions;
			}
		}

		/// <summary>
		/// Compares only thread ids; nothing in this class marshals calls itself.
		/// </summary>
		public bool InvokeRequired
		{
			get {
				return Thread.CurrentThread.ManagedThreadId != m_intThreadId;
			}
		}

		private UndoUnitStack UnitStack
		{
			get {
				if (m_objUnitStack == null)
					m_objUnitStack = new UndoUnitStack();

				return m_objUnitStack;
			}
		}

		protected bool InTransactionWhenCreated
		{
			get {
				return m_bInTransactionWhenCreated;
			}
			set {
				m_bInTransactionWhenCreated = value;
			}
		}

		public string Name
		{
			get {
				return m_strName;
			}
			set {
				m_strName = value;
			}
		}

		public TextWriter DebugStream
		{
			get {
				return m_objDebugStream;
			}
			set {
				m_objDebugStream = value;
			}
		}
		#endregion

		#region Transactions

		/// <summary>
		/// The transaction is pushed even while undoing so that OnTransactionClosed, which pops
		/// unconditionally under the same guard, stays balanced. A recording unit is opened only
		/// when not undoing. The Outer flag marks the first unit on an empty stack: opening T1 then
		/// nested T2 gives T1 Transaction|Outer and T2 Transaction only.
		/// </summary>
		protected virtual void OnTransactionOpening(object objTransaction, string strTransactionName)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					Transactions.Push(objTransaction);

					if (!IsUndoing)
					{
						EUndoEngineRecordingOptions intOptions = EUndoEngineRecordingOptions.Transaction;

						if (!IsRecording)
							intOptions |= EUndoEngineRecordingOptions.Outer;

						BeginRecordingInternal(strTransactionName, intOptions, objTransaction);
					}
				}
			}
		}

		/// <summary>
		/// The commit or cancel reason makes EndRecordingInternal pop the unit even though
		/// InTransaction is still true here. The pop comes afterwards, so the stack depth matches
		/// the unit stack while it runs. Recording is not ended when AsyncInvoke reports
		/// InThreadException, but the transaction is still popped.
		/// </summary>
		protected virtual void OnTransactionClosed(object objTransaction, bool bTransactionCommitted)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					if (!IsUndoing)
					{
						EEndRecordingReason intReason = bTransactionCommitted ? EEndRecordingReason.TransactionCommit : EEndRecordingReason.TransactionCancel;

						if (!AsyncInvoke.InThreadException)
							EndRecordingInternal(intReason);
					}

					Transactions.Pop();
				}
			}
		}

		public object CurrentTransaction
		{
			get {
				lock (m_objEventLock)
				{
					return Transactions.Peek();
				}
			}
		}
		#endregion
		
		#region Event

		/// <summary>
		/// Calls are removed from non-DEBUG builds. Example: with Name "Main", type MyEngine and
		/// counter 4, the line reads "5. Raising UndoEngine (Main, , MyEngine) ..."; with a null
		/// Name it reads "(, MyEngine)".
		/// </summary>
		[Conditional("DEBUG")]
		private void WriteDebug(string strMessage)
		{
			TextWriter objStream = DebugStream;

			if (objStream != null)
			{
				string strName = (m_strName != null ? m_strName + ", " : string.Empty);

				strMessage = (++m_lngEventCounter) + ". Raising UndoEngine (" + strName + ", " + GetType().Name + ") " + strMessage;

				objStream.WriteLine(strMessage);
			}
		}

		/// <summary>
		/// Called first by each component and command handler with the event kind. The base version
		/// only replaces a null name in its local copy, so it has no visible effect and exists for
		/// overriders.
		/// </summary>
		protected virtual void OnComponentEvent(string strTransactionName, EObjectChangeEvent intEvent)
		{
			lock (m_objEventLock)
			{
				if (strTransactionName == null)
					strTransactionName = string.Empty;
			}
		}

		/// <summary>
		/// A new unit is started only when neither undoing nor recording; inside a transaction or
		/// an enclosing event, the add joins the open unit. BeginRecordingInternal runs before the
		/// event is set to Adding because it asserts that no event is pending. Every unit on the
		/// stack, outermost first, is notified.
		/// </summary>
		protected virtual void OnComponentAdding(string strTransactionName, object objComponent)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					m_objCurrentComponent = objComponent;

					OnComponentEvent(strTransactionName, EObjectChangeEvent.Adding);

					if (!IsUndoing && !IsRecording)
						BeginRecordingInternal(strTransactionName, EUndoEngineRecordingOptions.ComponentEvent, null);

					ValidateAndSetEvent(EObjectChangeEvent.Adding);

					for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
						UnitStack[intIndex].OnComponentAdding(objComponent);
				}
			}
		}

		/// <summary>
		/// The event is reset to None before EndRecordingInternal, whose own None assertion would
		/// otherwise throw. With the Normal reason the unit is popped only outside a transaction,
		/// and when nothing is recording (for example during undo) EndRecordingInternal does
		/// nothing.
		/// </summary>
		protected virtual void OnComponentAdded(object objComponent, IList objList, int intIndex)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					OnComponentEvent(null, EObjectChangeEvent.Added);
					ValidateAndSetEvent(EObjectChangeEvent.Added);

					for (int intIndex1 = 0; intIndex1 < UnitStack.Count; intIndex1++)
						UnitStack[intIndex1].OnComponentAdded(objComponent, objList, intIndex);

					EndRecordingInternal(EEndRecordingReason.Normal);
					m_objCurrentComponent = null;
				}
			}
		}

		/// <summary>
		/// Same sequence as OnComponentAdding: begin a unit if idle, require no pending event, then
		/// pass both indices to every recording unit.
		/// </summary>
		protected virtual void OnComponentMoving(string strTransactionName, object objComponent, IList objList, int intOldIndex, int intNewIndex)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					m_objCurrentComponent = objComponent;

					OnComponentEvent(strTransactionName, EObjectChangeEvent.Moving);

					if (!IsUndoing && !IsRecording)
						BeginRecordingInternal(strTransactionName, EUndoEngineRecordingOptions.ComponentEvent, null);

					ValidateAndSetEvent(EObjectChangeEvent.Moving);

					for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
						UnitStack[intIndex].OnComponentMoving(objComponent, objList, intOldIndex, intNewIndex);
				}
			}
		}

		/// <summary>
		/// Requires a pending Moving; otherwise ValidateAndSetEvent throws before any unit is
		/// notified or closed.
		/// </summary>
		protected virtual void OnComponentMoved(object objComponent, IList objList, int intOldIndex, int intNewIndex)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					OnComponentEvent(null, EObjectChangeEvent.Moved);
					ValidateAndSetEvent(EObjectChangeEvent.Moved);

					for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
						UnitStack[intIndex].OnComponentMoved(objComponent, objList, intOldIndex, intNewIndex);

					EndRecordingInternal(EEndRecordingReason.Normal);
					m_objCurrentComponent = null;
				}
			}
		}

		/// <summary>
		/// Commands follow the same open-if-idle pattern, but m_objCurrentComponent is neither set
		/// here nor cleared in OnCommandExecuted.
		/// </summary>
		protected virtual void OnCommandExecuting(string strTransactionName, IUICommand objCommand)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					OnComponentEvent(strTransactionName, EObjectChangeEvent.CommandExecuting);

					if (!IsUndoing && !IsRecording)
						BeginRecordingInternal(strTransactionName, EUndoEngineRecordingOptions.ComponentEvent, null);

					ValidateAndSetEvent(EObjectChangeEvent.CommandExecuting);

					for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
						UnitStack[intIndex].OnCommandExecuting(objCommand);
				}
			}
		}

		protected virtual void OnCommandExecuted(IUICommand objCommand)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					OnComponentEvent(null, EObjectChangeEvent.CommandExecuted);
					ValidateAndSetEvent(EObjectChangeEvent.CommandExecuted);

					for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
						UnitStack[intIndex].OnCommandExecuted(objCommand);

					EndRecordingInternal(EEndRecordingReason.Normal);
				}
			}
		}

		/// <summary>
		/// Acts only when a unit is already recording inside a transaction; it never opens a unit.
		/// EndEdit requires no pending event and leaves None. Because InTransaction is true,
		/// EndRecordingInternal with the Normal reason leaves the unit open, so the edit stays
		/// inside the transaction's unit.
		/// </summary>
		protected virtual void OnComponentEndEdit(string strTransactionName, object objComponent, IList objList, int intIndex)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					OnComponentEvent(strTransactionName, EObjectChangeEvent.EndEdit);

					if (IsRecording && InTransaction)
					{
						ValidateAndSetEvent(EObjectChangeEvent.EndEdit);

						for (int intIndex1 = 0; intIndex1 < UnitStack.Count; intIndex1++)
							UnitStack[intIndex1].OnComponentEndEdit(objComponent, objList, intIndex);

						EndRecordingInternal(EEndRecordingReason.Normal);
					}

					m_objCurrentComponent = null;
				}
			}
		}

		/// <summary>
		/// Normal honours an open transaction; TransactionCommit and TransactionCancel force the
		/// top unit to close.
		/// </summary>
		private enum EEndRecordingReason : byte
		{
			Normal					= 0,
			TransactionCommit		= 1,
			TransactionCancel		= 2
		}

		/// <summary>
		/// SupportsUndo is checked before taking the lock, so a member that opts out opens no unit
		/// and sets no pending event. OnComponentChanged applies the same check, which keeps the
		/// Changing/Changed pair balanced when both calls give the same answer.
		/// </summary>
		protected virtual void OnComponentChanging(string strTransactionName, object objComponent, PropertyDescriptor objProperty)
		{
			if (AllowUndoAttribute.SupportsUndo(objComponent, objProperty))
				lock (m_objEventLock)
				{
					if (Enabled && !IsLocked)
					{
						m_objCurrentComponent = objComponent;

						OnComponentEvent(strTransactionName, EObjectChangeEvent.Changing);

						if (!IsUndoing && !IsRecording)
							BeginRecordingInternal(strTransactionName, EUndoEngineRecordingOptions.ComponentEvent, null);

						ValidateAndSetEvent(EObjectChangeEvent.Changing);

						for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
							UnitStack[intIndex].OnComponentChanging(objComponent, objProperty);
					}
				}
		}

		/// <summary>
		/// Requires a pending Changing; the member and component, not the old and new values, are
		/// passed on to the units.
		/// </summary>
		protected virtual void OnComponentChanged(object objComponent, MemberDescriptor objMember, object objOldValue, object objNewValue)
		{
			if (AllowUndoAttribute.SupportsUndo(objComponent, objMember))
				lock (m_objEventLock)
				{
					if (Enabled && !IsLocked)
					{
						OnComponentEvent(null, EObjectChangeEvent.Changed);
						ValidateAndSetEvent(EObjectChangeEvent.Changed);

						for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
							UnitStack[intIndex].OnComponentChanged(objComponent, objMember);

						EndRecordingInternal(EEndRecordingReason.Normal);
						m_objCurrentComponent = null;
					}
				}
		}

		/// <summary>
		/// The list and index are handed to each unit before the removal, while the item is still
		/// in the list.
		/// </summary>
		protected virtual void OnComponentRemoving(string strTransactionName, object objComponent, IList objList, int intIndex)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					m_objCurrentComponent = objComponent;

					OnComponentEvent(strTransactionName, EObjectChangeEvent.Removing);

					if (!IsUndoing && !IsRecording)
						BeginRecordingInternal(strTransactionName, EUndoEngineRecordingOptions.ComponentEvent, null);

					ValidateAndSetEvent(EObjectChangeEvent.Removing);

					for (int intIndex1 = 0; intIndex1 < UnitStack.Count; intIndex1++)
						UnitStack[intIndex1].OnComponentRemoving(objComponent, objList, intIndex);
				}
			}
		}

		/// <summary>
		/// Requires a pending Removing, then closes the unit the same way as the other completion
		/// handlers.
		/// </summary>
		protected virtual void OnComponentRemoved(object objComponent)
		{
			lock (m_objEventLock)
			{
				if (Enabled && !IsLocked)
				{
					OnComponentEvent(null, EObjectChangeEvent.Removed);
					ValidateAndSetEvent(EObjectChangeEvent.Removed);

					for (int intIndex = 0; intIndex < UnitStack.Count; intIndex++)
						UnitStack[intIndex].OnComponentRemoved(objComponent);

					EndRecordingInternal(EEndRecordingReason.Normal);
					m_objCurrentComponent = null;
				}
			}
		}
		#endregion

		#region Undo/Redo

		/// <summary>
		/// Asserts no event is pending, installs the unit being replayed and returns the previous
		/// one so nested replays can restore it. Only the outermost call, where the previous unit
		/// is null, raises BeforeUndo and then notifies the consumer, with the unit's UndoEvents
		/// count as the total, e.g. 12 for a unit holding 12 events.
		/// </summary>
		internal UndoUnit BeginUndoingInternal(EUndoRedoMode intMode, UndoUnit objUndoUnit, IUndoProgressConsumer objProgressConsumer)
		{
			lock (m_objEventLock)
			{
				ValidateAndSetEvent(EObjectChangeEvent.None);

				UndoUnit objPreviousUndoUnit = ExecutingUnit;
				ExecutingUnit = objUndoUnit;

				if (objPreviousUndoUnit == null)
				{
					int intEventCount = objUndoUnit.UndoEvents.Count;
					UndoProgressEventArgs objEvent = new UndoProgressEventArgs(intMode, 0, intEventCount, 0);

					OnBeforeUndo(objEvent);

					if (objProgressConsumer != null)
						objProgressConsumer.OnBeginUndoProgress(objEvent);
				}

				return objPreviousUndoUnit;
			}
		}

		/// <summary>
		/// Must receive the value BeginUndoingInternal returned. Only the outermost end reports,
		/// with zero counts, notifying the consumer before AfterUndo so the order mirrors the
		/// begin.
		/// </summary>
		internal void EndUndoingInternal(EUndoRedoMode intMode, UndoUnit objPreviousUndoUnit, IUndoProgressConsumer objProgressConsumer)
		{
			lock (m_objEventLock)
			{
				ValidateAndSetEvent(EObjectChangeEvent.None);

				ExecutingUnit = objPreviousUndoUnit;

				if (objPreviousUndoUnit == null)
				{
					UndoProgressEventArgs objEvent = new UndoProgressEventArgs(intMode, 0, 0, 0);

					if (objProgressConsumer != null)
						objProgressConsumer.OnEndUndoProgress(objEvent);

					OnAfterUndo(objEvent);
				}
			}
		}

		protected UndoUnit ExecutingUnit
		{
			get {
				return m_objExecutingUnit;
			}
			private set {
				m_objExecutingUnit = value;
			}
		}

		/// <summary>
		/// While true the handlers open no new units, so changes made by replaying a unit are not
		/// recorded as fresh history.
		/// </summary>
		protected bool IsUndoing
		{
			get {
				return ExecutingUnit != null;
			}
		}

		/// <summary>
		/// True when any unit, transaction or event unit, is on the stack; nested units count too.
		/// </summary>
		protected internal bool IsRecording
		{
			get {
				return UnitStack.Count > 0;
			}
		}

		public bool InTransaction
		{
			get
			{
				return (Transactions.Count > 0);
			}
		}
 
		/// <summary>
		/// Calls nest: after two Suspends and one Resume the counter is 1 and Enabled is still
		/// false; only the second Resume brings it back to 0.
		/// </summary>
		public int SuspendEnabled()
		{
			return SafeCounter.Increment(ref m_intEnabledSuspended);
		}

		public int ResumeEnabled()
		{
			return SafeCounter.Decrement(ref m_intEnabledSuspended);
		}

		public bool Enabled
		{
			get {
				return m_bIsEnabled && SafeCounter.IsZero(ref m_intEnabledSuspended);
			}
			set {
				m_bIsEnabled = value;
			}
		}

		protected virtual void OnAddUndoUnit(UndoUnitEventArgs e)
		{
			if (AddUndoUnit != null)
				AddUndoUnit(this, e);
		}

		protected virtual void OnDiscardUndoUnit(UndoUnitEventArgs e)
		{
			if (DiscardUndoUnit != null)
				DiscardUndoUnit(this, e);
		}

		/// <summary>
		/// The Transaction flag selects a TransactionUndoUnit bound to the transaction object;
		/// otherwise a plain UndoUnit is made. The Outer flag is not consulted here.
		/// </summary>
		protected virtual UndoUnit CreateUndoUnit(string strName, EUndoEngineRecordingOptions intOptions, object objTransaction)
		{
			if ((intOptions & EUndoEngineRecordingOptions.Transaction) == EUndoEngineRecordingOptions.Transaction)
				return new TransactionUndoUnit(this, strName, objTransaction);
			else
				return new UndoUnit(this, strName);
		}

		/// <summary>
		/// Asserts that no event is pending, which is why the "before" handlers call it before
		/// setting their own event, then pushes the new unit so IsRecording becomes true.
		/// </summary>
		private void BeginRecordingInternal(string strTransactionName, EUndoEngineRecordingOptions intOptions, object objTransaction)
		{
			lock (m_objEventLock)
			{
				ValidateAndSetEvent(EObjectChangeEvent.None);

				UndoUnit objUndoUnit = CreateUndoUnit(strTransactionName, intOptions, objTransaction);
				UnitStack.Push(objUndoUnit);
			}
		}

		/// <summary>
		/// Example: a Changing outside any transaction pushes U; Changed ends with Normal, U is
		/// popped, closed and passed to AddUndoUnit. Inside transaction T, Normal leaves the unit
		/// open until T commits (Commit, Release, then AddUndoUnit) or cancels (Undo, then
		/// DiscardUndoUnit). Add and discard are raised only when the stack becomes empty.
		/// </summary>
		private void EndRecordingInternal(EEndRecordingReason intReason)
		{
			lock (m_objEventLock)
			{
				ValidateAndSetEvent(EObjectChangeEvent.None);

				if (IsRecording)
				{
					// Normal inside a transaction returns here with the unit still open; commit
					// and cancel always pass.
					if (intReason != EEndRecordingReason.Normal || !InTransaction)
					{
						UndoUnit objUndoUnit = UnitStack.Pop();

						if (!objUndoUnit.IsEmpty)
						{
							objUndoUnit.Close();

							if (intReason != EEndRecordingReason.TransactionCancel)
							{
								if (intReason == EEndRecordingReason.TransactionCommit)
								{
									objUndoUnit.Commit(EUndoRedoMode.None);
									objUndoUnit.Release();
								}

								// Only the outermost unit is reported; returning skips Dispose, so
								// the unit stays alive for the AddUndoUnit listeners. Nested units
								// fall through and are disposed.
								if (UnitStack.Count == 0)
								{
									OnAddUndoUnit(new UndoUnitEventArgs(objUndoUnit));
									return;
								}
							}
							else
							{
								// Cancel rolls back what the unit recorded before it is discarded
								// and disposed.
								objUndoUnit.Undo(EUndoRedoMode.Undo, EUndoSavedState.Unsaved, null);

								if (UnitStack.Count == 0)
								{
									OnDiscardUndoUnit(new UndoUnitEventArgs(objUndoUnit));
								}
							}
						}
						else
						{
							if (UnitStack.Count == 0)
							{
								OnDiscardUndoUnit(new UndoUnitEventArgs(objUndoUnit));
							}
						}

						objUndoUnit.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// "Before" kinds require None and become pending; each "after" kind requires its own
		/// "before" and resets to None; None, EndEdit and Rename require None and leave None.
		/// Changing followed by Changing throws "Current: Changing, New: Changing!" and leaves the
		/// state unchanged. An unlisted kind throws.
		/// </summary>
		internal void ValidateAndSetEvent(EObjectChangeEvent intNewEvent)
		{
			switch (intNewEvent)
			{
			case EObjectChangeEvent.None:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = intNewEvent;
				break;

			case EObjectChangeEvent.Adding:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = intNewEvent;
				break;

			case EObjectChangeEvent.Added:
				if (CurrentEvent != EObjectChangeEvent.Adding)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			case EObjectChangeEvent.EndEdit:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			case EObjectChangeEvent.Changing:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = intNewEvent;
				break;

			case EObjectChangeEvent.Changed:
				if (CurrentEvent != EObjectChangeEvent.Changing)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			case EObjectChangeEvent.Removing:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = intNewEvent;
				break;

			case EObjectChangeEvent.Removed:
				if (CurrentEvent != EObjectChangeEvent.Removing)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			case EObjectChangeEvent.Moving:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = intNewEvent;
				break;

			case EObjectChangeEvent.Moved:
				if (CurrentEvent != EObjectChangeEvent.Moving)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			case EObjectChangeEvent.CommandExecuting:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = intNewEvent;
				break;

			case EObjectChangeEvent.CommandExecuted:
				if (CurrentEvent != EObjectChangeEvent.CommandExecuting)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			case EObjectChangeEvent.Rename:
				if (CurrentEvent != EObjectChangeEvent.None)
					throw new ApplicationException(string.Format("Current: {0}, New: {1}!", CurrentEvent.ToString(), intNewEvent.ToString()));

				m_intCurrentEvent = EObjectChangeEvent.None;
				break;

			default:
				throw new ApplicationException("Unknown event type!");
			}
		}

		#endregion

		#region Event Handling

		protected virtual void OnBeforeUndo(UndoProgressEventArgs e)
		{
			if (BeforeUndo != null)
				BeforeUndo(this, e);
		}

		/// <summary>
		/// Internal entry that lets code outside this class raise ProgressUndo through the
		/// overridable OnProgressUndo.
		/// </summary>
		internal void FireProgressUndo(UndoProgressEventArgs e)
		{
			OnProgressUndo(e);
		}

		protected virtual void OnProgressUndo(UndoProgressEventArgs e)
		{
			if (ProgressUndo != null)
				ProgressUndo(this, e);
		}

		protected virtual void OnAfterUndo(UndoProgressEventArgs e)
		{
			if (AfterUndo != null)
				AfterUndo(this, e);
		}
		#endregion

		#region Lock

		/// <summary>
		/// The returned token is already active; dispose it or call Unlock to release the engine.
		/// </summary>
		public UndoEngine.Lock CreateLock()
		{
			return new UndoEngine.Lock(this);
		}

		private LockStack Locks
		{
			get {
				if (m_objLocks == null)
					m_objLocks = new LockStack();

				return m_objLocks;
			}
		}

		public bool IsLocked
		{
			get { return Locks.Count > 0; }
		}

		internal void AddLock(Lock objLock)
		{
			Locks.Push(objLock);
		}

		/// <summary>
		/// Pops the top entry without comparing it to objLock; IsLocked depends only on how many
		/// tokens remain.
		/// </summary>
		internal void RemoveLock(Lock objLock)
		{
			Locks.Pop();
		}
		#endregion

		#region Components

		/// <summary>
		/// Default name is the runtime type's short name; the culture manager is unused here, and a
		/// null component throws NullReferenceException.
		/// </summary>
		protected virtual string GetComponentName(object objComponent, ICultureManager objCultureManager)
		{
			return objComponent.GetType().Name;
		}
		
		/// <summary>
		/// Each description fetches a format resource by key for the manager's current culture and
		/// fills it with the component name or indices.
		/// </summary>
		public string GetAddItemDescription(object objComponent, ICultureManager objCultureManager)
		{
			return string.Format(UIResourceManager.GetString<UndoEngine>("AddItem", objCultureManager.CurrentCulture), GetComponentName(objComponent, objCultureManager));
		}

		public string GetMoveItemDescription(object objComponent, int intOldIndex, int intNewIndex, ICultureManager objCultureManager)
		{
			return string.Format(UIResourceManager.GetString<UndoEngine>("MoveItem", objCultureManager.CurrentCulture), GetComponentName(objComponent, objCultureManager), intOldIndex, intNewIndex);
		}

		public string GetMoveSortDescription(ICultureManager objCultureManager)
		{
			return UIResourceManager.GetString<UndoEngine>("MoveSort", objCultureManager.CurrentCulture);
		}

		public string GetMoveSwapItemDescription(int intIndex1, int intIndex2, ICultureManager objCultureManager)
		{
			return string.Format(UIResourceManager.GetString<UndoEngine>("MoveSwapItem", objCultureManager.CurrentCulture), intIndex1, intIndex2);
		}

		/// <summary>
		/// Forwards the context's Instance and PropertyDescriptor to the member overload.
		/// </summary>
		public string GetChangeItemDescription(ITypeDescriptorContext objContext, ICultureManager objCultureManager)
		{
			return GetChangeItemDescription(objContext.Instance, objContext.PropertyDescriptor, objCultureManager);
		}

		public string GetChangeItemDescription(object objComponent, MemberDescriptor objMember, ICultureManager objCultureManager)
		{
			// A null member selects the "ChangeItemNoMember" resource, which receives only the
			// component name.
			if (objMember != null)
				return string.Format(UIResourceManager.GetString<UndoEngine>("ChangeItemMember", objCultureManager.CurrentCulture), objMember.DisplayName, GetComponentName(objComponent, objCultureManager));
			else
				return string.Format(UIResourceManager.GetString<UndoEngine>("ChangeItemNoMember", objCultureManager.CurrentCulture), GetComponentName(objComponent, objCultureManager));
		}

		public string GetRemoveItemDescription(object objComponent, ICultureManager objCultureManager)
		{
			return string.Format(UIResourceManager.GetString<UndoEngine>("RemoveItem", objCultureManager.CurrentCulture), GetComponentName(objComponent, objCultureManager));
		}

		public string GetRenameItemDescription(object objComponent, object objOldId, object objNewId, ICultureManager objCultureManager)
		{
			// Null ids are shown as "(null)" rather than left empty in the formatted text.
			return string.Format(UIResourceManager.GetString<UndoEngine>("RenameItem", objCultureManager.CurrentCulture), GetComponentName(objComponent, objCultureManager), objOldId != null ? objOldId.ToString() : "(null)", objNewId != null ? objNewId.ToString() : "(null)");
		}
		#endregion

		#region Serialization

		public abstract UndoEngine Fork();

		public abstract ISerializationStore CreateStore();

		public abstract void SerializeAdd(ISerializationStore objStore, object objComponent);

		public abstract void SerializeAbsolute(ISerializationStore objStore, object objComponent);

		public abstract void SerializeMemberAbsolute(ISerializationStore objStore, object objComponent, PropertyDescriptor objMember);

		/// <summary>
		/// DeserializeAdd takes the insert index by ref and may change it; DeserializeRemove
		/// reports the removed index through out.
		/// </summary>
		public abstract void DeserializeAdd(ISerializationStore objStore, UndoUnitContext objContext, IList objList, ref int intInOutIndex);

		public abstract void DeserializeRemove(ISerializationStore objStore, UndoUnitContext objContext, IList objList, out int intOutIndex);

		public abstract void DeserializeProperties(ISerializationStore objStore, UndoUnitContext objContext);

		#endregion

		#region Transactions

		public abstract object CreateTransaction(string strTransactionName);

		public abstract void CloseTransaction(object objTransaction, bool bTransactionCommit);
		#endregion

		#region Components

		public abstract void DestroyComponent(object objComponent);

		#endregion

		#region Overrides

		/// <summary>
		/// Disposes the three stacks once, guarded by IsDisposed, and drops the subscriber lists so
		/// handlers are no longer referenced by the engine.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objLocks != null)
					{
						m_objLocks.Dispose();
						m_objLocks = null;
					}

					if (m_objUnitStack != null)
					{
						m_objUnitStack.Dispose();
						m_objUnitStack = null;
					}

					if (m_objTransactions != null)
					{
						m_objTransactions.Dispose();
						m_objTransactions = null;
					}

					m_objCurrentComponent = null;
					m_objExecutingUnit = null;
					m_objDebugStream = null;
					m_strName = null;

					BeforeUndo = null;
					AfterUndo = null;
					ProgressUndo = null;
					AddUndoUnit = null;
					DiscardUndoUnit = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion

		#region Static Properties

		/// <summary>
		/// Static, so it is shared by all engines and created on first access to
		/// InternalExceptions.
		/// </summary>
		private static ExceptionCollection m_sInternalExceptions;

		public static ExceptionCollection InternalExceptions
		{
			get {
				if (m_sInternalExceptions == null)
					m_sInternalExceptions = new ExceptionCollection();

				return m_sInternalExceptions;
			}
		}
		#endregion
	}
}
