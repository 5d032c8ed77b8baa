using System;
using System.Xml.Serialization;
using Privivan.Globalization;
using Privivan.Collections;

namespace Privivan.Ui.EntityModel
{
	/// <summary>A One-To-Many relation is when the CHILD entity is related to the PARENT entity via a
	///              many-to-one relationship. Please note that this ia a CONVENTION.</summary>
	public sealed class EntityOneToManyRelation : EntityRelation
	{
		/// <summary>Constructor.</summary>
		public EntityOneToManyRelation()
		{
		}

		/// <summary>Indicates the type of relation which is engineered by this instance of
		///                   EntityRelation.</summary>
		/// <remarks>
		/// <para>The ConstraintTpe property indicates the type of
		/// relation which is being engineered by instances of the EntityRelation class. That is, a relation
		/// which defines one-to-many relationships will report OneToMany.</para>
		/// </remarks>
		/// <seealso cref="EntityConstraintType"/>
		public override EntityConstraintType ConstraintType
		{
			// The value is fixed for this type, so code that branches on ConstraintType can treat
			// every EntityOneToManyRelation as OneToMany without inspecting its fields.
			get { return EntityConstraintType.OneToMany; }
		}

		/// <summary>Actually creates an EntityOneToManyRelationManager.</summary>
		/// <param name="objService"></param>
		/// <param name="objUIManager"></param>
		/// <param name="objParentEntity">Cannot be null</param>
		/// <param name="bIsUserAddedItem"></param>
		/// <returns></returns>
		protected override EntityRelationManager CreateManagerCore(IEntityService objService, UIManager objUIManager, Entity objParentEntity, bool bIsUserAddedItem)
		{
			// Checked here, before the manager is built, so a null parent fails with the parameter
			// name rather than later inside the manager.
			if (objParentEntity == null) { throw new ArgumentNullException("objParentEntity"); }
			// A new manager is created on every call; nothing is cached on the relation, so each
			// parent entity gets its own manager.
			return new EntityOneToManyRelationManager(objService, objUIManager, this, objParentEntity, bIsUserAddedItem);
		}
	}
}
