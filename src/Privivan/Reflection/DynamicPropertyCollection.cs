using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using Privivan.Collections;

namespace Privivan.Reflection
{
	/// <summary>
	/// Represents a collection of <see cref="DynamicProperty"/> instances.
	/// </summary>
	[Serializable]
	public class DynamicPropertyCollection : NamedListBase<DynamicProperty>
	{

		#region Fields and Constants

		private const String SERIALIZATION_NAME = "DynamicPropertyCollection.Array";
		private DynamicObject m_objOwner;
		private PropertyDescriptorCollection m_objDescriptors;
		/// <summary>
		/// Index by UniqueId, kept in step with the list by InsertCore and RemoveCore.
		/// </summary>
		private Dictionary<Int64, DynamicProperty> m_objItemFromUniqueId;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicPropertyCollection"/> class.
		/// </summary>
		public DynamicPropertyCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicPropertyCollection"/> class.
		/// </summary>
		/// <param name="objOwner">The owner.</param>
		public DynamicPropertyCollection(DynamicObject objOwner)
		{
			m_objOwner = objOwner;
		}

		/// <summary>
		/// Initializes the <see cref="DynamicPropertyCollection"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		private DynamicPropertyCollection(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion

		#region Private Properties

		private Dictionary<Int64, DynamicProperty> ItemFromUniqueId
		{
			get
			{
				if (m_objItemFromUniqueId == null)
				{
					m_objItemFromUniqueId = new Dictionary<long, DynamicProperty>();
				}
				return m_objItemFromUniqueId;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Dictionary.Add throws on a duplicate UniqueId, so two properties with the same id cannot
		/// both be inserted.
		/// </summary>
		private void RegisterGuid(DynamicProperty objItem)
		{
			if (objItem != null)
				this.ItemFromUniqueId.Add(objItem.UniqueId, objItem);
		}

		private void UnregisterGuid(DynamicProperty objItem)
		{
			if (objItem != null)
				this.ItemFromUniqueId.Remove(objItem.UniqueId);
		}

		#endregion

		#region Overridden Properties

		protected override bool AllowNull
		{
			get { return false; }
		}

		protected override bool DisposeItems
		{
			get { return true; }
		}


		protected override bool NameIgnoreCase
		{
			get { return true; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the owner.
		/// </summary>
		/// <value>The owner.</value>
		[Browsable(false)]
		public DynamicObject Owner
		{
			get { return m_objOwner; }
		}

		#endregion

		#region IsDisposed Members

		/// <summary>
		/// Performs necessary operations to free object resources.
		/// </summary>
		/// <param name="bIsDisposing"><c>true</c> if disposing; Otherwise <c>false</c>.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					// Clears while the index and owner are still set, because RemoveCore uses both
					// for each item.
					this.Clear(true);

					if (m_objItemFromUniqueId != null)
					{
						m_objItemFromUniqueId = null;
					}

					m_objOwner = null;
					m_objDescriptors = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Determines whether the specified property exists within the collection.
		/// </summary>
		/// <param name="intPropertyId">The property identifier.</param>
		/// <returns>
		/// <c>true</c> if the property exists within the collection; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(Int32 intPropertyId)
		{
			return Find(intPropertyId) != null;
		}

		/// <summary>
		/// Finds the specified property within the collection
		/// </summary>
		/// <param name="intPropertyId">The property identifier.</param>
		/// <returns>The property; otherwise, <c>null</c>.</returns>
		public DynamicProperty Find(Int32 intPropertyId)
		{
			DynamicProperty objItem = null;
			// The Int32 id widens to Int64 for the lookup in the UniqueId index.
			return TryGetValue(intPropertyId, out objItem) == false ? null : objItem;
		}

		public bool TryGetValue(Int64 lngPropertyId, out DynamicProperty objProperty)
		{
			return this.ItemFromUniqueId.TryGetValue(lngPropertyId, out objProperty);
		}

		public static DynamicProperty GetItem(IList objProperties, Int32 intPropertyId)
		{
			DynamicProperty objItem = Find(objProperties, intPropertyId);
			if (objItem != null)
				return objItem;
			throw new ArgumentException("Property of '" + intPropertyId + "' not found!");
		}

		public static DynamicProperty GetItem(IList objProperties, String strPropertyName, Boolean bIgnoreCase)
		{
			DynamicProperty objItem = Find(objProperties, strPropertyName, bIgnoreCase);
			if (objItem != null)
				return objItem;
			throw new ArgumentException("Property '" + strPropertyName + "' not found in collection!");
		}

		/// <summary>
		/// Linear scan over any list; every element must be a DynamicProperty or the foreach cast
		/// throws.
		/// </summary>
		public static DynamicProperty Find(IList objProperties, Int32 intPropertyId)
		{
			foreach (DynamicProperty objUnit in objProperties)
			{
				if (objUnit.UniqueId == intPropertyId)
					return objUnit;
			}
			return null;
		}

		/// <summary>
		/// Ordinal comparison, so culture never affects the match; a null name only matches a
		/// property whose name is null.
		/// </summary>
		public static DynamicProperty Find(IList objProperties, String strPropertyName, Boolean bIgnoreCase)
		{
			StringComparison comparison = bIgnoreCase
				                              ? StringComparison.OrdinalIgnoreCase
				                              : StringComparison.Ordinal;
			foreach (DynamicProperty objUnit in objProperties)
			{
				if (String.Equals(objUnit.Name, strPropertyName, comparison))
					return objUnit;
			}
			return null;
		}

		public static Boolean Contains(IList objProperties, Int32 intPropertyId)
		{
			return Find(objProperties, intPropertyId) != null;
		}

		public static Boolean Contains(IList objProperties, String strPropertyName, Boolean bIgnoreCase)
		{
			return Find(objProperties, strPropertyName, bIgnoreCase) != null;
		}

		#endregion

		#region Overridden Methods

		protected override void InsertCore(Int32 intIndex, DynamicProperty objItem)
		{
			// Registering first means a duplicate id throws before the list changes.
			RegisterGuid(objItem);
			base.InsertCore(intIndex, objItem);
			// Drops the cached descriptors so the next request rebuilds them with the new
			// property.
			m_objDescriptors = null;
			// A collection built without an owner has no one to notify.
			if (this.Owner != null)
				this.Owner.Property_Inserted(intIndex, objItem);
		}

		protected override void RemoveCore(Int32 intIndex, DynamicProperty objItem, Boolean bIsDisposing)
		{
			UnregisterGuid(objItem);
			m_objDescriptors = null;
			// The owner is told before the base removal, which may dispose the item since
			// DisposeItems is true. A collection built without an owner has no one to notify.
			if (this.Owner != null)
				this.Owner.Property_Removed(objItem);
			base.RemoveCore(intIndex, objItem, bIsDisposing);
		}

		/// <summary>
		/// Gets the default <see cref="PropertyDescriptor"/>.
		/// </summary>
		/// <returns>A <see cref="PropertyDescriptor"/> instance.</returns>
		public virtual PropertyDescriptor GetDefaultProperty()
		{
			for (Int32 i = 0; i < this.Count; i++)
			{
				DynamicProperty objProperty = this[i];
				if (objProperty.IsDefaultProperty)
				{
					return objProperty.GetPropertyDescriptor();
				}
			}
			// No property flagged as default: falls back to the type's own default property,
			// ignoring custom type descriptors.
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		#endregion

		#region Shared Methods

		public PropertyDescriptorCollection GetPropertyDescriptors(Attribute[] arrAttributes)
		{
			// The cache ignores arrAttributes: once built, later calls get the same set whatever
			// attributes they pass.
			if (m_objDescriptors == null)
			{
				PropertyDescriptorCollection objDescriptors = GetPropertyDescriptors(this, arrAttributes);
				m_objDescriptors = objDescriptors;
			}
			return m_objDescriptors;
		}

		public static PropertyDescriptorCollection GetPropertyDescriptors<T>(IList<T> objProperties, Attribute[] attributes) where T : DynamicProperty
		{
			PropertyDescriptorCollection objResult = new PropertyDescriptorCollection
				                                         (null, false);
			Int32 intUnnamedCount = 0;
			for (Int32 i = 0; i < objProperties.Count; i++)
			{
				DynamicProperty objProperty = objProperties[i];
				if (objProperty.SupportsPropertyDescriptor)
				{
					// Unnamed properties are renamed in place, numbered from one in list order,
					// e.g. the second unnamed becomes "unnamed_2".
					if (String.IsNullOrEmpty(objProperty.Name))
						objProperty.Name = "unnamed_" + ++intUnnamedCount;
					PropertyDescriptor objDescriptor = objProperty.GetPropertyDescriptor();
					objResult.Add(objDescriptor);
				}
			}
			return objResult;
		}
		#endregion
	}
}
