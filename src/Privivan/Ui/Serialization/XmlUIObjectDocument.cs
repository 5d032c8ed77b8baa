/*
 * Holds a serialized snapshot of a set of selected objects, together with the tables it indexes
 * into: assemblies, types and shared objects. Serialize passes each root item through
 * SerializeValue, which registers types and assemblies by index and turns primitives, types,
 * images, arrays, lists and plain objects into XmlValue records. Class instances serialized by
 * value are stored once in Objects and referred to by index. SupportedAssemblies must be filled
 * first, because only types from those assemblies are accepted. Deserialize rebuilds the root
 * values in SelectedItems order, resolving type indexes lazily through GetTypeFromAssembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Io;
using Privivan.Reflection;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// UIObjectDocument
	/// </summary>
	[Serializable ()]
	[XmlRoot (ElementName = "d")]
	[XmlType (TypeName = "d")]
	[DebuggerDisplay ("{GetType().Name}, SupportedAssemblies.Count={SupportedAssemblies.Count}, Assemblies.Count={Assemblies.Count}, SelectedItems.Count={SelectedItems.Count}, Objects.Count={Objects.Count}")]
	public class XmlUIObjectDocument
	{
		#region Fields

		/// <summary>
		/// Each collection is created on first access. The *Specified properties read these fields
		/// directly so that checking for content does not allocate an empty collection.
		/// </summary>
		private AssemblyCollection m_objSupportedAssemblies = null;
		private XmlAssemblyInfoCollection m_objAssemblies = null;
		private XmlTypeInfoCollection m_objTypes = null;
		private XmlValueCollection m_objSelectedItems = null;
		private XmlObjectCollection m_objObjects = null;

		#endregion
		#region Properties
		
		[XmlAttribute (AttributeName = "p")]
		public string ProductName
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool ProductNameSpecified
		{
			get { return !String.IsNullOrWhiteSpace(this.ProductName); }
		}

		[XmlAttribute (AttributeName = "v")]
		public string Version
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool VersionSpecified
		{
			get { return !String.IsNullOrWhiteSpace(this.Version); }
		}

		[XmlAttribute (AttributeName = "a")]
		public Guid ApplicationId
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool ApplicationIdSpecified
		{
			get { return this.ApplicationId != Guid.Empty; }
		}

		[XmlAttribute (AttributeName = "pc")]
		public int ProcessId
		{
			get;
			set;
		}

		[XmlIgnore()]
		public bool ProcessIdSpecified
		{
			get { return this.ProcessId != 0; }
		}

		[XmlIgnore ()]
		public bool IsCurrentProcess
		{
			get { return ProcessId == Process.GetCurrentProcess ().Id; }
		}

		/// <summary>
		/// Gets the list of supported assemblies.
		/// </summary>
		[XmlIgnore ()]
		public AssemblyCollection SupportedAssemblies
		{
			// This list is not written to XML. EnsureAssemblyExists and GetTypeFromAssembly accept
			// only assemblies in it, so it must be filled before serializing or deserializing.
			get
			{
				if (m_objSupportedAssemblies == null)
				{
					m_objSupportedAssemblies = new AssemblyCollection ();
				}
				return m_objSupportedAssemblies;
			}
		}

		[XmlArray (ElementName = "as")]
		[XmlArrayItem (Type=typeof(XmlAssemblyInfo))]
		public XmlAssemblyInfoCollection Assemblies
		{
			get
			{
				if (m_objAssemblies == null)
				{
					m_objAssemblies = new XmlAssemblyInfoCollection ();
				}
				return m_objAssemblies;
			}
		}

		[XmlIgnore ()]
		public bool AssembliesSpecified
		{
			get { return m_objAssemblies != null && m_objAssemblies.Count > 0; }
		}

		[XmlArray (ElementName = "t")]
		[XmlArrayItem (Type=typeof(XmlTypeInfo))]
		public XmlTypeInfoCollection Types
		{
			get
			{
				if (m_objTypes == null)
				{
					m_objTypes = new XmlTypeInfoCollection ();
				}
				return m_objTypes;
			}
		}

		[XmlIgnore ()]
		public bool TypesSpecified
		{
			get { return m_objTypes != null && m_objTypes.Count > 0; }
		}

		/// <summary>
		/// Returns the index of objType in Types, appending a new entry when it is missing. Entries
		/// are only ever appended, so a returned index keeps pointing at the same type: the first
		/// type registered gets 0, a repeat call returns 0, and the next new type gets 1. The
		/// assembly is registered first, so an unsupported assembly throws before any type entry is
		/// added.
		/// </summary>
		public int EnsureTypeExists (Type objType)
		{
			int intIndex = Types.IndexOf (objType);

			if (intIndex < 0)
			{
				XmlTypeInfo objTypeInfo = new XmlTypeInfo ();

				objTypeInfo.TypeObject = objType;
				objTypeInfo.FullName = objType.FullName;
				objTypeInfo.AssemblyIndex = EnsureAssemblyExists (objType.Assembly);

				Types.Add (objTypeInfo);

				intIndex = Types.Count -1;
			}

			return intIndex;
		}

		/// <summary>
		/// Returns the assembly's index in Assemblies, appending an entry when it is absent. An
		/// assembly that is neither listed yet nor in SupportedAssemblies raises
		/// ArgumentOutOfRangeException.
		/// </summary>
		public int EnsureAssemblyExists (Assembly objAssembly)
		{
			int intAssemblyIndex = Assemblies.IndexOf (objAssembly);

			if (!Assemblies.Contains (objAssembly))
			{
				if (!SupportedAssemblies.Contains (objAssembly))
				{
					throw new ArgumentOutOfRangeException ("objAssembly", "Unsupported assembly of type '" + objAssembly.FullName + "'!");
				}
				XmlAssemblyInfo objAssemblyInfo = new XmlAssemblyInfo ();

				objAssemblyInfo.AssemblyObject = objAssembly;
				objAssemblyInfo.FullName = objAssembly.FullName;

				Assemblies.Add (objAssemblyInfo);

				intAssemblyIndex = Assemblies.Count -1;
			}

			return intAssemblyIndex;
		}

		/// <summary>
		/// XmlObjectReference indexes point into this list. Array records are not placed here,
		/// since SerializeValue returns them inline.
		/// </summary>
		[XmlArray (ElementName = "os")]
		[XmlArrayItem (ElementName = "s", Type=typeof(XmlObject))]
		[XmlArrayItem (ElementName = "l", Type=typeof(XmlListObject))]
		[XmlArrayItem (ElementName = "z", Type=typeof(XmlSerializableObject))]
		[XmlArrayItem (ElementName = "i", Type=typeof(XmlImageObject))]
		public XmlObjectCollection Objects
		{
			get
			{
				if (m_objObjects == null)
				{
					m_objObjects = new XmlObjectCollection ();
				}
				return m_objObjects;
			}
		}

		[XmlIgnore ()]
		public bool ObjectsSpecified
		{
			get { return m_objObjects != null && m_objObjects.Count > 0; }
		}

		/// <summary>
		/// Holds the root values in the order they were passed to Serialize. Any XmlValue kind may
		/// appear here, including references into Objects.
		/// </summary>
		[XmlArray (ElementName = "si")]
		[XmlArrayItem (ElementName = "s", Type=typeof(XmlObject))]
		[XmlArrayItem (ElementName = "a", Type=typeof(XmlArrayObject))]
		[XmlArrayItem (ElementName = "l", Type=typeof(XmlListObject))]
		[XmlArrayItem (ElementName = "z", Type=typeof(XmlSerializableObject))]
		[XmlArrayItem (ElementName = "i", Type=typeof(XmlImageObject))]
		[XmlArrayItem (ElementName = "p", Type=typeof(XmlPrimitiveValue))]
		[XmlArrayItem (ElementName = "o", Type=typeof(XmlObjectReference))]
		[XmlArrayItem (ElementName = "t", Type=typeof(XmlTypeReference))]
		public XmlValueCollection SelectedItems
		{
			get
			{
				if (m_objSelectedItems == null)
				{
					m_objSelectedItems = new XmlValueCollection ();
				}
				return m_objSelectedItems;
			}
		}

		[XmlIgnore ()]
		public bool SelectedItemsSpecified
		{
			get { return m_objSelectedItems != null && m_objSelectedItems.Count > 0; }
		}

		#endregion
		#region Deserialization

		/// <summary>
		/// Rebuilds each root value by value and returns them in SelectedItems order, so the list
		/// matches the items given to Serialize one for one.
		/// </summary>
		public ObjectList Deserialize (IUISerializationContext objContext)
		{
			ObjectList objList = new ObjectList (SelectedItems.Count);

			for (int intIndex = 0 ; intIndex < SelectedItems.Count; intIndex++)
			{
				object objValue = SelectedItems[intIndex].Deserialize (this, objContext, EUISerializationAssignment.ByValue);

				objList.Add (objValue);
			}

			return objList;
		}

		public Type GetTypeFromAssembly (int intTypeIndex)
		{
			return GetTypeFromAssembly (Types[intTypeIndex]);
		}

		/// <summary>
		/// Resolves the CLR type for a type entry and caches both the assembly and the type on
		/// their entries, so later calls return at once. The assembly is looked up by full name
		/// among SupportedAssemblies, raising ApplicationException when absent. The type is looked
		/// up by exact, case-sensitive full name, raising ArgumentOutOfRangeException when absent.
		/// </summary>
		public Type GetTypeFromAssembly (XmlTypeInfo objXmlTypeInfo)
		{
			if (objXmlTypeInfo.TypeObject == null)
			{
				XmlAssemblyInfo objXmlAssemblyInfo = Assemblies[objXmlTypeInfo.AssemblyIndex];
				Assembly objAssembly = objXmlAssemblyInfo.AssemblyObject;

				if (objAssembly == null)
				{
					if (!SupportedAssemblies.TryGetItem (objXmlAssemblyInfo.FullName, out objAssembly))
					{
						throw new ApplicationException ("Unsupported assembly '" + objXmlAssemblyInfo.FullName + "'!");
					}
					objXmlAssemblyInfo.AssemblyObject = objAssembly;
				}

				Type objType = objAssembly.GetType (objXmlTypeInfo.FullName, false, false);

				if (objType == null)
				{
					throw new ArgumentOutOfRangeException ("objXmlTypeInfo", "Unable to find the type '" + objXmlTypeInfo.FullName + "' in the assembly '" + objAssembly.FullName + "'!");
				}
				objXmlTypeInfo.TypeObject = objType;
			}
			return objXmlTypeInfo.TypeObject;
		}

		#endregion
		#region Serialization

		public void Serialize (IUISerializationContext objContext, IList<object> objItems)
		{
			for (int i=0; i < objItems.Count;i++)
			{
				object objItem = objItems[i];

				Serialize (objContext, objItem);
			}
		}

		public void Serialize (IUISerializationContext objContext, object objItem)
		{
			SelectedItems.Add (SerializeValue (objContext, null, EUISerializationVisibility.Visible, objItem));
		}

		/// <summary>
		/// Maps one value to an XmlValue, and null gives null. Primitives and Type objects are
		/// checked first, so they never enter Objects. A class instance serialized by value is
		/// added to Objects before its properties are walked, and the caller receives an
		/// XmlObjectReference; meeting the same instance again yields a reference to that same
		/// index, so it is written once. Value types, and values under Content visibility or from
		/// read-only properties, are returned inline instead.
		/// </summary>
		public XmlValue SerializeValue (IUISerializationContext objContext, ITypeDescriptorContext objTypeDescriptorContext, EUISerializationVisibility intVisibility, object objValue)
		{
			if (objValue != null)
			{
				Type objDataType = objValue.GetType ();

				XmlPrimitiveValue objPrimitiveValue;

				if (XmlPrimitiveValue.TrySerialize (this, objValue, out objPrimitiveValue))
				{
					return objPrimitiveValue;
				}

				if (objValue is Type)
				{
					return new XmlTypeReference () { Index = EnsureTypeExists ((Type)objValue) };
				}

				// This rejects only an instance of exactly System.Object, not instances of its
				// subclasses.
				if (objDataType == typeof (object))
				{
					throw new ArgumentException ("Value of type '" + objDataType.FullName + "' is not supported!");
				}

				XmlObject objRetVal;

				// A hit means the instance is already stored, so the code skips straight to naming
				// and referencing the existing entry.
				if (!Objects.TryGetItem (objValue, out objRetVal))
				{
					IUISerializable objUISerializableObject = objValue as IUISerializable;

					if (objUISerializableObject != null)
					{
						objUISerializableObject.OnBeforeSerialization (objContext);
					}

					Image objImage = objValue as Image;

					// Images and arrays return early, after OnBeforeSerialization has run but
					// before OnSerialization and OnAfterSerialization.
					if (objImage != null)
					{
						return XmlImageObject.Serialize (this, objContext, objImage);
					}

					Array objArray = objValue as Array;

					if (objArray != null)
					{
						return XmlArrayObject.Serialize (this, objContext, objArray);
					}

					IList objList = objValue as IList;

					if (objList != null)
					{
						objRetVal = XmlListObject.Serialize (this, objContext, objList);
					}
					else if (objValue is ICollection)
					{
						// XmlListObject.Serialize only takes an IList, so other collections are
						// rejected rather than written as plain objects.
						throw new ArgumentException ("Value of type '" + objDataType.FullName + "' is not supported because it implements ICollection but not IList!");
					}
					else
					{
						objRetVal = new XmlObject ();
					}

					bool bSerializeFormattedProperties;

					// If this is a nonsettable path reference, we dont create an objectpath
					bool bIsReadOnly = (objTypeDescriptorContext != null) && (objTypeDescriptorContext.PropertyDescriptor != null) && (objTypeDescriptorContext.PropertyDescriptor.IsReadOnly == true);

					// If the visibility is specified to content then we never
					// use object path, but rather we serialize everything and create a independent type.
					// If the object is readonly, no constructor is serialized since it can't be recreated.
					bool bSerializeByValue = !bIsReadOnly && (intVisibility != EUISerializationVisibility.Content);

					if (bSerializeByValue)
					{
						XmlConstructorBase objXmlConstructor;

						// When no constructor can be described, an ISerializable value is written
						// through XmlSerializableObject instead, which replaces objRetVal. That
						// data is complete, so the property walk below is skipped.
						if (TrySerializeConstructorInternal (objContext, objTypeDescriptorContext, objValue, out objXmlConstructor, out bSerializeFormattedProperties))
						{
							objRetVal.Constructor = objXmlConstructor;
						}
						else
						{
							ISerializable objSerializableObject = objValue as ISerializable;

							if (objSerializableObject != null)
							{
								objRetVal = XmlSerializableObject.Serialize (this, objContext, objSerializableObject);
								bSerializeFormattedProperties = true;
							}
							else
							{
								throw new ArgumentException ("The object of type '" + objDataType.FullName + "' has no valid constructor!");
							}
						}

						// The type index is set only after objRetVal is final, because the
						// ISerializable branch replaces the record.
						objRetVal.DataTypeIndex = EnsureTypeExists (objDataType);

						if (objDataType.IsClass)
						{
							// Adding the record before SerializePropertiesInternal runs lets any
							// property that leads back to this instance find it in Objects instead
							// of serializing it again.
							objRetVal.SourceObject = objValue;

							Objects.Add (objRetVal);
						}
					}
					else
					{
						// With no constructor recorded, the object is described only by its
						// properties, so they are always walked.
						bSerializeFormattedProperties = false;
					}

					// Properties are skipped when the constructor or the ISerializable data
					// already captures the whole value. Otherwise OnSerialization runs just before
					// the property walk.
					if (!bSerializeFormattedProperties)
					{
						if (objUISerializableObject != null)
						{
							objUISerializableObject.OnSerialization (objContext);
						}
						SerializePropertiesInternal (objContext, objValue, objRetVal);
					}

					if (objUISerializableObject != null)
					{
						objUISerializableObject.OnAfterSerialization (objContext);
					}

					// Only class instances serialized by value fall through to the reference path;
					// value types and inline records are returned as they are.
					if (!objDataType.IsClass || !bSerializeByValue)
					{
						return objRetVal;
					}
				}

				// If the repository service knows a name for this instance, that name is stored on
				// the shared record each time the instance is referenced.
				UIObjectRepositoryService objUIObjectRepository = ServiceProviderUtility.GetService<UIObjectRepositoryService> (objContext);

				string strObjectName;

				if ((objUIObjectRepository != null) && (objUIObjectRepository.TryGetRepositoryName (objValue, out strObjectName)))
				{
					objRetVal.RepositoryName = strObjectName;
				}

				return new XmlObjectReference (Objects.IndexOf (objRetVal));
			}

			return null;
		}

		/// <summary>
		/// Decides how the value will be recreated. With an InstanceDescriptor it records the
		/// field, property, method or constructor the descriptor names, with its arguments, and
		/// bOutIsComlete takes the descriptor's IsComplete. Without one, a value type is captured
		/// as its marshalled bytes and counts as complete. A reference type with a public
		/// parameterless constructor gets a null constructor and relies on its properties, and
		/// anything else returns false, such as a class whose only constructor takes arguments.
		/// </summary>
		private bool TrySerializeConstructorInternal (IUISerializationContext objContext, ITypeDescriptorContext objTypeDescriptorContext, object objValue, out XmlConstructorBase objOutConstructor, out bool bOutIsComlete)
		{
			bOutIsComlete = false;

			InstanceDescriptor objInstanceDescriptor;
			// A successful lookup that yields a null descriptor falls through to the else branch's
			// type-based handling.
			if (TryGetInstanceDescriptorInternal (objTypeDescriptorContext, objValue, out objInstanceDescriptor) && (objInstanceDescriptor != null))
			{
				bOutIsComlete = objInstanceDescriptor.IsComplete;

				switch (objInstanceDescriptor.MemberInfo)
				{
					#region Field
				case FieldInfo objFieldInfo:
						objOutConstructor = new XmlFieldInfo ()
						{
							DeclaringTypeIndex = EnsureTypeExists (objFieldInfo.DeclaringType),
							Name = objFieldInfo.Name
						};
						return true;
						#endregion
						#region Property
					case PropertyInfo objPropertyInfo:
						objOutConstructor = XmlMethodBase.CreateMethodBase<XmlPropertyInfo> (
							objContext,
							this,
							objPropertyInfo,
							objPropertyInfo.GetIndexParameters (),
							CollectionUtility.ToArray (objInstanceDescriptor.Arguments)
						);
						return true;
						#endregion
						#region Method
					case MethodInfo objMethodInfo:
						objOutConstructor = XmlMethodBase.CreateMethodBase<XmlMethodInfo> (
							objContext,
							this,
							objMethodInfo,
							objMethodInfo.GetParameters (),
							CollectionUtility.ToArray (objInstanceDescriptor.Arguments)
						);
						return true;
						#endregion
						#region Constructor
					case ConstructorInfo objConstructorInfo:
						objOutConstructor = XmlConstructorInfo.CreateConstructorInfo (
							objContext,
							this,
							objConstructorInfo.GetParameters (),
							CollectionUtility.ToArray (objInstanceDescriptor.Arguments)
						);
						return true;
						#endregion
						#region default
					// Any other member kind in the descriptor is treated as an error rather than a
					// failed attempt, so it throws instead of returning false.
					default:
						throw new ArgumentException ("Invalid value of InstanceDescriptor.MemberInfo!");
						#endregion
				}

			}
			else
			{
				Type objType = objValue.GetType ();

				if (objType.IsValueType)
				{
					bOutIsComlete = true;
					byte[] data = MarshalUtility.StructToBytes (objValue);

					if (data != null && data.Length > 0)
					{
						objOutConstructor = new XmlMarshalInfo ()
						{
							Data = data
						};
						return true;
					}
					else
					{
						objOutConstructor = null;
						return true;
					}
				}
				else if (objType.GetConstructor (Type.EmptyTypes) != null)
				{
					objOutConstructor = null;
					return true;
				}
			}

			objOutConstructor = null;
			return false;
		}

		/// <summary>
		/// Asks InstanceDescriptorUtility first. Only when that fails are PointF and RectangleF
		/// converted to a descriptor, using the library's own converters and the invariant culture.
		/// </summary>
		private static bool TryGetInstanceDescriptorInternal (ITypeDescriptorContext objTypeDescriptorContext, object objValue, out InstanceDescriptor objOutInstanceDescriptor)
		{
			if (InstanceDescriptorUtility.TryGetInstanceDescriptor (objTypeDescriptorContext, objValue, out objOutInstanceDescriptor))
			{
				return true;
			}

			if (objValue != null)
			{
				TypeConverter objTypeConverter = null;

				if (objValue is PointF)
				{
					objTypeConverter = new Privivan.Drawing.PointFConverter ();
				}
				else if (objValue is RectangleF)
				{
					objTypeConverter = new Privivan.Drawing.RectangleFConverter ();
				}

				if ((objTypeConverter != null) && TypeConverterUtility.TryConvertTo<InstanceDescriptor> (objTypeConverter, CultureInfo.InvariantCulture, objValue, out objOutInstanceDescriptor))
				{
					return true;
				}
			}

			objOutInstanceDescriptor = null;
			return false;
		}

		private static bool ShouldSerializeValueInternal (object objItem, string strPropertyName)
		{
			// Looks for a ShouldSerialize method named after the property, case-insensitively,
			// public or not. Without such a method the property always qualifies.
			MethodInfo objMethodInfo = objItem.GetType ().GetMethod ("ShouldSerialize" + strPropertyName, BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

			return objMethodInfo == null || (bool)objMethodInfo.Invoke (objItem, null);
		}

		private static bool IsPropertyDefaultValueInternal (PropertyDescriptor objProperty, object objValue)
		{
			// Without a DefaultValueAttribute the default is null, so a null property value then
			// counts as default and is skipped.
			object objDefaultValue = (objProperty.Attributes[typeof (DefaultValueAttribute)] as DefaultValueAttribute)?.Value;

			// A default given as the enum's underlying number is converted to the enum first,
			// because a boxed int never Equals a boxed enum. With this step, [DefaultValue(0)] on
			// an enum property matches the member whose value is 0.
			if ((objDefaultValue != null) && objProperty.PropertyType.IsEnum && (objProperty.PropertyType.GetEnumUnderlyingType () == objDefaultValue.GetType ()))
			{
				objDefaultValue = EnumUtility.ConvertToEnum (objProperty.PropertyType, objDefaultValue);
			}

			return object.Equals (objValue, objDefaultValue);
		}

		/// <summary>
		/// Adds a property record to objXmlItem for each property that passes the filters; flatten
		/// descriptors, Hidden visibility, a false ShouldSerialize result and default values are
		/// all skipped. Each value goes back through SerializeValue with a context naming the
		/// owning object and property, so the nested call can see whether the property is
		/// read-only. Exceptions are rethrown with their stack trace kept.
		/// </summary>
		private void SerializePropertiesInternal (IUISerializationContext objContext, object objItem, XmlObject objXmlItem)
		{
			PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties (objItem);

			int intCount = objProperties.Count;

			if (intCount > 0)
			{
				for (int intIndex = 0; intIndex < intCount; intIndex++)
				{
					PropertyDescriptor objProperty = objProperties[intIndex];

					// Check if the property is flatten
					if (!(objProperty is UIFlattenPropertyDescriptor))
					{
						EUISerializationVisibility intPropertyVisibility = ((UISerializablePropertyAttribute)objProperty.Attributes[typeof(UISerializablePropertyAttribute)]).Visibility;

						if (intPropertyVisibility != EUISerializationVisibility.Hidden && ShouldSerializeValueInternal (objItem, objProperty.Name))
						{
							switch (intPropertyVisibility)
							{
							case EUISerializationVisibility.Visible:
							case EUISerializationVisibility.Id:
								// Visible and Id share this path; Id differs only in marking the
								// record with IsObjectId.
								try
								{
									// Check if the property is read-only
									if (objProperty.IsReadOnly)
									{
										// Serializing read-only properties does not make sense because
										// the object model cannot be rebuild by deserialization.
										break;
									}

									// We try to serialize this property...

									object objPropertyValue = objProperty.GetValue (objItem);

									// If the property value equals its default value there is no need
									// to serialize it.
									if (IsPropertyDefaultValueInternal (objProperty, objPropertyValue))
									{
										break;
									}

									XmlObjectProperty objXmlProperty = new XmlObjectProperty ();

									objXmlProperty.PropertyName = objProperty.Name;
									objXmlProperty.Value = SerializeValue (objContext, new DynamicTypeDescriptorContext (objItem, objProperty), intPropertyVisibility, objPropertyValue);
									objXmlProperty.IsObjectId = intPropertyVisibility == EUISerializationVisibility.Id;

									objXmlItem.Properties.Add (objXmlProperty);
								}
								catch (Exception ex)
								{
									throw ExceptionUtility.PreserveStackTrace (ex);
								}

								break;

							// Unlike Visible and Id, Content has no read-only check.
							// SerializeValue receives Content visibility, so the value is written
							// inline with its own properties and never as a reference.
							case EUISerializationVisibility.Content:
								try
								{
									object objPropertyValue = objProperty.GetValue (objItem);

									if (IsPropertyDefaultValueInternal (objProperty, objPropertyValue))
									{
										break;
									}

									// Under Content visibility a null value is skipped, and so is a
									// result whose ShouldWrite is false.
									if (objPropertyValue != null)
									{
										XmlValue objValue = SerializeValue (objContext, new DynamicTypeDescriptorContext (objItem, objProperty), intPropertyVisibility, objPropertyValue);

										if ((objValue != null) && objValue.ShouldWrite)
										{
											XmlObjectProperty objXmlProperty = new XmlObjectProperty ();
											objXmlProperty.PropertyName = objProperty.Name;
											objXmlProperty.Value = objValue;

											objXmlItem.Properties.Add (objXmlProperty);
										}
									}
								}
								catch (Exception ex)
								{
									throw ExceptionUtility.PreserveStackTrace (ex);
								}
								break;
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
