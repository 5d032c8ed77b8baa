using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
	///<summary>
	///A type descriptor for EntityWrapper classes.
	///</summary>
	public class EntityWrapperDescriptor : UIObject.ChildWrapperDescriptor
	{
		#region Methods and Properties

		/// <summary>
		/// 
		/// </summary>
		/// <param name="objView"></param>
		/// <param name="objChildWrapperType"></param>
		/// <param name="objState"></param>
		public EntityWrapperDescriptor(UIObject.IChildCollectionView objView, Type objChildWrapperType, object objState)
			: base(objView, objChildWrapperType, objState)
		{
		}

		/// <summary>
		/// The child entity table.
		/// </summary>
		public EntityTable EntitTable
		{
			get
			{
				// State is the value passed to the constructor; for wrapper views it comes from
				// GetChildWrapperDescriptorState, which returns the table.
				return (EntityTable) State;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="objList"></param>
		protected override void PopulateItemProperties(IList<PropertyDescriptor> objList)
		{
			// The base properties come first; the entity's child properties are appended after
			// them.
			base.PopulateItemProperties(objList);

			//manually populate child properties for this wrapper
			PropertyDescriptorCollection objProperties = this.EntitTable.GetChildPropertyDescriptors();
			for (int i = 0; i < objProperties.Count; ++i)
			{
				PropertyDescriptor objItemProperty = objProperties[i];
				// Each table property is wrapped, so binding reads go through the wrapper to its
				// entity.
				objList.Add(new EntityWrapperItemPropertyDescriptor(objItemProperty));
			}
		}

		#endregion
	}
}
