/*
 * Builds the property list for wrappers that flatten one one-to-one relation property: after the
 * inherited entity properties, it appends one descriptor per property of the related child table,
 * each pairing the relation property with that sub-property. The flattened name comes from the
 * wrapper type's FlattenPropertyAttribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Privivan.Ui.EntityModel
{
	///<summary>
	///</summary>
	public class FlattenEntityWrapperDescriptor : EntityWrapperDescriptor
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="objView"></param>
		/// <param name="objChildWrapperType"></param>
		/// <param name="objState"></param>
		protected FlattenEntityWrapperDescriptor(UIObject.IChildCollectionView objView, Type objChildWrapperType, object objState)
			: base(objView, objChildWrapperType, objState)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		protected virtual string FlattenPropertyName
		{
			// Read from the wrapper type's attribute on every access, with no caching here.
			get { return FlattenPropertyAttribute.GetPropertyName(this.ChildWrapperType); }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="objList"></param>
		protected override void PopulateItemProperties(IList<System.ComponentModel.PropertyDescriptor> objList)
		{
			base.PopulateItemProperties(objList);

			//adds all the sub-properties for the child Entity
			//-------------------------------------------------

			string strFlattenPropertyName = FlattenPropertyName;
			EntityTable objParentEntityTable = this.EntitTable;
			// If the name does not match a one-to-one relation property, the as cast yields null.
			EntityOneToOneRelationProperty objRelationProperty =
				objParentEntityTable.ChildProperties.Find(new ReferenceByName(strFlattenPropertyName)) as EntityOneToOneRelationProperty;

			PropertyDescriptor objItemProperty = objRelationProperty.GetPropertyDescriptor();
			// The child table is loaded through the relation, using the parent table's entity
			// service and UI manager.
			PropertyDescriptorCollection objProperties = objRelationProperty.ChildRelation.GetChildEntityTable(objParentEntityTable).GetChildPropertyDescriptors();

			//add all the children
			for (int i = 0; i < objProperties.Count; ++i)
			{
				PropertyDescriptor objSubProperty = objProperties[i];
				objList.Add(new FlattenEntityWrapperItemPropertyDescriptor(objItemProperty, objSubProperty));
			}
		}
	}
}
