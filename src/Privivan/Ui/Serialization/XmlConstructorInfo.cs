/*
 * Describes in XML how to rebuild an object: by calling a constructor with arguments, reading a
 * static field or static property, calling a static method, copying bytes into a structure, or by
 * a marker that always throws. Each argument is stored as an index into the document's type table
 * plus a serialized value. When writing, SerializeArgumentValuesAndTypes registers each parameter
 * type with EnsureTypeExists and serializes each value. When reading,
 * DeserializeArgumentValuesAndTypes rebuilds parallel value and type lists. CreateInstance then
 * finds the member through reflection using those exact types and invokes it. The ShouldWrite and
 * Specified properties decide which parts are worth writing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Privivan.Collections;
using Privivan.Ui;

namespace Privivan.Ui.Serialization
{
    #region UISerializationContext

    /// <summary>
    /// Passes every service request through to the wrapped provider. It adds no lookup of its own,
    /// so a null provider only fails on the first GetService call.
    /// </summary>
    public class UISerializationContext : IUISerializationContext, IServiceProvider
    {
        public UISerializationContext(IServiceProvider objServiceProvider)
        {
            ServiceProvider = objServiceProvider;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public virtual object GetService(Type objServiceType)
        {
            return ServiceProvider.GetService(objServiceType);
        }
    }

    #endregion

    #region XmlArgumentInfo

    [Serializable]
    [XmlRoot(ElementName = "ar")]
    [XmlType(TypeName = "ar")]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}, Value = {Value}, ParameterTypeIndex = {ParameterTypeIndex}")]
    public class XmlArgumentInfo
    {
        public XmlArgumentInfo()
        {
        }

        /// <summary>
        /// Holds the index that EnsureTypeExists returned for the parameter type. Zero counts as
        /// "not set", so an index of 0 is never written and is read back as 0.
        /// </summary>
        [XmlAttribute(AttributeName = "pt")]
        public Int32 ParameterTypeIndex { get; set; }

        [XmlIgnore()]
        public Boolean ParameterTypeIndexSpecified
        {
            get { return ParameterTypeIndex != 0; }
        }

        /// <summary>
        /// The element name chosen here fixes which XmlValue subclass is written and read back. For
        /// example, an XmlPrimitiveValue appears as "p" and an XmlObjectReference as "o". A
        /// subclass not listed here cannot be stored in this property.
        /// </summary>
        [XmlElement(ElementName = "s", Type = typeof(XmlObject))]
        [XmlElement(ElementName = "a", Type = typeof(XmlArrayObject))]
        [XmlElement(ElementName = "l", Type = typeof(XmlListObject))]
        [XmlElement(ElementName = "z", Type = typeof(XmlSerializableObject))]
        [XmlElement(ElementName = "i", Type = typeof(XmlImageObject))]
        [XmlElement(ElementName = "p", Type = typeof(XmlPrimitiveValue))]
        [XmlElement(ElementName = "o", Type = typeof(XmlObjectReference))]
        [XmlElement(ElementName = "t", Type = typeof(XmlTypeReference))]
        public XmlValue Value { get; set; }

        [XmlIgnore()]
        public Boolean ValueSpecified
        {
            get { return Value != null; }
        }

        [XmlIgnore]
        public virtual Boolean ShouldWrite
        {
            // An argument with type index 0 and a null value reports false.
            get { return ParameterTypeIndexSpecified || ValueSpecified; }
        }
    }

    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}, Count={Count}")]
    public class XmlArgumentInfoCollection : List<XmlArgumentInfo>
    {
        public XmlArgumentInfoCollection()
        {
        }

        public XmlArgumentInfoCollection(Int32 intCapacity)
            : base(intCapacity)
        {
        }

        /// <summary>
        /// True as soon as one argument reports ShouldWrite. An empty collection gives false.
        /// </summary>
        [XmlIgnore]
        public Boolean ShouldWrite
        {
            get
            {
                for (Int32 intIndex = 0; intIndex < Count; intIndex++)
                {
                    if (this[intIndex].ShouldWrite)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }

    #endregion

    #region XmlConstructorBase

    [Serializable]
    [XmlRoot(ElementName = "cb")]
    [XmlType(TypeName = "cb")]
    [XmlInclude(typeof(XmlMarshalInfo))]
    [XmlInclude(typeof(XmlMemberInfo))]
    [XmlInclude(typeof(XmlMissingConstructorInfo))]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}")]
    public abstract class XmlConstructorBase
    {
        [XmlIgnore]
        public abstract Boolean ShouldWrite { get; }

        public abstract object CreateInstance(XmlUIObjectDocument objDocument, IUISerializationContext objContext, Type objInstanceType);

        protected XmlConstructorBase()
        {
        }

        /// <summary>
        /// Walks arrParameters and reads arrValues by the same index, so arrValues needs at least
        /// as many items as there are parameters. Items are appended and the target collection is
        /// never cleared. For example, parameters (Int32 a, String b) with values (5, "x") add two
        /// entries, each holding the type index and the serialized value.
        /// </summary>
        protected static void SerializeArgumentValuesAndTypes(IUISerializationContext objContext, XmlUIObjectDocument objDocument, ParameterInfo[] arrParameters, object[] arrValues, XmlArgumentInfoCollection objXmlArguments)
        {
            for (Int32 intIndex = 0; intIndex < arrParameters.Length; intIndex++)
            {
                Type objParameterType = arrParameters[intIndex].ParameterType;

                objXmlArguments.Add(new XmlArgumentInfo
                                    {
                                        ParameterTypeIndex = objDocument.EnsureTypeExists(objParameterType),
                                        Value = objDocument.SerializeValue(objContext, null, EUISerializationVisibility.Visible, arrValues[intIndex])
                                    });
            }
        }

        /// <summary>
        /// Builds the two output lists in the same order, so position i of both lists describes
        /// argument i. They are sized up front to the argument count.
        /// </summary>
        protected static void DeserializeArgumentValuesAndTypes(IUISerializationContext objContext, XmlUIObjectDocument objDocument, XmlArgumentInfoCollection objXmlArguments, out ObjectList objOutArgumentValues, out TypeList objOutArgumentTypes)
        {
            objOutArgumentValues = new ObjectList(objXmlArguments.Count);
            objOutArgumentTypes = new TypeList(objXmlArguments.Count);

            for (Int32 intIndex = 0; intIndex < objXmlArguments.Count; intIndex++)
            {
                XmlArgumentInfo objXmlArgInfo = objXmlArguments[intIndex];

                // An argument with no stored value becomes null. Other values are resolved
                // ByReference.
                object objValue = (objXmlArgInfo.Value == null ? null : objXmlArgInfo.Value.Deserialize(objDocument, objContext, EUISerializationAssignment.ByReference));
                objOutArgumentValues.Add(objValue);

                Type objArgType = objDocument.GetTypeFromAssembly(objXmlArgInfo.ParameterTypeIndex);
                objOutArgumentTypes.Add(objArgType);
            }
        }
    }
    #endregion

    #region XmlConstructorInfo

    [Serializable]
    [XmlRoot(ElementName = "ci")]
    [XmlType(TypeName = "ci")]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}, Arguments.Count = {Arguments.Count}")]
    public sealed class XmlConstructorInfo : XmlConstructorBase
    {
        private XmlArgumentInfoCollection m_objArguments;

        public XmlConstructorInfo()
        {
        }

        [XmlArray(ElementName = "a"), XmlArrayItem(typeof(XmlArgumentInfo))]
        public XmlArgumentInfoCollection Arguments
        {
            get
            {
                // Created on first access, so Arguments never returns null and the serializer can
                // add items read from XML into it.
                if (m_objArguments == null)
                {
                    m_objArguments = new XmlArgumentInfoCollection();
                }

                return m_objArguments;
            }
        }

        [XmlIgnore()]
        public Boolean ArgumentsSpecified
        {
            // Reads the field and not the property, so checking it does not create an empty
            // collection.
            get { return m_objArguments != null && m_objArguments.Count > 0; }
        }

        [XmlIgnore()]
        public override Boolean ShouldWrite
        {
            get { return ArgumentsSpecified; }
        }

        public static XmlConstructorInfo CreateConstructorInfo(IUISerializationContext objContext, XmlUIObjectDocument objDocument, ParameterInfo[] arrParameters, object[] arrValues)
        {
            XmlConstructorInfo objXmlConstructor = new XmlConstructorInfo();
            SerializeArgumentValuesAndTypes(objContext, objDocument, arrParameters, arrValues, objXmlConstructor.Arguments);

            return objXmlConstructor;
        }

        public sealed override object CreateInstance(XmlUIObjectDocument objDocument, IUISerializationContext objContext, Type objInstanceType)
        {
            ObjectList objArgumentValues;
            TypeList objArgumentTypes;
            DeserializeArgumentValuesAndTypes(objContext, objDocument, Arguments, out objArgumentValues, out objArgumentTypes);

            // Looks up public and non-public instance constructors that match the stored types
            // exactly. With no arguments, the empty type array selects the parameterless
            // constructor.
            ConstructorInfo objConstructorInfo = objInstanceType.GetConstructor(
    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, (Binder)null, objArgumentTypes.ToArray(),
                                                                                 (ParameterModifier[])null);

            if (objConstructorInfo == null)
            {
                throw new ArgumentException("Unable to get constructor of type '" + objInstanceType.FullName + "'!");
            }

            // Exceptions thrown inside the constructor reach the caller wrapped in a
            // TargetInvocationException, as reflection Invoke does.
            return objConstructorInfo.Invoke(objArgumentValues.ToArray());
        }
    }
    #endregion


    #region XmlFieldInfo

    [Serializable]
    [XmlRoot(ElementName = "fi")]
    [XmlType(TypeName = "fi")]
    public sealed class XmlFieldInfo : XmlMemberInfo
    {
        public XmlFieldInfo()
        {
        }

        /// <summary>
        /// Ignores objInstanceType. The object comes from a static field, named by Name, on the
        /// type that DeclaringTypeIndex resolves to.
        /// </summary>
        public override object CreateInstance(XmlUIObjectDocument objDocument, IUISerializationContext objContext, Type objInstanceType)
        {
            Type objDeclaringType = objDocument.GetTypeFromAssembly(DeclaringTypeIndex);

            // Only static fields are searched, so an instance field of the same name causes the
            // exception below.
            FieldInfo objFieldInfo = objDeclaringType.GetField(Name,
    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);

            if (objFieldInfo == null)
            {
                throw new ArgumentException("Unable to get the field '" + Name + "' of type '" + objDeclaringType.FullName + "'!");
            }

            return objFieldInfo.GetValue(null);
        }
    }
    #endregion

    #region XmlMarshalInfo

    [Serializable]
    [XmlRoot(ElementName = "mai")]
    [XmlType(TypeName = "mai")]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}, Data.Length = {Data.Length}")]
    public sealed class XmlMarshalInfo : XmlConstructorBase
    {
        public XmlMarshalInfo()
        {
        }

        [XmlElement(ElementName = "d")]
        public Byte[] Data { get; set; }

        [XmlIgnore()]
        public Boolean DataSpecified
        {
            // A null or zero-length array both count as no data, and then the element is not
            // written.
            get { return Data != null && Data.Length != 0; }
        }

        [XmlIgnore()]
        public override Boolean ShouldWrite
        {
            get { return DataSpecified; }
        }

        public override object CreateInstance(XmlUIObjectDocument objDocument, IUISerializationContext objContext, Type objInstanceType)
        {
            if (DataSpecified)
            {
                // Pins the byte array so its address stays fixed while PtrToStructure copies from
                // it into a new instance of objInstanceType. Data must hold at least the
                // marshalled size of that type.
                System.Runtime.InteropServices.GCHandle objGCHandle = System.Runtime.InteropServices.GCHandle.Alloc(Data, System.Runtime.InteropServices.GCHandleType.Pinned);

                try
                {
                    return System.Runtime.InteropServices.Marshal.PtrToStructure(objGCHandle.AddrOfPinnedObject(), objInstanceType);
                }
                finally
                {
                    // The finally block releases the pin whether the copy succeeds or throws.
                    if (objGCHandle.IsAllocated)
                    {
                        objGCHandle.Free();
                    }
                }
            }
            else
            {
                // With no bytes stored, the instance comes from the type's parameterless
                // constructor.
                return Activator.CreateInstance(objInstanceType);
            }
        }
    }
    #endregion

    #region XmlMemberInfo

    [Serializable]
    [XmlRoot(ElementName = "mei")]
    [XmlType(TypeName = "mei")]
    [XmlInclude(typeof(XmlMethodBase))]
    [XmlInclude(typeof(XmlFieldInfo))]
    [XmlInclude(typeof(XmlPropertyInfo))]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}, Name = {Name}, DeclaringTypeIndex = {DeclaringTypeIndex}")]
    public abstract class XmlMemberInfo : XmlConstructorBase
    {
        protected XmlMemberInfo()
        {
        }

        [XmlAttribute(AttributeName = "name")]
        public String Name { get; set; }

        /// <summary>
        /// An empty Name counts as unset, just like null.
        /// </summary>
        [XmlIgnore()]
        public Boolean NameSpecified
        {
            get { return !String.IsNullOrEmpty(Name); }
        }

        [XmlAttribute(AttributeName = "type")]
        public Int32 DeclaringTypeIndex { get; set; }

        [XmlIgnore()]
        public Boolean DeclaringTypeIndexSpecified
        {
            get { return DeclaringTypeIndex != 0; }
        }

        [XmlIgnore()]
        public override Boolean ShouldWrite
        {
            // Only the declaring type index decides this; a member with a name but type index 0
            // reports false.
            get { return DeclaringTypeIndexSpecified; }
        }
    }

    [Serializable]
    [XmlRoot(ElementName = "mb")]
    [XmlType(TypeName = "mb")]
    [XmlInclude(typeof(XmlConstructorInfo))]
    [XmlInclude(typeof(XmlMethodInfo))]
    [System.Diagnostics.DebuggerDisplay("{GetType().Name}, Name = {Name}, DeclaringType = {DeclaringType}, Arguments.Count={Arguments.Count}")]
    public abstract class XmlMethodBase : XmlMemberInfo
    {
        private XmlArgumentInfoCollection m_objArguments;

        public XmlMethodBase()
        {
        }

        [XmlArray(ElementName = "arguments"), XmlArrayItem(typeof(XmlArgumentInfo))]
        public XmlArgumentInfoCollection Arguments
        {
            get
            {
                if (m_objArguments == null)
                {
                    m_objArguments = new XmlArgumentInfoCollection();
                }

                return m_objArguments;
            }
        }

        [XmlIgnore()]
        public Boolean ArgumentsSpecified
        {
            get { return m_objArguments != null && m_objArguments.Count > 0; }
        }

        [XmlIgnore()]
        public override Boolean ShouldWrite
        {
            // A method is written when it has either a declaring type or at least one argument.
            get { return base.ShouldWrite || ArgumentsSpecified; }
        }

        /// <summary>
        /// Ignores objInstanceType. It resolves the arguments and the declaring type, then hands
        /// the lookup and the call to the subclass overload.
        /// </summary>
        public sealed override object CreateInstance(XmlUIObjectDocument objDocument, IUISerializationContext objContext, Type objInstanceType)
        {
            ObjectList objArgumentValues;
            TypeList objArgumentTypes;
            DeserializeArgumentValuesAndTypes(objContext, objDocument, Arguments, out objArgumentValues, out objArgumentTypes);

            Type objDeclaringType = objDocument.GetTypeFromAssembly(DeclaringTypeIndex);

            return CreateInstance(objDeclaringType, objArgumentTypes.ToArray(), objArgumentValues.ToArray());
        }

        public abstract object CreateInstance(Type objDeclaringType, Type[] arrTypes, object[] arrValues);

        /// <summary>
        /// The new() constraint lets one helper build any concrete subclass. It stores the member's
        /// declaring type index and name, then appends one argument per parameter in order.
        /// </summary>
        public static TXmlMethodBase CreateMethodBase<TXmlMethodBase>(IUISerializationContext objContext, XmlUIObjectDocument objDocument, MemberInfo objMemberInfo, ParameterInfo[] arrParameters, object[] arrValues) where TXmlMethodBase : XmlMethodBase, new()
        {
            TXmlMethodBase objXmlMethodBase = new TXmlMethodBase
                                              {
                                                  DeclaringTypeIndex = objDocument.EnsureTypeExists(objMemberInfo.DeclaringType),
                                                  Name = objMemberInfo.Name
                                              };

            SerializeArgumentValuesAndTypes(objContext, objDocument, arrParameters, arrValues, objXmlMethodBase.Arguments);

            return objXmlMethodBase;
        }
    }

    [Serializable]
    [XmlRoot(ElementName = "mti")]
	[XmlType(TypeName = "mti")]
	public sealed class XmlMethodInfo : XmlMethodBase
	{
        public XmlMethodInfo()
        {
        }

        /// <summary>
        /// Picks a static method by name and exact parameter types, so overloads are told apart by
        /// arrTypes. The method's return value becomes the rebuilt object.
        /// </summary>
        public override object CreateInstance(Type objDeclaringType, Type[] arrTypes, object[] arrValues)
        {
            MethodInfo objMethodInfo = objDeclaringType.GetMethod(Name,
    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, (Binder)null,
                                                                  arrTypes, (ParameterModifier[])null);

            if (objMethodInfo == null)
            {
                throw new ArgumentException("Unable to get the method '" + Name + "' of type '" + objDeclaringType.FullName + "'!");
            }

            // A null target is passed because only static methods are looked up.
            return objMethodInfo.Invoke(null, arrValues);
        }
	}
    #endregion

    #region XmlMissingConstructorInfo

    [Serializable]
    [XmlRoot(ElementName = "mic")]
    [XmlType(TypeName = "mic")]
    public sealed class XmlMissingConstructorInfo : XmlConstructorBase
    {
        public XmlMissingConstructorInfo()
        {
        }

        /// <summary>
        /// Always true, so this marker is written even though it carries no data.
        /// </summary>
        [XmlIgnore]
        public override Boolean ShouldWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Always throws. Reading this marker means the type could not be recreated.
        /// </summary>
        public override object CreateInstance(XmlUIObjectDocument objDocument, IUISerializationContext objContext, Type objInstanceType)
        {
            throw new ArgumentException("Missing constructor for type '" + objInstanceType.FullName + "'!");
        }
    }
    #endregion

    #region XmlPropertyInfo

    [Serializable]
    [XmlRoot(ElementName = "pi")]
    [XmlType(TypeName = "pi")]
    public sealed class XmlPropertyInfo : XmlMethodBase
    {
        public XmlPropertyInfo()
        {
        }

        /// <summary>
        /// arrTypes are the types of the property's index parameters, and the null return type
        /// accepts any property type. With no arguments, a plain static property is found.
        /// </summary>
        public override object CreateInstance(Type objDeclaringType, Type[] arrTypes, object[] arrValues)
        {
            PropertyInfo objPropertyInfo = objDeclaringType.GetProperty(Name,
    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, (Binder)null, (Type)null,
                                                                        arrTypes, (ParameterModifier[])null);

            if (objPropertyInfo == null)
            {
                throw new ArgumentException("Unable to get the property '" + Name + "' of type '" + objDeclaringType.FullName + "'!");
            }

            // The stored argument values are passed as index values to a static getter, so no
            // target object is needed.
            return objPropertyInfo.GetValue(null, arrValues);
        }
    }
    #endregion
}
