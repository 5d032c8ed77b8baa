/*
 * Describes one serialized object in the XML document and rebuilds it from a type index into the
 * document's type table, an optional constructor description, property values and an optional
 * repository name. In by-reference mode within the same process, Deserialize first looks for an
 * existing object in the named repository by its ID. Otherwise it creates a new instance and runs
 * the ISupportInitialize and IUISerializable hooks around property assignment. It then assigns a
 * fresh ID and registers the object in its repository. SourceObject records the live object built
 * from this entry, so references reuse it instead of building it again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using Privivan.Collections;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[XmlRoot (ElementName = "o")]
	[XmlType (TypeName = "o")]
	[XmlInclude (typeof (XmlListObject))]
	[XmlInclude (typeof (XmlSerializableObject))]
	[XmlInclude (typeof (XmlImageObject))]
	[DebuggerDisplay("{GetType().Name}, DataTypeIndex = {DataTypeIndex}, Properties.Count = {Properties.Count}, Constructor = {Constructor}")]
	public class XmlObject : XmlValue
	{
		#region Construction

		public XmlObject()
		{
		}

		#endregion

		#region SourceObject

		/// <summary>
		/// Not written to XML. It is set during deserialization, compared by reference in
		/// XmlObjectCollection.TryGetItem, and read by XmlObjectReference so that an entry is not
		/// built twice.
		/// </summary>
		[XmlIgnore]
		public object SourceObject
		{
			get;
			set;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The element name picks the concrete XmlConstructorBase subclass the serializer creates;
		/// at most one constructor description is stored.
		/// </summary>
		[XmlElement (ElementName = "c", Type = typeof (XmlConstructorInfo))]
		[XmlElement (ElementName = "f", Type = typeof (XmlFieldInfo))]
		[XmlElement (ElementName = "p", Type = typeof (XmlPropertyInfo))]
		[XmlElement (ElementName = "y", Type = typeof (XmlMarshalInfo))]
		[XmlElement (ElementName = "m", Type = typeof (XmlMethodInfo))]
		[XmlElement (ElementName = "i", Type = typeof (XmlMissingConstructorInfo))]
		public XmlConstructorBase Constructor
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool ConstructorSpecified
		{
			get {return (Constructor != null); }
		}

		#endregion

		#region DataTypeIndex

		/// <summary>
		/// Index into the document's type table, resolved by GetTypeFromAssembly. Because 0 is not
		/// written, an entry whose type sits at index 0 reads back as the default 0 and still
		/// resolves to that type.
		/// </summary>
		[XmlAttribute (AttributeName = "t")]
		public int DataTypeIndex
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool DataTypeIndexSpecified
		{
			get {return (DataTypeIndex != 0); }
		}

		#endregion

		#region Properties

		private XmlObjectPropertyCollection m_objProperties;
		[XmlArray (ElementName = "ps")]
		[XmlArrayItem (Type = typeof (XmlObjectProperty))]
		public XmlObjectPropertyCollection Properties
		{
			get
			{
				if (m_objProperties == null)
				{
					m_objProperties = new XmlObjectPropertyCollection ();
				}
				return m_objProperties;
			}
		}

		/// <summary>
		/// Defers to the collection's own ShouldWrite, so an allocated collection is written only
		/// when it reports that it should be.
		/// </summary>
		[XmlIgnore]
		public bool PropertiesSpecified
		{
			get {return ((m_objProperties != null) && m_objProperties.ShouldWrite); }
		}

		#endregion

		#region RepositoryName

		[XmlAttribute (AttributeName = "r")]
		public string RepositoryName
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool RepositoryNameSpecified
		{
			get {return (RepositoryName != null && RepositoryName.Length > 0); }
		}

		#endregion

		#region Serialization

		[XmlIgnore]
		public override bool ShouldWrite
		{
			get
			{
				// An entry with no constructor, type index 0, nothing to write in its properties
				// and no repository name reports nothing to write.
				return
					this.ConstructorSpecified ||
					this.DataTypeIndexSpecified ||
					this.PropertiesSpecified ||
					this.RepositoryNameSpecified;
			}
		}

		#endregion

		#region Deserialization

		/// <summary>
		/// Resolves the type from DataTypeIndex. With a constructor description, creation is
		/// delegated to it; otherwise Activator calls the public parameterless constructor, which
		/// throws if the type has none.
		/// </summary>
		protected object CreateInstance (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext)
		{
			Type objItemType = objDocument.GetTypeFromAssembly (this.DataTypeIndex);

			if (ConstructorSpecified)
			{
				return Constructor.CreateInstance (objDocument, objContext, objItemType);
			}
			return Activator.CreateInstance (objItemType);
		}

		public override object Deserialize (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			EUISerializationAssignment intMode)
		{
			// The repository lookup only happens for a current-process document with a repository
			// name. In every other case, and also when the repository is not found or no item has
			// the ID, a new instance is created below.
			if (intMode == EUISerializationAssignment.ByReference)
			{
				Type objItemType = objDocument.GetTypeFromAssembly (this.DataTypeIndex);
				if ((objDocument.IsCurrentProcess == true) && RepositoryNameSpecified == true)
				{
					string strRepositoryName = RepositoryName;
					UIObjectRepositoryService objRepositoryService = objContext.GetRequiredService<UIObjectRepositoryService> ();
					IList objRepository;
					if (objRepositoryService.TryGetRepositoryByName (strRepositoryName, out objRepository))
					{
						object objItemId;
						// The ID comes from the first property flagged IsObjectId, and
						// ArgumentException is thrown if there is none. A flagged property with no
						// value yields a null ID.
						if (this.TryGetItemIdInternal (objDocument, objContext, out objItemId) == false)
						{
							throw new ArgumentException ("Unable to get the item ID of the object of type '" + objItemType.FullName + "'!", "objItemType"); 
						}
						object objItem;
						// IDs are compared with Object.Equals, so a boxed Int32 42 from the XML
						// matches a repository item whose Id is 42.
						if (TryGetItemByIdInternal (objRepository, objItemId, out objItem) == true)
						{
							SourceObject = objItem;
							return objItem;
						}
					}
				}
			}

			// SourceObject is set before any property is read, so a reference back to this entry
			// met during property deserialization returns this instance instead of creating a
			// second one.
			object objValue = CreateInstance (objDocument, objContext);
			SourceObject = objValue;

			// Steps run in this order: BeginInit, OnBeforeDeserialization, site initialization and
			// change-tracking suspension, new ID, OnDeserialization, properties,
			// OnAfterDeserialization, EndInit, repository registration, then change tracking
			// resumes.
			ISupportInitialize objSupportInitialize = (objValue as ISupportInitialize);
			if (objSupportInitialize != null)
			{
				objSupportInitialize.BeginInit ();
			}

			IUISerializable objSerializable = (objValue as IUISerializable);
			if (objSerializable != null)
			{
				objSerializable.OnBeforeDeserialization (objContext);
			}

			IUIObject objUIObject = objValue as IUIObject;
			if (objUIObject != null)
			{
				UISiteManagerUtility.InitializeObject (objContext.GetUISiteManager (), objUIObject);
				objUIObject.SuspendTrackChanges ();
			}

			// Make sure we generate a unique ID for the IUIObjectWithId object.
			IUIObjectWithId<Int32> objUIObjectWithId = objValue as IUIObjectWithId<Int32>;
			if (objUIObjectWithId != null)
			{
				IUniqueIdProvider objUniqueIdProvider = objContext.GetUniqueIdProvider ();
				// The fresh ID is set before DeserializeProperties, which skips properties with Id
				// visibility, so a stored ID never overwrites it.
				objUIObjectWithId.Id = objUniqueIdProvider.CreateUniqueId ();
			}

			if (objSerializable != null)
			{
				objSerializable.OnDeserialization (objContext);
			}

			this.DeserializeProperties (objDocument, objContext, objValue);

			if (objSerializable != null)
			{
				objSerializable.OnAfterDeserialization (objContext);
			}

			if (objSupportInitialize != null)
			{
				objSupportInitialize.EndInit ();
			}

			// A repository name that matches no registered repository raises ArgumentException
			// after the object has already been fully built.
			if (RepositoryNameSpecified && RepositoryName.Length > 0)
			{
				string strRepositoryName = RepositoryName;
				UIObjectRepositoryService objRepositoryService = objContext.GetRequiredService<UIObjectRepositoryService> ();
				IList objRepository;
				if (objRepositoryService.TryGetRepositoryByName (strRepositoryName, out objRepository) == false)
				{
					throw new ArgumentException ("Unable to get the repository with name '" + strRepositoryName + "'!", "objItem");
				}

				// A repository exposing a child collection view receives the object through a view
				// that is disposed right after the add; a plain list gets IList.Add.
				UIObject.IChildCollectionViewProvider objViewProvider = objRepository as UIObject.IChildCollectionViewProvider;
				if (objViewProvider != null)
				{
					using (UIObject.IChildCollectionView objView = objViewProvider.CreateDefaultView (UIObject.EChildCollectionViewMode.All))
					{
						objView.Add (objValue);
					}
				}
				else
				{
					objRepository.Add (objValue);
				}
			}

			if (objUIObject != null)
			{
				// This resume matches the suspend made before the ID was assigned;
				// DeserializeProperties pairs its own suspend and resume.
				objUIObject.ResumeTrackChanges ();
			}

			return objValue;
		}

		/// <summary>
		/// Properties are matched by name through TypeDescriptor, and only those with a value are
		/// handled. Id-visibility properties are skipped. Visible properties are deserialized with
		/// the assignment mode from the property's UISerializablePropertyAttribute and set through
		/// the descriptor. Content properties keep the object the owner already holds and are
		/// filled in place.
		/// </summary>
		protected void DeserializeProperties (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			object objItem)
		{
			IUIObject objUIObject = (objItem as IUIObject);
			if (objUIObject != null)
			{
				objUIObject.SuspendTrackChanges ();
			}
			try
			{
				PropertyDescriptorCollection objPropertyDescriptors = TypeDescriptor.GetProperties (objItem);

				for (int i = 0; i < Properties.Count; i ++)
				{
					XmlObjectProperty objObjectProperty = Properties [i];
					if (objObjectProperty.ValueSpecified == true)
					{
						PropertyDescriptor objPropertyDescriptor = objPropertyDescriptors [objObjectProperty.PropertyName];
						UISerializablePropertyAttribute objSerializablePropertyAttribute = (UISerializablePropertyAttribute) objPropertyDescriptor.Attributes [typeof (UISerializablePropertyAttribute)];
						switch (objSerializablePropertyAttribute.Visibility)
						{
							case EUISerializationVisibility.Id:
								continue;

							case EUISerializationVisibility.Visible:
								object objPropertyValue = objObjectProperty.Value?.Deserialize (objDocument, objContext, objSerializablePropertyAttribute.Assignment);
								objPropertyDescriptor.SetValue (objItem, objPropertyValue);
								continue;

							case EUISerializationVisibility.Content:
								break;

							default:
								continue;
						}

						// In the Content case, a null current value leaves the property untouched,
						// because there is no object to fill.
						object objValue = objPropertyDescriptor.GetValue (objItem);
						if (objValue != null)
						{
							XmlObject objXmlObject;

							// A reference is followed to its entry in the document's object table,
							// and an out-of-range index raises ArgumentException. A stored value
							// that is neither a reference nor an XmlObject raises
							// InvalidOperationException.
							XmlObjectReference objXmlObjectReference = (objObjectProperty.Value as XmlObjectReference);
							if (objXmlObjectReference != null)
							{
								if (objDocument.Objects.IsIndexInBounds (objXmlObjectReference.Index) == false)
								{
									throw new ArgumentException (String.Format ("Object with index '{0}' does not exist!", objXmlObjectReference.Index));
								}
								objXmlObject = objDocument.Objects [objXmlObjectReference.Index];
							}
							else
							{
								XmlObject objXmlObjectTemp = (objObjectProperty.Value as XmlObject);
								if (objXmlObjectTemp != null)
								{
									objXmlObject = objXmlObjectTemp;
								}
								else
								{
									throw new InvalidOperationException ("Unsupported object type '" + objObjectProperty.Value.GetType ().FullName + "'!");
								}
							}

							// For a list, the stored items are appended to the existing collection
							// before that entry's own properties are applied.
							XmlListObject objXmlListObject = (objXmlObject as XmlListObject);
							if (objXmlListObject != null)
							{
								objXmlListObject.DeserializeListItems (objDocument, objContext, objValue);
							}

							objXmlObject.DeserializeProperties (objDocument, objContext, objValue);
						}
					}
				}
			}
			finally
			{
				// Runs even when a property throws, so the suspend at the top is always matched.
				IUIObject objResumeUIObject = (objItem as IUIObject);
				if (objResumeUIObject != null)
				{
					objResumeUIObject.ResumeTrackChanges ();
				}
			}
		}

		#region ItemId

		/// <summary>
		/// Reads the ID from the serialized properties rather than from a live object: the first
		/// property flagged IsObjectId is deserialized by value.
		/// </summary>
		private bool TryGetItemIdInternal (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			out object objOutItemId)
		{
			for (int i = 0; i < Properties.Count; i ++)
			{
				XmlObjectProperty objObjectProperty = Properties [i];
				if (objObjectProperty.IsObjectId)
				{
					objOutItemId = objObjectProperty.Value?.Deserialize (objDocument, objContext, EUISerializationAssignment.ByValue);
					return true;
				}
			}
			objOutItemId = null;
			return false;
		}

		/// <summary>
		/// Reads the ID from a live object. An IUIObjectWithId&lt;Int32&gt; yields its boxed Id;
		/// otherwise the first property descriptor whose UISerializablePropertyAttribute has Id
		/// visibility is read, and false is returned when neither exists.
		/// </summary>
		private static bool TryGetItemIdInternal (
			object objItem,
			out object objOutItemId)
		{
			IUIObjectWithId<Int32> objUIObjectWithId = objItem as IUIObjectWithId<Int32>;
			if (objUIObjectWithId != null)
			{
				objOutItemId = objUIObjectWithId.Id;
				return true;
			}

			PropertyDescriptorCollection objPropertyDescriptors = TypeDescriptor.GetProperties (objItem);
			for (int i = 0; i < objPropertyDescriptors.Count; i ++)
			{
				PropertyDescriptor objPropertyDescritor = objPropertyDescriptors [i];
				UISerializablePropertyAttribute objSerializablePropertyAttribute =
					(UISerializablePropertyAttribute) objPropertyDescritor.Attributes [typeof (UISerializablePropertyAttribute)];
                if (objSerializablePropertyAttribute != null && objSerializablePropertyAttribute.Visibility == EUISerializationVisibility.Id)
				{
					objOutItemId = objPropertyDescritor.GetValue (objItem);
					return true;
				}
			}
			objOutItemId = null;
			return false;
		}

		/// <summary>
		/// Linear scan that returns the first repository item whose ID equals the requested one;
		/// items exposing no ID are skipped.
		/// </summary>
		private static bool TryGetItemByIdInternal (
			IList objRepository,
			object objItemId,
			out object objOutItem)
		{
			for (int i = 0; i < objRepository.Count; i ++)
			{
				object objItem = objRepository [i];
				if (TryGetItemIdInternal (objItem, out object objItemIdTemp) && Object.Equals (objItemId, objItemIdTemp))
				{
					objOutItem = objItem;
					return true;
				}
			}
			objOutItem = null;
			return false;
		}

		#endregion

		#endregion
	}
}
