using System;
using System.Collections;
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Summary description for EntityRelationCollection.
	/// </summary>
	public class EntityRelationCollection : LookupListBase<EntityRelation>
	{
		#region Methods and Properties

		/// <summary>
		/// Constructor
		/// </summary>
		public EntityRelationCollection()
		{
		}

		/// <summary>
		/// Indicates that null items are not allowed in this collection.
		/// </summary>
		/// <value></value>
		protected override bool AllowNull
		{
			// Null relations are rejected, so the lookups below can read members of each item
			// without a null check.
			get { return false; }
		}

		/// <summary>
		/// Indicates if items should be disposed
		/// </summary>
		protected override bool DisposeItems
		{
			// The collection owns its relations; removing or disposing them through it disposes
			// the relation objects as well.
			get { return true; }
		}

		/// <summary>
		/// Returns the relation associated with objProperty
		/// </summary>
		/// <param name="objProperty"></param>
		/// <returns></returns>
		public EntityRelation GetRelationByProperty(EntityProperty objProperty)
		{
			for (int i = 0; i < Count; ++i)
			{
				EntityRelation objRelation = this[i];
				// Matches on ParentEntityProperty only. A null objProperty throws
				// NullReferenceException, and when nothing matches an ArgumentException is thrown
				// rather than null being returned.
				if (objProperty.Equals(objRelation.ParentEntityProperty))
				{
					return objRelation;
				}
			}
			
			throw new ArgumentException("Invalid objSortProperty!");
		}

		/// <summary>
		/// Returns the relation matching given Id or null if no relation was matched.
		/// </summary>
		/// <param name="objId">The objId to look up.</param>
		/// <returns></returns>
		public EntityRelation FindById(object objId)
		{
			//loop through all relations and find a objId which matches
			for (int i = 0; i < Count; ++i)
			{
				EntityRelation objRelation = this[i];
				// Object.Equals compares ids by value, so boxed ids of equal value match. A null
				// objId matches a relation whose id is null.
				if(Object.Equals(objRelation.RelationId, objId))
				{
					//found the relation
					return objRelation;
				}	
			}

			//no relation found
			return null;
		}

		/// <summary>
		/// Gets the single OneToOne relation whose parent property is not the child property
		/// of objParentRelation.
		/// </summary>
		/// <param name="objParentRelation"></param>
		/// <returns></returns>
		public EntityOneToOneRelation GetProxyChildRelation(EntityRelation objParentRelation)
		{
			// Only one-to-one relations are considered; every other kind is ignored.
			IList<EntityRelation> objAllOneToOneRelations = GetRelations(EntityConstraintType.OneToOne);
			IList<EntityRelation> objAllUsedRelations = new List<EntityRelation>();

			//skip relations whose parent property is the child property of objParentRelation
			for (int i = 0; i < objAllOneToOneRelations.Count; ++i)
			{
				EntityRelation objRelation = objAllOneToOneRelations[i];
				// Drops the relation that points back through objParentRelation's child property,
				// so the remaining relation leads further down the chain.
				if (!object.Equals(objRelation.ParentEntityPropertyId, objParentRelation.ChildEntityPropertyId))
				{
					objAllUsedRelations.Add(objRelation);
				}
			}

			// Exactly one candidate must remain; none and several each throw a different message.
			if (objAllUsedRelations.Count == 0)
			{
				throw new ApplicationException("No relations returned!");
			}
			if (objAllUsedRelations.Count != 1)
			{
				throw new ApplicationException("Invalid number of relations returned!");
			}

			// The cast always succeeds because GetRelations(OneToOne) only returns relations
			// reporting OneToOne, and EntityOneToOneRelation is the type that reports it.
			return (EntityOneToOneRelation) objAllUsedRelations[0];
		}

		/// <summary>
		/// Returns all relations of the given type.
		/// </summary>
		/// <param name="intConstraintType"></param>
		/// <returns></returns>
		public IList<EntityRelation> GetRelations(EntityConstraintType intConstraintType)
		{
			// Presized to Count, the upper bound, so adding matches never forces the list to grow.
			List<EntityRelation> objAllEntityRelations = new List<EntityRelation>(Count);
			for (int i = 0; i < Count; ++i)
			{
				EntityRelation objRelation = this[i];
				if (intConstraintType == objRelation.ConstraintType)
				{
					objAllEntityRelations.Add(objRelation);
				}
			}

			return objAllEntityRelations;
		}

		#endregion
	}
}
