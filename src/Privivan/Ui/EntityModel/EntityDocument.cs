using System;
using System.ComponentModel;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A document whose children are entities of one <see cref="EntityTable"/>, such as the
	/// children of a one-to-many relation (<see cref="EntityOneToManyRelationDocument"/>). The
	/// entities belong to their table: the document shows them, it does not own them.
	/// </summary>
	public abstract class EntityDocument : UIElement
	{
		private EntityTable m_objEntityTable;

		protected EntityDocument(EntityTable objEntityTable)
		{
			if (objEntityTable == null)
			{
				throw new ArgumentNullException("objEntityTable");
			}
			m_objEntityTable = objEntityTable;
		}

		/// <summary>
		/// Gets the table of the entities the document holds.
		/// </summary>
		[Browsable(false)]
		public EntityTable EntityTable
		{
			get { return m_objEntityTable; }
		}

		[Browsable(false)]
		public override bool SupportsChildren
		{
			get { return true; }
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objEntityTable = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
