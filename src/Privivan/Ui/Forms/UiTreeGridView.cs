/*
 * Adds UI operations and progress reporting to TreeGridView. Deletion is forwarded to
 * DataGridViewUtility, while copy, cut and paste are reported as unavailable and throw if called.
 * BeginProgress raises ProgressStart and returns a UiTreeGridViewProgressState, which forwards
 * each update to the grid's ProgressChanged event. EndProgress raises ProgressFinish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Forwards each progress update to its owning grid as a ProgressChanged event carrying this
	/// state and the changed flags.
	/// </summary>
	public class UiTreeGridViewProgressState : ProgressState
	{
		#region Constructions/Destructors
		public UiTreeGridViewProgressState(UiTreeGridView objDataGridView) : base(objDataGridView) { }
		#endregion
		#region Public Properties
		public new UiTreeGridView Owner => (UiTreeGridView)base.Owner;
		#endregion
		#region Public Methods
		#endregion
		#region Protected Methods
		protected override void OnUpdate(ProgressStateUpdateEventArgs e)
		{
			Owner.FireProgressChanged(new ProgressChangedEventArgs(this, e.Changed));
		}
		#endregion
		#region Private Methods
		#endregion
	}

	public class UiTreeGridView : TreeGridView, IUiOperationControl, IProgressStateProvider
	{
		#region Construction

		public UiTreeGridView() { }
		#endregion

		#region Event reactors
		#region Public Events
		[field: NonSerialized]
		public event EventHandler ProgressStart;
		[field: NonSerialized]
		public event ProgressChangedEventHandler ProgressChanged;
		[field: NonSerialized]
		public event EventHandler ProgressFinish;
		#endregion
		#region Protected Methods
		/// <summary>
		/// Always cancels the built-in row removal. DataGridView raises this event for each
		/// selected row, and only the call for SelectedRows[0] starts DeleteSpecial, so one key
		/// press with three rows selected starts it once.
		/// </summary>
		protected sealed override void OnUserDeletingRow(DataGridViewRowCancelEventArgs e)
		{
			base.OnUserDeletingRow(e);
			e.Cancel = true;
			if ((SelectedRows.Count > 0) && (e.Row == SelectedRows[0]) && CanDeleteSpecial(ECanDeleteSpecialOptions.AllowInUse))
				UiOperationInfoUtility.DeleteSpecial(this, this);
		}

		/// <summary>
		/// Removes the focus rectangle for read-only full-row-select grids that have no row
		/// headers.
		/// </summary>
		protected sealed override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
		{
			if ((RowHeadersVisible == false) && (SelectionMode == DataGridViewSelectionMode.FullRowSelect) && ReadOnly)
				e.PaintParts &= ~DataGridViewPaintParts.Focus;
			base.OnRowPrePaint(e);
		}
		#endregion
		#endregion

		#region IUiOperationControl members
		#region Delete
		[Browsable(false)]
		public virtual bool CanDelete => DataGridViewUtility.CanDelete(this);

		public virtual void Delete()
		{
			DataGridViewUtility.BeginRemoveSelectedRowsAsync(this, EBeginRemoveSelectedRowsOptions.None, 50);
		}

		public virtual bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
		{
			return DataGridViewUtility.CanDeleteSpecial(this, intOptions);
		}

		public bool IsInUse => DataGridViewUtility.IsInUse(SelectedRows);

		public IEnumerable<IUIObjectInUse> GetInUse()
		{
			return DataGridViewUtility.GetInUse(SelectedRows);
		}
		#endregion
		#region Copy
		/// <summary>
		/// Copy, cut and paste are never available here: every Can property returns false and every
		/// action throws NotSupportedException.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanCopy => false;

		public virtual void Copy(bool bShouldCopy = false)
		{
			throw new NotSupportedException();
		}

		[Browsable(false)]
		public virtual bool CanCopySpecial => false;

		public virtual void CopySpecial()
		{
			throw new NotSupportedException();
		}
		#endregion
		#region Cut
		[Browsable(false)]
		public virtual bool CanCut => false;

		public virtual void Cut()
		{
			throw new NotSupportedException();
		}
		#endregion
		#region Paste
		[Browsable(false)]
		public virtual bool CanPaste => false;

		public virtual void Paste()
		{
			throw new NotSupportedException();
		}

		[Browsable(false)]
		public virtual bool CanPasteSpecial => false;

		public virtual void PasteSpecial()
		{
			throw new NotSupportedException();
		}
		#endregion
		#endregion

		#region IProgressStateProvider members
		#region Protected Methods
		protected virtual void OnProgressStart(EventArgs e)
		{
			if (ProgressStart != null)
				ProgressStart(this, e);
		}

		protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
		{
			if (ProgressChanged != null)
				ProgressChanged(this, e);
		}
		#endregion
		#region Public Methods
		public void FireProgressChanged(ProgressChangedEventArgs e)
		{
			OnProgressChanged(e);
		}
		#endregion
		#region Protected Methods
		protected virtual void OnProgressFinish(EventArgs e)
		{
			if (ProgressFinish != null)
				ProgressFinish(this, e);
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Each call raises ProgressStart and returns a new state bound to this grid.
		/// </summary>
		IProgressState IProgressStateProvider.BeginProgress()
		{
			OnProgressStart(EventArgs.Empty);
			return new UiTreeGridViewProgressState(this);
		}

		/// <summary>
		/// Raises ProgressFinish and does not use the passed state.
		/// </summary>
		void IProgressStateProvider.EndProgress(IProgressState objProgressState)
		{
			OnProgressFinish(EventArgs.Empty);
		}
		#endregion
		#endregion

		#region IDisposable members
		#region Protected Methods
		/// <summary>
		/// Drops the progress event handlers before base disposal, which also disposes the load
		/// manager and progress renderer.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					ProgressStart = null;
					ProgressChanged = null;
					ProgressFinish = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion
		#endregion
	}
}
