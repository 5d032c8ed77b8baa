using System;
using System.ComponentModel;
using System.Threading;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A record of an <see cref="EntityTable"/>: a dynamic object that holds the table's properties
	/// (<see cref="EntityTable.InitializeNewEntity"/> adds them) and a value for each. It is attached
	/// to its table when the table's rows take it in (<see cref="DisposableEntityCollection"/>).
	/// </summary>
	public class Entity : DynamicObject
	{
		#region Fields

		private static long s_lngLastUniqueId;

		private readonly long m_lngUniqueId;
		private EntityTable m_objEntityTable;
		private int m_intLayoutModeCount;
		private bool m_bPropertiesChangedInLayoutMode;

		#endregion

		#region Construction

		public Entity()
		{
			m_lngUniqueId = Interlocked.Increment(ref s_lngLastUniqueId);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets an id of this entity that is unique among all entities of the process (not stored).
		/// </summary>
		[Browsable(false)]
		public long UniqueId
		{
			get { return m_lngUniqueId; }
		}

		/// <summary>
		/// Gets the table this entity is attached to, or null while it is not attached.
		/// </summary>
		[Browsable(false)]
		public EntityTable EntityTable
		{
			get { return m_objEntityTable; }
			internal set { m_objEntityTable = value; }
		}

		/// <summary>
		/// An entity is a child of each document that shows it (its table's rows, the children of
		/// the relations that lead to it), so it can have several parents.
		/// </summary>
		[Browsable(false)]
		public override bool SupportsMultipleParents
		{
			get { return true; }
		}

		#endregion

		#region Layout mode

		/// <summary>
		/// Gets whether properties are being added or removed in a block
		/// (<see cref="BeginLayoutMode"/>).
		/// </summary>
		[Browsable(false)]
		public bool IsInLayoutMode
		{
			get { return m_intLayoutModeCount > 0; }
		}

		/// <summary>
		/// Starts a block of changes to <see cref="DynamicObject.Properties"/>: the object reports
		/// the changed properties once, at the matching <see cref="EndLayoutMode"/>. Blocks nest.
		/// </summary>
		public void BeginLayoutMode()
		{
			m_intLayoutModeCount++;
		}

		/// <summary>
		/// Ends a block begun by <see cref="BeginLayoutMode"/>; ending the outermost block reports a
		/// change of the properties made within it.
		/// </summary>
		public void EndLayoutMode()
		{
			if (m_intLayoutModeCount == 0)
			{
				throw new InvalidOperationException("EndLayoutMode without BeginLayoutMode!");
			}
			m_intLayoutModeCount--;
			if ((m_intLayoutModeCount == 0) && m_bPropertiesChangedInLayoutMode)
			{
				m_bPropertiesChangedInLayoutMode = false;
				base.OnPropertiesChanged();
			}
		}

		protected override void OnPropertiesChanged()
		{
			if (IsInLayoutMode)
			{
				m_bPropertiesChangedInLayoutMode = true;
			}
			else
			{
				base.OnPropertiesChanged();
			}
		}

		#endregion

		#region Object

		/// <summary>
		/// The value of the table's display property when there is one; otherwise the text of the
		/// base object.
		/// </summary>
		public override string ToString()
		{
			EntityTable objEntityTable = m_objEntityTable;

			if ((objEntityTable != null) && (objEntityTable.ChildDisplayProperty != null) && this.Properties.Contains(objEntityTable.ChildDisplayProperty))
			{
				return Convert.ToString(objEntityTable.ChildDisplayProperty.GetValue(this), System.Globalization.CultureInfo.CurrentCulture);
			}
			return base.ToString();
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objEntityTable = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
