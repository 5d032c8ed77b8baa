using System;
using System.Collections;

using Privivan.Collections;
using Privivan.Ui;
using Privivan.Undo;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Indicates a command for changing parent to the UIElement within the same page.
	/// EN: Indicates a command for changing parent to the UIElement within the same page.
	/// </summary>
	public class UIElementNewParentCommand : UICommand
	{
		private IUIElement m_objItem;
		private IUIElement m_objOldParent;
		private IUIElement m_objNewParent;
		/// <summary>
		/// -1 means no position recorded yet; the first Execute then appends to the new parent.
		/// </summary>
		private int m_intOldIndex = -1;
		private int m_intNewIndex = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIElementNewParentCommand"/> class.
		/// EN: Initializes a new instance of the <see cref="UIElementNewParentCommand"/> class.
		/// </summary>
		public UIElementNewParentCommand(IServiceProvider objServiceProvider, IUIElement objItem, IUIElement objNewParent)
			: base(objServiceProvider)
		{
			m_objItem = objItem;
			// The old parent is read at construction, so the item must still be under it when the
			// command is built.
			m_objOldParent = objItem.Parent;
			m_objNewParent = objNewParent;
		}

		/// <summary>
		/// EN: Gets the element that is moved by this command.
		/// </summary>
		protected IUIElement Item
		{
			get
			{
				return m_objItem;
			}
		}

		/// <summary>
		/// EN: Gets the old parent of the element.
		/// </summary>
		protected IUIElement OldParent
		{
			get
			{
				return m_objOldParent;
			}
		}

		/// <summary>
		/// EN: Gets the new parent of the element.
		/// </summary>
		protected IUIElement NewParent
		{
			get
			{
				return m_objNewParent;
			}
		}

		protected override void ExecuteCore(UICommandExecuteEventArgs e)
		{
			IUISiteManager objUISiteManager = UISiteManagerUtility.GetUISiteManager(this);

			// The old index is recorded before removal so Rollback can reinsert the item at the
			// same position.
			m_intOldIndex = m_objOldParent.Children.IndexOf(m_objItem);
			m_objOldParent.Children.RemoveAt(m_intOldIndex);
			// Reinitialised against the site manager after removal, while the item belongs to no
			// parent.
			UISiteManagerUtility.InitializeObject(objUISiteManager, m_objItem);

			// On redo the index saved by the last run is reused when it still fits; a count equal
			// to Children.Count inserts at the end.
			if (
				(m_intNewIndex >= 0)
				&&
				(m_intNewIndex <= m_objNewParent.Children.Count)
				)
			{
				m_objNewParent.Children.Insert(m_intNewIndex, m_objItem);
			}
			else
			{
				m_objNewParent.Children.Add(m_objItem);
			}

			// Stored after insertion so Rollback and later redo see the actual position.
			m_intNewIndex = m_objNewParent.Children.IndexOf(m_objItem);
		}

		protected override void RollbackCore(UICommandExecuteEventArgs e)
		{
			IUISiteManager objUISiteManager = UISiteManagerUtility.GetUISiteManager(this);

			m_intNewIndex = m_objNewParent.Children.IndexOf(m_objItem);
			m_objNewParent.Children.RemoveAt(m_intNewIndex);
			UISiteManagerUtility.InitializeObject(objUISiteManager, m_objItem);

			// Falls back to appending when the saved index no longer fits, for example when the
			// old parent lost children since.
			if (
				(m_intOldIndex >= 0)
				&&
				(m_intOldIndex <= m_objOldParent.Children.Count)
				)
			{
				m_objOldParent.Children.Insert(m_intOldIndex, m_objItem);
			}
			else
			{
				m_objOldParent.Children.Add(m_objItem);
			}

			m_intOldIndex = m_objOldParent.Children.IndexOf(m_objItem);
		}

		protected override string DescriptionCore
		{
			get
			{
				return "New parent";
			}
		}

		protected override object GetComponentCore(UndoEngine objUndoEngine)
		{
			return m_objItem;
		}

		protected override IList GetListCore(UndoEngine objUndoEngine)
		{
			return null;
		}

		/// <summary>
		/// Releases all resources used by this <see cref="UIElementNewParentCommand"/>.
		/// EN: Releases all resources used by this <see cref="UIElementNewParentCommand"/>.
		/// </summary>
		/// <param name="bIsDisposing">Indicates whether the object is being disposed or not.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objItem = null;
					m_objOldParent = null;
					m_objNewParent = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
