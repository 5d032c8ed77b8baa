using System;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan.Collections;
using Privivan.Ui;

namespace Privivan.Reflection
{
	/// <summary>
	/// A UI element whose properties are not declared by its class but held in
	/// <see cref="Properties"/>; it keeps a value for each of them and shows them to the
	/// <see cref="TypeDescriptor"/> (the property grid, bindings, the serializers) next to its
	/// declared properties, through each property's <see cref="DynamicProperty.GetPropertyDescriptor"/>.
	/// Being an element, it can be the child of documents (the entities of the entity model are).
	/// </summary>
	[Serializable]
	public class DynamicObject : UIElement
	{
		#region Fields

		private DynamicPropertyCollection m_colProperties;
		/// <summary>
		/// The value of each property, by <see cref="DynamicProperty.UniqueId"/>; a property never
		/// set has no entry and reads as its default value.
		/// </summary>
		private Dictionary<long, object> m_objValueFromPropertyId;

		#endregion

		#region Construction

		public DynamicObject()
		{
		}

		/// <summary>
		/// Creates an object holding the given properties, in their order.
		/// </summary>
		public DynamicObject(IEnumerable<DynamicProperty> objProperties)
		{
			foreach (DynamicProperty objProperty in objProperties)
			{
				this.Properties.Add(objProperty);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the properties of this object.
		/// </summary>
		[Browsable(false)]
		public DynamicPropertyCollection Properties
		{
			get
			{
				if (m_colProperties == null)
				{
					m_colProperties = new DynamicPropertyCollection(this);
				}
				return m_colProperties;
			}
		}

		private Dictionary<long, object> ValueFromPropertyId
		{
			get
			{
				if (m_objValueFromPropertyId == null)
				{
					m_objValueFromPropertyId = new Dictionary<long, object>();
				}
				return m_objValueFromPropertyId;
			}
		}

		/// <summary>
		/// Called by <see cref="Properties"/> after a property was inserted.
		/// </summary>
		internal void Property_Inserted(int intIndex, DynamicProperty objProperty)
		{
			OnPropertiesChanged();
		}

		/// <summary>
		/// Called by <see cref="Properties"/> before a property is removed; the property takes its
		/// value with it.
		/// </summary>
		internal void Property_Removed(DynamicProperty objProperty)
		{
			if (m_objValueFromPropertyId != null)
			{
				m_objValueFromPropertyId.Remove(objProperty.UniqueId);
			}
			OnPropertiesChanged();
		}

		/// <summary>
		/// Called when a property was added to or removed from <see cref="Properties"/>; the
		/// descriptors are built again on the next request, so that they show the current
		/// properties.
		/// </summary>
		protected virtual void OnPropertiesChanged()
		{
			RefreshPropertyDescriptors();
		}

		#endregion

		#region Values

		/// <summary>
		/// Returns the value stored for the property at intIndex of <see cref="Properties"/>, or
		/// objDefaultValue when none was set. A stored value that is not of objPropertyType is
		/// converted by objConverter when it can convert from the value's type.
		/// </summary>
		internal object GetValueCore(DynamicProperty objProperty, int intIndex, Type objPropertyType, object objDefaultValue, TypeConverter objConverter)
		{
			ValidateProperty(objProperty, intIndex);

			object objValue;

			if ((m_objValueFromPropertyId == null) || (m_objValueFromPropertyId.TryGetValue(objProperty.UniqueId, out objValue) == false))
			{
				return objDefaultValue;
			}

			if ((objValue != null) && (objPropertyType != null) && (objPropertyType.IsInstanceOfType(objValue) == false) &&
				(objConverter != null) && objConverter.CanConvertFrom(objValue.GetType()))
			{
				objValue = objConverter.ConvertFrom(new DynamicTypeDescriptorContext(this, objProperty.GetPropertyDescriptor()), System.Globalization.CultureInfo.InvariantCulture, objValue);
			}

			return objValue;
		}

		/// <summary>
		/// Stores the value of the property at intIndex of <see cref="Properties"/> as it is given
		/// (a value of another type is converted when read). The change events are raised by the
		/// property descriptor that sets it.
		/// </summary>
		internal void SetValueCoreInternal(DynamicProperty objProperty, int intIndex, Type objPropertyType, object objValue)
		{
			ValidateProperty(objProperty, intIndex);

			this.ValueFromPropertyId[objProperty.UniqueId] = objValue;
		}

		private void ValidateProperty(DynamicProperty objProperty, int intIndex)
		{
			if (objProperty == null)
			{
				throw new ArgumentNullException("objProperty");
			}
			if ((intIndex < 0) || (intIndex >= this.Properties.Count) || (Object.ReferenceEquals(this.Properties[intIndex], objProperty) == false))
			{
				throw new ArgumentException("The property '" + objProperty.Name + "' does not belong to this object!", "objProperty");
			}
		}

		#endregion

		#region Property descriptors

		/// <summary>
		/// The declared properties followed by a descriptor for each dynamic property that supports
		/// one.
		/// </summary>
		protected override PropertyDescriptorCollection GetCustomPropertiesCore(Attribute[] arrAttributes)
		{
			PropertyDescriptorCollection objDeclared = base.GetCustomPropertiesCore(arrAttributes);
			List<PropertyDescriptor> objDescriptors = new List<PropertyDescriptor>(objDeclared.Count + this.Properties.Count);

			for (int intIndex = 0; intIndex < objDeclared.Count; intIndex++)
			{
				objDescriptors.Add(objDeclared[intIndex]);
			}
			for (int intIndex = 0; intIndex < this.Properties.Count; intIndex++)
			{
				DynamicProperty objProperty = this.Properties[intIndex];

				if (objProperty.SupportsPropertyDescriptor)
				{
					objDescriptors.Add(objProperty.GetPropertyDescriptor());
				}
			}

			return new PropertyDescriptorCollection(objDescriptors.ToArray(), true);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_colProperties != null)
					{
						// The properties may be shared with other objects (the columns of a
						// table), so they are only let go, not disposed.
						m_colProperties.Clear();
						m_colProperties = null;
					}
					m_objValueFromPropertyId = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
