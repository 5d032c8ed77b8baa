namespace Privivan.Undo
{
	using System;

	/// <summary>
	/// Class that represents an undo item that is part of a transaction.
	/// </summary>
	public sealed class TransactionUndoUnit : UndoUnit
	{
		/// <summary>
		/// The transaction.
		/// </summary>
		private object m_objTransaction = null;

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		/// <param name="objUndoEngine">The associated undo manager.</param>
		/// <param name="strName">The name of the transacted undo unit.</param>
		/// <param name="objTransaction">The transaction.</param>
		public TransactionUndoUnit(UndoEngine objUndoEngine, string strName, object objTransaction) : base(objUndoEngine, strName)
		{
			// The transaction is only kept for callers to read; this class does nothing else with
			// it.
			m_objTransaction = objTransaction;
		}

		/// <summary>
		/// Returns the transaction.
		/// </summary>
		public object Transaction
		{
			get { return m_objTransaction; }
		}

		/// <summary>
		/// Undo this instance.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnBeforeUndo(EventArgs e)
		{
			// These overrides only forward to the base and add no behavior.
			base.OnBeforeUndo(e);
		}

		/// <summary>
		/// Undo this instance.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnAfterUndo(EventArgs e)
		{
			base.OnAfterUndo(e);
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
					m_objTransaction = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
