using System;
using System.Text;
using Privivan.Globalization;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Defines an abstract class which represents an ENTITY-SPECIFIC relation. Relations consist of
	/// PARENT entities and CHILD entities which are linked through one or two properties. A parent entity
	/// will typically be linked to a child entity through a property contained within the child entity, known
	/// as the CHILD entity PROPERTY. This scheme is called a "MANY-TO-ONE"
	/// relationship, but may also be termed an "ONE-TO-MANY" relationship because it can also be perceived
	/// as a parent entity being linked to
	/// multiple child entities. In both cases, the parent entity knows nothing about the child entities -
	/// that is, the parent entity is agnostic of
	/// non-required HAS-A relationships - and hence cannot otherwise become linked to those entities. This
	/// type of relationship CAN however be modeled by creating a NEW BI-DIRECTIONAL ENTITY-SPECIFIC
	/// RELATION, where the original PARENT entity and parent entity property now exchange roles (This is
	/// in not done automatically at present).
	/// </summary>
	public abstract class EntityRelation : UIObject
	{
		#region Forward Declarations

		/// <summary>
		/// All fields are plain storage set through the public properties; Validate checks which of
		/// them must be filled before use.
		/// </summary>
		private object m_objRelationId;
		private string m_strRelationName;
		private bool m_bIsBiDirectional;
		private bool m_bIsReversed;
		private EntityRelationProperty m_objRelationProperty;
		private string m_strParentEntityName;
		private string m_strParentEntityPropertyName;
		private object m_objParentEntityId;
		private EEntityPermission m_intParentEntityPermission;
		private object m_objParentEntityPropertyId;
		private EntityProperty m_objParentEntityProperty;
		private bool m_bParentEntityIsProxy;
		private EEntityPropertyPermission m_intParentEntityPropertyPermission;
		private string m_strChildEntityName;
		private string m_strChildEntityPropertyName;
		private object m_objChildEntityId;
		private EEntityPermission m_intChildEntityPermission;
		private object m_objChildEntityPropertyId;
		private bool m_bChildEntityIsProxy;
		private EEntityPropertyPermission m_intChildEntityPropertyPermission;
		private EEntityRelationUpdateDeletePolicy m_intUpdatePolicy;
		private EEntityRelationUpdateDeletePolicy m_intDeletePolicy;
		private EEntityRelationCopyPolicy m_intCopyPolicy;

		#endregion

		#region Methods and Properties

		/// <summary>
		/// Indicates the type of relation which is engineered by this instance of EntityRelation.
		/// </summary>
		/// <remarks>
		/// <para>The ConstraintTpe property indicates the type of relation which is being engineered by
		/// instances of the EntityRelation class. That is, a relation which defines one-to-many
		/// relationships will report OneToMany.</para>
		/// </remarks>
		/// <seealso cref="EntityConstraintType"/>
		public abstract EntityConstraintType ConstraintType
		{
			// Each concrete subclass returns a constant, so the value identifies the subclass and
			// is used to filter relations by kind.
			get;
		}

		/// <summary>
		/// Actually creates a new instance of the relation manager.
		/// </summary>
		/// <param name="objService"></param>
		/// <param name="objUIManager"></param>
		/// <param name="objParentEntity">The parent Entity! Cannot be null.</param>
		/// <param name="bIsUserAddedItem"></param>
		/// <returns></returns>
		protected abstract EntityRelationManager CreateManagerCore(IEntityService objService, UIManager objUIManager, Entity objParentEntity, bool bIsUserAddedItem);

		///<summary>
		/// Constructor
		///</summary>
		protected EntityRelation()
		{
		}

		///<summary>
		/// The id associated with this instance of EntityRelation.
		///</summary>
		public object RelationId
		{
			get { return m_objRelationId; }
			set { m_objRelationId = value; }
		}

		///<summary>
		/// The name associated with this instance of EntityRelation.
		///</summary>
		public string RelationName
		{
			get { return m_strRelationName; }
			set { m_strRelationName = value; }
		}

		/// <summary>
		/// Indicates if the relation is bi-directional. That is, suport saving both the
		/// parent and children from a single update action on the parent. Note that if
		/// this property is true, and the IsReversed property is false, then the parent
		/// property will directly map to a column in the parent table and the relation
		/// property will map to a column in the child table. Please refer to the
		/// IsUniDirectional method.
		/// </summary>
		public bool IsBiDirectional
		{
			get { return m_bIsBiDirectional; }
			set { m_bIsBiDirectional = value; }
		}

		/// <summary>
		/// Indicates whether the relation is reversed. That is, the roles
		/// of the parent and child entities are exchanged in a normal -
		/// that is, not reversed- relation.
		/// </summary>
		public bool IsReversed
		{
			get { return m_bIsReversed; }
			set { m_bIsReversed = value; }
		}

		/// <summary>
		/// The relation property.
		/// </summary>
		public EntityRelationProperty RelationProperty
		{
			get { return m_objRelationProperty; }
			set { m_objRelationProperty = value; }
		}

		/// <summary>
		/// The name of the entity on the parent side of the relation class.
		/// </summary>
		public string ParentEntityName
		{
			get { return m_strParentEntityName; }
			set { m_strParentEntityName = value; }
		}

		/// <summary>
		/// The name of the entity property on the parent side of the
		/// relation class.
		/// </summary>
		public string ParentEntityPropertyName
		{
			get { return m_strParentEntityPropertyName; }
			set { m_strParentEntityPropertyName = value; }
		}

		/// <summary>
		///  The name of the parent entity together with the parent
		/// entity property separated by a dot.
		/// </summary>
		public string ParentEntityPropertyFullName
		{
			get
			{
				// Both names are wrapped in brackets, so for parent "Order" and property "Id" the
				// result is "[Order].[Id]". A null name appends nothing and gives "[].[Id]".
				StringBuilder strFullName = new StringBuilder();
				strFullName.Append("[");
				strFullName.Append(ParentEntityName);
				strFullName.Append("].[");
				strFullName.Append(ParentEntityPropertyName);
				strFullName.Append("]");
				return strFullName.ToString();
			}
		}

		///<summary>
		/// Id to the parent entity.
		///</summary>
		public object ParentEntityId
		{
			get { return m_objParentEntityId; }
			set { m_objParentEntityId = value; }
		}

		///<summary>
		/// Id to the parent entity property.
		///</summary>
		public object ParentEntityPropertyId
		{
			get { return m_objParentEntityPropertyId; }
			set { m_objParentEntityPropertyId = value; }
		}

		/// <summary>
		/// The parent entity property.
		/// </summary>
		public EntityProperty ParentEntityProperty
		{
			get { return m_objParentEntityProperty; }
			set { m_objParentEntityProperty = value; }
		}

		/// <summary>
		/// Indicates if the ParentEntityName refers to a proxy record.
		/// </summary>
		public bool ParentEntityIsProxy
		{
			get { return m_bParentEntityIsProxy; }
			set { m_bParentEntityIsProxy = value; }
		}

		/// <summary>
		/// Indicates the real construction parent entity permissions
		/// for the parent entity.
		/// </summary>
		public EEntityPermission ParentEntityPermission
		{
			get { return m_intParentEntityPermission; }
			set { m_intParentEntityPermission = value; }
		}

		/// <summary>
		/// Indicates the real construction parent entity permissions
		/// for the parent entity property.
		/// </summary>
		public EEntityPropertyPermission ParentEntityPropertyPermission
		{
			get { return m_intParentEntityPropertyPermission; }
			set { m_intParentEntityPropertyPermission = value; }
		}

		/// <summary>
		/// The name of the entity on the child side of the relation class.
		/// </summary>
		public string ChildEntityName
		{
			get { return m_strChildEntityName; }
			set { m_strChildEntityName = value; }
		}

		/// <summary>
		/// The name of the entity property on the child side of the
		/// relation class.
		/// </summary>
		public string ChildEntityPropertyName
		{
			get { return m_strChildEntityPropertyName; }
			set { m_strChildEntityPropertyName = value; }
		}

		///<summary>
		/// Id to the child entity.
		///</summary>
		public object ChildEntityId
		{
			get { return m_objChildEntityId; }
			set { m_objChildEntityId = value; }
		}

		/// <summary>
		/// Gets the table meta data for the child entity.
		/// </summary>
		/// <param name="objParentEntityTable"></param>
		/// <returns></returns>
		public EntityTable GetChildEntityTable(EntityTable objParentEntityTable)
		{
			// Requires a UI manager to be reachable from the parent table; GetRequiredUIManager is
			// the call that supplies it.
			return GetChildEntityTable(objParentEntityTable.EntityService, UIManagerUtility.GetRequiredUIManager(objParentEntityTable));
		}

		/// <summary>
		/// Gets the table meta data for the child entity.
		/// </summary>
		/// <param name="objRelationManager"></param>
		/// <returns></returns>
		public EntityTable GetChildEntityTable(EntityRelationManager objRelationManager)
		{
			return GetChildEntityTable(objRelationManager.EntityService, objRelationManager.UIManager);
		}

		/// <summary>
		/// Gets the table meta data for the child entity.
		/// </summary>
		/// <returns></returns>
		public EntityTable GetChildEntityTable(IEntityService objEntityService, UIManager objUIManager)
		{
			// The table is looked up by ChildEntityId rather than by ChildEntityName, so the id
			// must be set before this is called.
			return objEntityService.Tables.EnsureLoaded(objUIManager, new ReferenceById(ChildEntityId));
		}

		///<summary>
		/// Id to the child entity property.
		///</summary>
		public object ChildEntityPropertyId
		{
			get { return m_objChildEntityPropertyId; }
			set { m_objChildEntityPropertyId = value; }
		}

		/// <summary>
		/// Indicates if the ChildEntityName refers to a proxy record.
		/// </summary>
		public bool ChildEntityIsProxy
		{
			get { return m_bChildEntityIsProxy; }
			set { m_bChildEntityIsProxy = value; }
		}

		/// <summary>
		/// Indicates the real construction child entity permissions
		/// for the child entity.
		/// </summary>
		public EEntityPermission ChildEntityPermission
		{
			get { return m_intChildEntityPermission; }
			set { m_intChildEntityPermission = value; }
		}

		/// <summary>
		/// Indicates the real construction child entity permissions
		/// for the child entity property.
		/// </summary>
		public EEntityPropertyPermission ChildEntityPropertyPermission
		{
			get { return m_intChildEntityPropertyPermission; }
			set { m_intChildEntityPropertyPermission = value; }
		}

		/// <summary>
		/// Indicates the update policy.
		/// </summary>
		public EEntityRelationUpdateDeletePolicy UpdatePolicy
		{
			get { return m_intUpdatePolicy; }
			set { m_intUpdatePolicy = value; }
		}

		/// <summary>
		/// Indicates the delete policy.
		/// </summary>
		public EEntityRelationUpdateDeletePolicy DeletePolicy
		{
			get { return m_intDeletePolicy; }
			set { m_intDeletePolicy = value; }
		}

		/// <summary>
		/// Indicates the copy policy.
		/// </summary>
		public EEntityRelationCopyPolicy CopyPolicy
		{
			get { return m_intCopyPolicy; }
			set { m_intCopyPolicy = value; }
		}

		/// <summary>
		/// Validates this instance of EntityRelation for being logically consistent.
		/// </summary>
		/// <remarks>
		/// <para>An ArgumentNullException is thrown when a required value is missing.</para>
		/// </remarks>
		public void Validate()
		{
			// Each check throws ArgumentNullException naming the field, so the first missing value
			// found is the one reported.
			if (m_objRelationId == null) { throw new ArgumentNullException("m_objRelationId"); }
			if(m_objRelationProperty == null) { throw new ArgumentNullException("m_objRelationProperty"); }

			//Parent Side
			if (string.IsNullOrEmpty(m_strParentEntityName)) { throw new ArgumentNullException("m_strParentEntityName"); }
			if (string.IsNullOrEmpty(m_strParentEntityPropertyName)) { throw new ArgumentNullException("m_strParentEntityPropertyName"); }
			if (m_objParentEntityId == null) { throw new ArgumentNullException("m_objParentEntityId"); }
			if (m_objParentEntityPropertyId == null) { throw new ArgumentNullException("m_objParentEntityPropertyId"); }
			// ParentEntityProperty is required because GetRelationByProperty matches relations on
			// it.
			if (m_objParentEntityProperty == null) { throw new ArgumentNullException("m_objParentEntityProperty"); }

			//Child Side
			if (string.IsNullOrEmpty(m_strChildEntityName)) { throw new ArgumentNullException("m_strChildEntityName"); }
			if (string.IsNullOrEmpty(m_strChildEntityPropertyName)) { throw new ArgumentNullException("m_strChildEntityPropertyName"); }
			if (m_objChildEntityId == null) { throw new ArgumentNullException("m_objChildEntityId"); }
			// No child-side EntityProperty is required, and the permission and policy fields are
			// never checked, since enum values cannot be null.
			if (m_objChildEntityPropertyId == null) { throw new ArgumentNullException("m_objChildEntityPropertyId"); }
		}

		/// <summary>
		/// Create a manager which will be used by update operations to recursively save children.
		/// </summary>
		/// <param name="objService"></param>
		/// <param name="objUIManager"></param>
		/// <param name="objParentEntity"></param>
		/// <param name="bIsUserAddedItem">Indicates if the current item was just added by the underlying view.</param>
		/// <returns>
		/// A EntityRelationManager which can be used to save the child item in any type of child relation.
		/// </returns>
		public EntityRelationManager CreateManager(IEntityService objService, UIManager objUIManager, Entity objParentEntity, bool bIsUserAddedItem)
		{
			// Public entry point; the kind of manager returned depends on the concrete relation
			// type.
			return this.CreateManagerCore(objService, objUIManager, objParentEntity, bIsUserAddedItem);
		}

		/// <summary>
		/// Returns a human readable string representing this instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// An empty name is treated like no name, and the base text is used instead.
			if (!string.IsNullOrEmpty(RelationName))
			{
				return RelationName;
			}
			return base.ToString();
		}

		/// <summary>
		/// Disposes this object.
		/// </summary>
		/// <param name="bIsDisposing"></param>
		protected override void Dispose(bool bIsDisposing)
		{
			// The guard keeps a second Dispose call from clearing the fields again; base.Dispose
			// is still reached on every call.
			if(!IsDisposed)
			{
				if(bIsDisposing)
				{
					//clear child references

					m_objRelationId = null;
					// Only reference fields are cleared; the flags, permissions and policies keep
					// their values after disposal.
					m_strRelationName = null;
					m_objRelationProperty = null;
					m_strParentEntityName = null;
					m_strParentEntityPropertyName = null;
					m_objParentEntityId = null;
					m_objParentEntityPropertyId = null;
					m_objParentEntityProperty = null;
					m_strChildEntityName = null;
					m_strChildEntityPropertyName = null;
					m_objChildEntityId = null;
					m_objChildEntityPropertyId = null;
				}
			}

			//always call base method
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
