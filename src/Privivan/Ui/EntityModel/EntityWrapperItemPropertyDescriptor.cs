using System;
using System.ComponentModel;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// This class represents the item property descriptors
	/// used by EntityWrapperDescriptor class.
	/// </summary>
	public class EntityWrapperItemPropertyDescriptor : UIObject.ChildWrapperItemPropertyDescriptor
	{
		#region Methods and Properties

		///<summary>Constructor</summary>
		public EntityWrapperItemPropertyDescriptor(PropertyDescriptor objItemProperty)
			: base(objItemProperty)
		{
		}

		/// <summary>
		/// Gets the target Entity.
		/// </summary>
		/// <param name="objWrapper"></param>
		/// <returns></returns>
		public virtual Entity GetTargetEntity(EntityWrapper objWrapper)
		{
			// A null wrapper is rejected explicitly, instead of letting the property access throw.
			if (objWrapper == null) { throw new ArgumentNullException("objWrapper"); }
			return objWrapper.Entity;
		}

		/// <summary>
		/// Gets the target property as a DynamicPropertyDescriptor.
		/// </summary>
		/// <param name="objWrapper"></param>
		/// <returns></returns>
		public virtual DynamicPropertyDescriptor GetTargetEntityPropertyDescriptor(EntityWrapper objWrapper)
		{
			if (objWrapper == null) { throw new ArgumentNullException("objWrapper"); }
			// Returns null when the target property is not a DynamicPropertyDescriptor.
			return TargetProperty as DynamicPropertyDescriptor;
		}
		#endregion
	}
}
