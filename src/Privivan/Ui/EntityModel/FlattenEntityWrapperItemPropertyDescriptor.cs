/*
 * Property descriptor that reads and writes a property of a child entity reached through another
 * property of the wrapped item, not a property of the item itself. The base is built from the
 * child property, so the inherited metadata comes from that descriptor. Each get or set first
 * resolves the child entity: it casts the component's wrapper to FlattenEntityWrapper and asks it
 * for the child by the item property. When no child exists, reads return a default value and
 * writes do nothing.
 */
using System;
using System.ComponentModel;
using static Privivan.Ui.UIObject;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// Represents a flatten property descriptor, accessing a property of the item child, not the item itself.
	/// </summary>
	public class FlattenEntityWrapperItemPropertyDescriptor : EntityWrapperItemPropertyDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// field
		//--------------------------------------------------------------------------------------------------------------
		// attributes
		private PropertyDescriptor m_objItemProperty;
		/// <summary>
		/// Descriptor applied to the child entity. The other field is only handed to the wrapper to
		/// locate that child.
		/// </summary>
		private PropertyDescriptor m_objItemChildProperty;

		//--------------------------------------------------------------------------------------------------------------
		// constructors / destructor
		//--------------------------------------------------------------------------------------------------------------


		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public FlattenEntityWrapperItemPropertyDescriptor(PropertyDescriptor objItemProperty, PropertyDescriptor objItemChildProperty)
			: base(objItemChildProperty)
		{
			// Both descriptors are required; a null for either throws ArgumentNullException.
			if (objItemProperty == null)
				throw new ArgumentNullException(nameof(objItemProperty));
			if (objItemChildProperty == null)
				throw new ArgumentNullException(nameof(objItemChildProperty));

			m_objItemProperty = objItemProperty;
			m_objItemChildProperty = objItemChildProperty;
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		// protected
		//--------------------------------------------------------------------------------------------------------------
		protected PropertyDescriptor ItemProperty => m_objItemProperty;
		protected PropertyDescriptor ItemChildProperty => m_objItemChildProperty;

		//--------------------------------------------------------------------------------------------------------------
		// methods
		//--------------------------------------------------------------------------------------------------------------
		// private
		//--------------------------------------------------------------------------------------------------------------
		private Entity GetItemChild(object objComponent)
		{
			// The hard cast throws InvalidCastException when the wrapper for the component is not
			// a FlattenEntityWrapper. The wrapper, not this descriptor, resolves the child entity
			// from ItemProperty.
			FlattenEntityWrapper objWrapper = (FlattenEntityWrapper)base.GetWrapper(objComponent);
			return objWrapper.GetItemChildInternal(ItemProperty);
		}

		//--------------------------------------------------------------------------------------------------------------
		// EntityWrapperItemPropertyDescriptor methods
		//--------------------------------------------------------------------------------------------------------------
		// public
		//--------------------------------------------------------------------------------------------------------------
		public override object GetValue(object objComponent)
		{
			Entity objItemChild = GetItemChild(objComponent);
			if (objItemChild != null)
				return ItemChildProperty.GetValue(objItemChild);
			// With no child entity there is nothing to read, so the default for PropertyType is
			// built with this descriptor's Converter instead of returning null.
			return Privivan.Reflection.ReflectionUtility.GetDefaultValue(PropertyType, null, Converter);
		}

		public override void SetValue(object objComponent, object value)
		{
			// A write with no child entity is dropped silently, and no child entity is created to
			// receive it.
			Entity objItemChild = GetItemChild(objComponent);
			if (objItemChild != null)
				ItemChildProperty.SetValue(objItemChild, value);
		}

		public override Entity GetTargetEntity(EntityWrapper objWrapper)
		{
			// The wrapper itself is passed as the component, so this goes through the same
			// GetItemChild path as value access.
			return GetItemChild(objWrapper);
		}


		public override Privivan.Reflection.DynamicPropertyDescriptor GetTargetEntityPropertyDescriptor(EntityWrapper objWrapper)
		{
			if (objWrapper == null)
				throw new ArgumentNullException(nameof(objWrapper));
			// The wrapper is only null-checked, and the result depends on ItemChildProperty alone.
			// A child property that is not a DynamicPropertyDescriptor raises
			// ApplicationException.
			Privivan.Reflection.DynamicPropertyDescriptor objProperty = ItemChildProperty as Privivan.Reflection.DynamicPropertyDescriptor;
			if (objProperty == null)
				throw new ApplicationException("The item child property is not a dynamic property descriptor!");
			return objProperty;
		}
	}
}
