using System;
using System.Xml.Serialization;
using Privivan.Globalization;
using Privivan.Collections;

namespace Privivan.Ui.EntityModel
{
	/// <summary>A One-To-One relation is when the CHILD entity is related to a PARENT entity via
	///              a one-to-one relationship. Please note that this is a CONVENTION.</summary>
	public sealed class EntityOneToOneRelation : EntityRelation
	{
		/// <summary>Constructor.</summary>
		public EntityOneToOneRelation()
		{
		}

		/// <summary>Indicates if the relationship involves only one table (ie not bidirectional)
		///                   OR if it is bidirectional but NOT reversed, meaning that the parent table
		///                   maps to the relation property and the child table maps to the parent
		///                   property.</summary>
		public bool IsUniDirectional
		{
			// True in every case except bidirectional and reversed; the second clause reduces to
			// !IsReversed because the first clause has already handled the non-bidirectional case.
			get { return !IsBiDirectional || (IsBiDirectional && !IsReversed); }
		}

		/// <summary>Indicates the type of relation which is engineered by this instance of
		///                   EntityRelation.</summary>
		/// <remarks>
		/// <para>The ConstraintTpe property indicates the type of
		/// relation which is being engineered by instances of the EntityRelation class. That is, a relation
		/// which defines one-to-one relationships will report OneToOne.</para>
		/// </remarks>
		/// <seealso cref="EntityConstraintType"/>
		public override EntityConstraintType ConstraintType
		{
			// Fixed for this type; GetRelations(OneToOne) and GetProxyChildRelation rely on this
			// value to find one-to-one relations.
			get { return EntityConstraintType.OneToOne; }
		}

		/// <summary>Actually creates an EntityOneToOneRelationManager.</summary>
		/// <param name="objService"></param>
		/// <param name="objUIManager"></param>
		/// <param name="objParentEntity">Cannot be null</param>
		/// <param name="bIsUserAddedItem"></param>
		/// <returns></returns>
		protected override EntityRelationManager CreateManagerCore(IEntityService objService, UIManager objUIManager, Entity objParentEntity, bool bIsUserAddedItem)
		{
			// Rejected up front so the manager is never built without a parent entity.
			if (objParentEntity == null) { throw new ArgumentNullException("objParentEntity"); }
			// A new manager per call, bound to this relation and to the given parent.
			return new EntityOneToOneRelationManager(objService, objUIManager, this, objParentEntity, bIsUserAddedItem);
		}
	}
}
