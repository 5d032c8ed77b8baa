#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Text;
using Privivan;
using Privivan.ComponentModel;
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Globalization;
using Privivan.Ui;

#endregion Using Directives

namespace Privivan.Reflection
{
	#region DynamicProperty Class

	/// <summary>
	/// Represents a property of a dynamic object.
	/// </summary>
	[Serializable]
	public class DynamicProperty : DisposableObject, INamedListBaseItem
	{
		#region Class Member Declarations

		/// <summary>
		/// The identifier is not serialized and is allocated again on first use after
		/// deserialization.
		/// </summary>
		[NonSerialized]
		private long? m_lngUniqueId;
		[NonSerialized]
		private readonly object m_objLock = new object();
		private bool m_bIsDefaultProperty;
		private bool m_bIsReadOnly;
		private bool m_bIsPassword;
		private bool m_bIsBrowsable = true;
		private bool m_bIsLocalizable;
		private bool m_bIsMergable = true;
		private bool m_bIsRequired;
		private bool m_bAllowUndo = true;
		private bool m_bAllowTrackChanges = true;
		private bool m_bLimitValueToStandardValues = true;
		private string m_strName;
		private string m_strDisplayName;
		private string m_strDescription;
		private string m_strCategory;
		private EditorCollection m_objEditors;
		private Type m_objConverterType;
		private ETypeConverterStyle m_intConverterStyle;
		private TypeConverter m_objCachedConverter;
		/// <summary>
		/// The default matches the framework default, so no attribute is emitted until this is
		/// changed.
		/// </summary>
		private DesignerSerializationVisibility m_intSerializationVisibility = DesignerSerializationVisibilityAttribute.Default.Visibility;
		private RefreshProperties m_intRefreshProperties = RefreshPropertiesAttribute.Default.RefreshProperties;
		private DynamicPropertyDescriptor m_objDescriptor;
		private object m_objDefaultValue;
		private Type m_objPropertyType = typeof(Object);
		/// <summary>
		/// The default comes from PropertyOrderAttribute.Default, so GetAttributes emits an order
		/// attribute only after an explicit change.
		/// </summary>
		private int m_intOrder = ((OrderAttribute)PropertyOrderAttribute.Default).Order;
		private bool m_bUseStandardValues;
		private DynamicPropertyAttributeCollection m_colCustomAttributes;
		private bool m_bSupportsPropertyDescriptor = true;

		#endregion // Class Member Declarations
		#region Constructors

		/// <summary>
		/// Constructs a new dynamic property.
		/// </summary>
		public DynamicProperty()
		{
		}

		#endregion // Constructors
		#region Custom

		/// <summary>
		/// Gets the lock object.
		/// </summary>
		protected object Lock
		{
			get
			{
				return m_objLock;
			}
		}

		/// <summary>
		/// Gets a unique identifier for this property.
		/// </summary>
		[Browsable(false)]
		public long UniqueId
		{
			get
			{
				// The identifier is allocated lazily. It is not serialized, so a deserialized copy
				// gets a new identifier on first use and no longer equals the original.
				if (m_lngUniqueId == null)
				{
					m_lngUniqueId = ObjectFactory.GetUniqueId(this);
				}
				return m_lngUniqueId.Value;
			}
		}

		/// <summary>
		/// Gets the custom attributes that will be added to the <see cref="PropertyDescriptor"/> of this property.
		/// </summary>
		public DynamicPropertyAttributeCollection CustomAttributes
		{
			get
			{
				if (m_colCustomAttributes == null)
				{
					m_colCustomAttributes = new DynamicPropertyAttributeCollection();
				}
				return m_colCustomAttributes;
			}
		}

		/// <summary>
		/// Gets or sets whether this property is the default property.
		/// </summary>
		public virtual bool IsDefaultProperty
		{
			get
			{
				return m_bIsDefaultProperty;
			}
			set
			{
				m_bIsDefaultProperty = value;
			}
		}

		/// <summary>
		/// Gets or sets whether this property is read-only.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return m_bIsReadOnly;
			}
			set
			{
				if (value != m_bIsReadOnly)
				{
					m_bIsReadOnly = value;
					// ReadOnlyAttribute is built into the descriptor, so a change must drop the
					// cached one.
					ClearPropertyDescriptor();
				}
			}
		}

		/// <summary>
		/// Gets or sets if there is a property descriptor supporting for this property.
		/// </summary>
		public virtual bool SupportsPropertyDescriptor
		{
			get
			{
				return m_bSupportsPropertyDescriptor;
			}
			set
			{
				m_bSupportsPropertyDescriptor = value;
			}
		}

		/// <summary>
		/// Gets or sets whether this property is a password property.
		/// </summary>
		public virtual bool IsPassword
		{
			get
			{
				return m_bIsPassword;
			}
			set
			{
				m_bIsPassword = value;
			}
		}

		/// <summary>
		/// Gets or sets if it is possible to add this property to undo if it changes.
		/// </summary>
		public virtual bool AllowUndo
		{
			get
			{
				return m_bAllowUndo;
			}
			set
			{
				if (value != m_bAllowUndo)
				{
					m_bAllowUndo = value;
					// AllowUndoAttribute is built into the descriptor, so the cache is dropped.
					ClearPropertyDescriptor();
				}
			}
		}

		/// <summary>
		/// Gets or sets if this property makes the object be dirty when set.
		/// </summary>
		public virtual bool AllowTrackChanges
		{
			get
			{
				return m_bAllowTrackChanges;
			}
			set
			{
				if (value != m_bAllowTrackChanges)
				{
					m_bAllowTrackChanges = value;
					// AllowTrackChangesAttribute is built into the descriptor, so the cache is
					// dropped.
					ClearPropertyDescriptor();
				}
			}
		}

		/// <summary>
		/// Gets or sets the property values that cause the components hosted by the PropertyGrid to refresh.
		/// </summary>
		public virtual RefreshProperties RefreshProperties
		{
			get
			{
				return m_intRefreshProperties;
			}
			set
			{
				m_intRefreshProperties = value;
			}
		}

		/// <summary>
		/// Gets or sets the order value that sets the property sequence in a PropertyGrid control.
		/// </summary>
		public virtual int Order
		{
			get
			{
				return m_intOrder;
			}
			set
			{
				m_intOrder = value;
			}
		}

		/// <summary>
		/// Gets or sets the whether localized versions of data need to be created for this property.
		/// </summary>
		public virtual bool IsLocalizable
		{
			get
			{
				return m_bIsLocalizable;
			}
			set
			{
				m_bIsLocalizable = value;
			}
		}

		/// <summary>
		/// Gets or sets whether this property can merge from another object to the object that has the property.
		/// </summary>
		public virtual bool IsMergable
		{
			get
			{
				return m_bIsMergable;
			}
			set
			{
				m_bIsMergable = value;
			}
		}

		/// <summary>
		/// Gets or sets if this property is required while saving an object to the database
		/// </summary>
		public virtual bool IsRequired
		{
			get { return m_bIsRequired; }
			set { m_bIsRequired = value; }
		}

		/// <summary>
		/// Gets or sets whether the value of the parameter is to be instantiated as a separate object.
		/// </summary>
		public DesignerSerializationVisibility SerializationVisibility
		{
			get { return m_intSerializationVisibility; }
			set { m_intSerializationVisibility = value; }
		}

		/// <summary>
		/// Gets or sets whether this property appears in the editor.
		/// </summary>
		public virtual bool IsBrowsable
		{
			get
			{
				return m_bIsBrowsable;
			}
			set
			{
				m_bIsBrowsable = value;
			}
		}

		/// <summary>
		/// Returns whether this property appears in the editor.
		/// </summary>
		protected virtual bool IsBrowsableCore(DynamicObject objComponent)
		{
			// The base implementation ignores the component. Overrides can decide browsability per
			// object.
			return IsBrowsable;
		}

		/// <summary>
		/// Creates a new instance of this property's editor.
		/// </summary>
		/// <returns></returns>
		public object CreateEditor()
		{
			// This needs at least one registered editor.
			return CreateEditor(0);
		}

		/// <summary>
		/// Creates a new instance of this property's editor.
		/// </summary>
		/// <returns></returns>
		public object CreateEditor(int intIndex)
		{
			return Editors[intIndex].CreateEditorInstance();
		}

		/// <summary>
		/// Gets or sets this property's editors.
		/// </summary>
		public Type Editor
		{
			get
			{
				// This returns null when no editor is registered.
				return (Editors.Count > 0)
					? Editors[0].EditorType
					: null;
			}
			set
			{
				// Setting replaces every editor with a single editor based on UITypeEditor.
				Editors.Clear();
				Editors.Add(value, typeof(UITypeEditor));
			}
		}

		/// <summary>
		/// Gets the collection of editors.
		/// </summary>
		public EditorCollection Editors
		{
			get
			{
				if (m_objEditors == null)
				{
					m_objEditors = new EditorCollection();
				}
				return m_objEditors;
			}
		}

		/// <summary>
		/// Ensure that the name of this property is valid.
		/// </summary>
		public void EnsureUniqueName()
		{
			// A name is generated only when Name is null or empty. For example, UniqueId 42 gives
			// "p42". Assigning it raises NameChanging and NameChanged.
			if (String.IsNullOrEmpty(Name))
			{
				StringBuilder objName = new StringBuilder(10);
				objName.Append("p");
				objName.Append(UniqueId);
				this.Name = objName.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the name of this property.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				// Events fire only on an actual change. NameChanging runs before the field is
				// updated, so handlers still see the old name.
				if (value != m_strName)
				{
					OnNameChanging(EventArgs.Empty);
					m_strName = value;
					OnNameChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Returns the full name of this property.
		/// </summary>
		public virtual string GetFullName(DynamicObject objComponent)
		{
			// This may assign a generated name as a side effect. With a component whose ToString
			// gives "Customer" and Name "City", the result is "[Customer].[City]".
			EnsureUniqueName();
			StringBuilder objFullName = new StringBuilder();
			objFullName.Append("[");
			objFullName.Append(objComponent.ToString());
			objFullName.Append("].[");
			objFullName.Append(this.Name);
			objFullName.Append("]");
			return objFullName.ToString();
		}

		/// <summary>
		/// Returns the full display name of this property.
		/// </summary>
		public virtual string GetFullDisplayName(DynamicObject objComponent)
		{
			EnsureUniqueName();
			StringBuilder objFullDisplayName = new StringBuilder();
			objFullDisplayName.Append("[");
			objFullDisplayName.Append(objComponent.ToString());
			objFullDisplayName.Append("].[");
			objFullDisplayName.Append(this.Name);
			objFullDisplayName.Append("]");
			// The display name is appended only when set. For example, "[Customer].[City] (Town)".
			string strDisplayName = this.DisplayName;
			if (!String.IsNullOrEmpty(strDisplayName))
			{
				objFullDisplayName.Append(" (");
				objFullDisplayName.Append(strDisplayName);
				objFullDisplayName.Append(")");
			}
			return objFullDisplayName.ToString();
		}

		/// <summary>
		/// Called when the name of the property is about to change.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnNameChanging(EventArgs e)
		{
			if (NameChanging != null)
			{
				NameChanging(this, e);
			}
		}

		/// <summary>
		/// Called when the name of the property changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnNameChanged(EventArgs e)
		{
			if (NameChanged != null)
			{
				NameChanged(this, e);
			}
		}

		/// <summary>
		/// Fired when the name is about to change.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler NameChanging;
		/// <summary>
		/// Fired when the name changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler NameChanged;

		/// <summary>
		/// Gets or sets the display name of the property.
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				return m_strDisplayName;
			}
			set
			{
				m_strDisplayName = value;
			}
		}

		/// <summary>
		/// Gets or sets the description of the property.
		/// </summary>
		public virtual string Description
		{
			get
			{
				return m_strDescription;
			}
			set
			{
				m_strDescription = value;
			}
		}

		/// <summary>
		/// Gets or sets the category of the property.
		/// </summary>
		public virtual string Category
		{
			get
			{
				return m_strCategory;
			}
			set
			{
				m_strCategory = value;
			}
		}

		/// <summary>
		/// Gets or sets the converter type of this property.
		/// </summary>
		public virtual Type Converter
		{
			get
			{
				return m_objConverterType;
			}
			set
			{
				if (value != m_objConverterType)
				{
					m_objConverterType = value;
					m_objCachedConverter = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the converter style of this property.
		/// </summary>
		public virtual ETypeConverterStyle ConverterStyle
		{
			get
			{
				return m_intConverterStyle;
			}
			set
			{
				if (value != m_intConverterStyle)
				{
					m_intConverterStyle = value;
					m_objCachedConverter = null;
				}
			}
		}

		/// <summary>
		/// Returns the converter type of this property.
		/// </summary>
		private Type GetConverterType()
		{
			// In Custom style this returns Converter as is, which may be null.
			if (this.ConverterStyle == ETypeConverterStyle.Custom)
			{
				return this.Converter;
			}
			// Unless the style is Custom, the Converter property is ignored and the converter
			// comes from the TypeConverterAttribute on the property type. Type.GetType is called
			// without throwing and ignoring case, so an unresolvable type name yields null.
			TypeConverterAttribute objAttribute = (TypeConverterAttribute) TypeDescriptor.GetAttributes(m_objPropertyType)[typeof(TypeConverterAttribute)];
			if ((objAttribute != null) && (!objAttribute.IsDefaultAttribute()))
			{
				String strTypeName = objAttribute.ConverterTypeName;
				if (!String.IsNullOrEmpty(strTypeName))
				{
					return Type.GetType(strTypeName, false, true);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns an instance of the converter type used for this property.
		/// </summary>
		public TypeConverter GetConverterInstance()
		{
			// A null converter is never cached, so the lookup repeats on each call until a
			// converter is found. The Converter, ConverterStyle and PropertyType setters reset
			// this cache.
			if (m_objCachedConverter == null)
			{
				m_objCachedConverter = CreateConverterInstance();
			}
			return m_objCachedConverter;
		}

		/// <summary>
		/// Create an instance of the converter type used for this property.
		/// </summary>
		public TypeConverter CreateConverterInstance()
        {
            Type objPropertyType = this.GetConverterType();
            if (objPropertyType != null)
            {
                return CreateConverterInstance(objPropertyType, this.PropertyType);
            }
            return null;
        }

		/// <summary>
		/// Creates a new instance of the supplied converter type.
		/// </summary>
		public static TypeConverter CreateConverterInstance(Type objConverterType, Type objPropertyType)
		{
			object objInstance = null;
			Type[] arrConstructorTypes = new Type[] { typeof(Type) };
			// A constructor taking a Type is preferred, as converters such as EnumConverter need
			// the property type. Otherwise a public parameterless instance constructor is used. A
			// non-TypeConverter instance makes the cast throw InvalidCastException.
			ConstructorInfo objConstructorInfo = objConverterType.GetConstructor(arrConstructorTypes);
			if (objConstructorInfo != null)
			{
				objInstance = TypeDescriptor.CreateInstance(null, objConverterType, arrConstructorTypes, new object[] {objPropertyType});
			}
			else
			{
				objInstance = ObjectFactory.CreateInstance(objConverterType, BindingFlags.Public | BindingFlags.Instance);
			}
			return (TypeConverter) objInstance;
		}

		/// <summary>
		/// Gets or sets the default value of this property.
		/// </summary>
		public virtual object DefaultValue
		{
			get
			{
				return m_objDefaultValue;
			}
			set
			{
				m_objDefaultValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the property.
		/// </summary>
		public virtual Type PropertyType
		{
			get
			{
				return m_objPropertyType;
			}
			set
			{
				m_objPropertyType = value;
				m_objCachedConverter = null;
			}
		}

		/// <summary>
		/// Clears the cached property descriptor.
		/// </summary>
		protected void ClearPropertyDescriptor()
		{
			m_objDescriptor = null;
		}

		/// <summary>
		/// Returns a cached instance of the property descriptor.
		/// </summary>
		public PropertyDescriptor GetPropertyDescriptor()
		{
			// The cached descriptor is rebuilt when it is missing, or when its read-only flag or
			// type no longer match this property. A PropertyType change is caught here because its
			// setter does not clear the cache.
			if (m_objDescriptor == null || 
				m_objDescriptor.IsReadOnly != IsReadOnly || 
				m_objDescriptor.PropertyType != this.PropertyType)
			{
				Attribute[] arrAttributes = GetAttributes();
				// The descriptor is named after this property's Name and keyed by UniqueId.
				string strCategory = Name;
				m_objDescriptor = CreatePropertyDescriptor(strCategory, UniqueId, IsReadOnly, PropertyType, arrAttributes);
			}
			return m_objDescriptor;
		}
		/// <summary>
		/// Creates a new DynamicPropertyDescriptor.
		/// </summary>
		protected virtual DynamicPropertyDescriptor CreatePropertyDescriptor(String strName, long lngUnique, bool bIsReadOnly, Type objPropertyType, Attribute[] arrAttributes)
		{
            return new DynamicPropertyDescriptor(strName, lngUnique, bIsReadOnly, objPropertyType, arrAttributes);
		}

		/// <summary>
		/// Returns the collection of attributes describing this property.
		/// </summary>
		/// <returns></returns>
		public virtual Attribute[] GetAttributes()
		{
			// Attributes are gathered in priority order: explicit settings first, then editors,
			// then CustomAttributes, then attributes declared on PropertyType. AttributeExists
			// skips a type already in the list, so an earlier entry wins. For example, a Category
			// set here beats a CategoryAttribute in CustomAttributes, which beats one on the
			// property type.
			List<Attribute> objAttributeList = new List<Attribute>();
			if ((!String.IsNullOrEmpty(this.DisplayName)) && !AttributeExists(typeof(DisplayNameAttribute), objAttributeList))
			{
				objAttributeList.Add(new DisplayNameAttribute(this.DisplayName));
			}
			if ((!String.IsNullOrEmpty(this.Description)) && !AttributeExists(typeof(DescriptionAttribute), objAttributeList))
			{
				objAttributeList.Add(new DescriptionAttribute(this.Description));
			}
			// Flags are emitted only when they differ from the framework default. An absent
			// attribute must therefore mean the default value.
			if ((IsReadOnly != ReadOnlyAttribute.Default.IsReadOnly) && !AttributeExists(typeof(ReadOnlyAttribute), objAttributeList))
			{
				objAttributeList.Add(new ReadOnlyAttribute(IsReadOnly));
			}
			if ((SerializationVisibility != DesignerSerializationVisibilityAttribute.Default.Visibility) && !AttributeExists(typeof(DesignerSerializationVisibilityAttribute), objAttributeList))
			{
				objAttributeList.Add(new DesignerSerializationVisibilityAttribute(SerializationVisibility));
			}
			if ((IsBrowsable != BrowsableAttribute.Default.Browsable) && !AttributeExists(typeof(BrowsableAttribute), objAttributeList))
			{
				objAttributeList.Add(new BrowsableAttribute(IsBrowsable));
			}
			if ((IsPassword != PasswordPropertyTextAttribute.Default.Password) && !AttributeExists(typeof(PasswordPropertyTextAttribute), objAttributeList))
			{
				objAttributeList.Add(new PasswordPropertyTextAttribute(IsPassword));
			}
			if ((AllowUndo != Privivan.Ui.AllowUndoAttribute.Default.AllowUndo) && !AttributeExists(typeof(Privivan.Ui.AllowUndoAttribute), objAttributeList))
			{
				objAttributeList.Add(new Privivan.Ui.AllowUndoAttribute(AllowUndo));
			}
			if ((AllowTrackChanges != Privivan.Ui.AllowTrackChangesAttribute.Default.AllowTrackChanges) && !AttributeExists(typeof(Privivan.Ui.AllowTrackChangesAttribute), objAttributeList))
			{
				objAttributeList.Add(new Privivan.Ui.AllowTrackChangesAttribute(AllowTrackChanges));
			}
			if ((RefreshProperties != RefreshPropertiesAttribute.Default.RefreshProperties) && !AttributeExists(typeof(RefreshPropertiesAttribute), objAttributeList))
			{
				objAttributeList.Add(new RefreshPropertiesAttribute(RefreshProperties));
			}
			if ((Order != ((OrderAttribute)PropertyOrderAttribute.Default).Order) && !AttributeExists(typeof(PropertyOrderAttribute), objAttributeList))
			{
				objAttributeList.Add(new PropertyOrderAttribute(Order));
			}
			if ((IsLocalizable != LocalizableAttribute.Default.IsLocalizable) && !AttributeExists(typeof(LocalizableAttribute), objAttributeList))
			{
				objAttributeList.Add(new LocalizableAttribute(IsLocalizable));
			}
			if ((IsMergable != MergablePropertyAttribute.Default.AllowMerge) && !AttributeExists(typeof(MergablePropertyAttribute), objAttributeList))
			{
				objAttributeList.Add(new MergablePropertyAttribute(IsMergable));
			}
			if ((IsRequired != Privivan.ComponentModel.RequiredAttribute.Default.IsRequired) && !AttributeExists(typeof(Privivan.ComponentModel.RequiredAttribute), objAttributeList))
			{
				objAttributeList.Add(new Privivan.ComponentModel.RequiredAttribute(IsRequired));
			}
			if ((!String.IsNullOrEmpty(this.Category)) && !AttributeExists(typeof(CategoryAttribute), objAttributeList))
			{
				objAttributeList.Add(new CategoryAttribute(this.Category));
			}
			// A null DefaultValue emits no DefaultValueAttribute, so a null default cannot be told
			// apart from having no default.
			if ((this.DefaultValue != null) && !AttributeExists(typeof(DefaultValueAttribute), objAttributeList))
			{
				objAttributeList.Add(new DefaultValueAttribute(this.DefaultValue));
			}
			Type objConverterType = GetConverterType();
			if ((objConverterType != null) && !AttributeExists(typeof(TypeConverterAttribute), objAttributeList))
			{
				objAttributeList.Add(new TypeConverterAttribute(objConverterType));
			}
			// Editors bypass the duplicate check, and each pair yields both an EditorAttribute and
			// an EditorExAttribute.
			foreach (EditorBasePair objEditor in this.Editors)
			{
				objAttributeList.Add(new EditorAttribute(objEditor.EditorType, objEditor.EditorBaseType));
				objAttributeList.Add(new EditorExAttribute(objEditor.EditorType, objEditor.EditorBaseType));
			}
			// A custom attribute is dropped when a non-multiple attribute of its type came from
			// the settings above.
			for (int i = 0; i < this.CustomAttributes.Count; i++)
			{
				Attribute objCustomAttribute = this.CustomAttributes[i];
				if (!AttributeExists(objCustomAttribute.GetType(), objAttributeList))
				{
					objAttributeList.Add(objCustomAttribute);
				}
			}

			// Attributes declared on the property type come last, so any earlier attribute of the
			// same type overrides them.
			AttributeCollection colPropertyTypeAttributes = TypeDescriptor.GetAttributes(this.PropertyType);
			for (int i = 0; i < colPropertyTypeAttributes.Count; i++)
			{
				Attribute objPropertyTypeAttribute = colPropertyTypeAttributes[i];
				if (!AttributeExists(objPropertyTypeAttribute.GetType(), objAttributeList))
				{
					objAttributeList.Add(objPropertyTypeAttribute);
				}
			}

			return objAttributeList.ToArray();
		}

		/// <summary>
		/// Returns whether the supplied attribute type already exists in the supplyed collection.
		/// </summary>
		private static bool AttributeExists(Type objAttributeType, IList<Attribute> objAttributes)
		{
			// Attribute types whose usage allows multiple instances never count as existing, so
			// they are always appended. IsInstanceOfType also matches derived types, so an
			// attribute derived from the queried type blocks it.
			AttributeUsageAttribute objAttribute = (AttributeUsageAttribute)TypeDescriptor.GetAttributes(objAttributeType, true)[typeof(AttributeUsageAttribute)];
			bool bAllowMultiple = false;
			if ((objAttribute != null) && (!objAttribute.IsDefaultAttribute()))
			{
				bAllowMultiple = objAttribute.AllowMultiple;
			}
			if (!bAllowMultiple)
			{
				for (int i = 0; i < objAttributes.Count; i++)
				{
					Attribute objExistingAttribute = objAttributes[i];
					if (objAttributeType.IsInstanceOfType(objExistingAttribute))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets or sets whether to use the standard values collection.
		/// </summary>
		public virtual bool UseStandardValues
		{
			get
			{
				return m_bUseStandardValues;
			}
			set
			{
				m_bUseStandardValues = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to limit value to the supplied standard values.
		/// </summary>
		public virtual bool LimitValueToStandardValues
		{
			get
			{
				return m_bLimitValueToStandardValues;
			}
			set
			{
				m_bLimitValueToStandardValues = value;
			}
		}

		/// <summary>
		/// Checks to see if two property objects are equal by comparing their unique identifiers.
		/// </summary>
		public override bool Equals(object obj)
		{
			DynamicProperty objProperty = obj as DynamicProperty;
			// Equality rests on UniqueId alone. Comparing forces both identifiers to be allocated.
			if (objProperty != null && Object.Equals(objProperty.UniqueId, UniqueId)) return true;
			return false;
		}

		/// <summary>
		/// Checks to see if two property objects are equal by comparing their unique identifiers.
		/// </summary>
		public static bool Equals(DynamicProperty objProperty1, DynamicProperty objProperty2)
		{
			// Two nulls count as equal. A null first argument against a non-null second is
			// unequal.
			if (objProperty1 == objProperty2)
			{
				return true;
			}
			if (objProperty1 == null)
			{
				return false;
			}
			return objProperty1.Equals(objProperty2);
		}

		/// <summary>
		/// Returns the hash code of this property.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region Value Methods

		/// <summary>
		/// Returns the value of this property.
		/// </summary>
		public object GetValue(object objComponent)
		{
			// The argument must be a DynamicObject, or the cast throws InvalidCastException.
			return GetValue((DynamicObject) objComponent);
		}
		/// <summary>
		/// Returns the value of this property.
		/// </summary>
		public virtual object GetValue(DynamicObject objComponent)
		{
			// The property's position is looked up on every call. Callers that already know it can
			// use the overload taking an index.
			int intIndex = objComponent.Properties.IndexOf(this);
			return GetValue(objComponent, intIndex);
		}

		/// <summary>
		/// Returns the value of this property.
		/// </summary>
		public object GetValue(DynamicObject objComponent, int intIndex)
		{
			// The converter comes from the cache, so repeated reads do not create new instances.
			return GetValueCore(objComponent, intIndex, PropertyType, DefaultValue, GetConverterInstance());
		}

		/// <summary>
		/// Returns the value of this property.
		/// </summary>
		protected object GetValueCore(DynamicObject objComponent, int intIndex, Type objPropertyType, object objDefaultValue, TypeConverter objConverter)
		{
			return objComponent.GetValueCore(this, intIndex, objPropertyType, objDefaultValue, objConverter);
		}

		/// <summary>
		/// Sets the value of this property.
		/// </summary>
		public void SetValue(object objComponent, object objValue)
		{
			SetValue((DynamicObject) objComponent, objValue);
		}
		/// <summary>
		/// Sets the value of this property.
		/// </summary>
		public virtual void SetValue(DynamicObject objComponent, object objValue)
		{
			// The property's position is looked up on every call. Callers that already know it can
			// use the overload taking an index.
			int intIndex = objComponent.Properties.IndexOf(this);
			SetValue(objComponent, intIndex, objValue);
		}

		/// <summary>
		/// Sets the value of this property.
		/// </summary>
		public virtual void SetValue(DynamicObject objComponent, int intIndex, object objValue)
		{
			SetValueCore(objComponent, intIndex, PropertyType, objValue);
		}

		/// <summary>
		/// Sets the value of this property.
		/// </summary>
		protected void SetValueCore(DynamicObject objComponent, int intIndex, Type objPropertyType, object objValue)
		{
            objComponent.SetValueCoreInternal(this, intIndex, objPropertyType, objValue);
		}

		#endregion // Value Methods

		#region Dispose

		/// <summary>
		/// Disposes this class instance.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			// The IsDisposed check keeps repeated Dispose calls from redoing cleanup. Clearing the
			// events releases subscribers.
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_colCustomAttributes != null)
					{
						// CustomAttributes is disposed, while the editor collection is only
						// released.
						m_colCustomAttributes.Dispose();
						m_colCustomAttributes = null;
					}
					m_strName = null;
					m_strDisplayName = null;
					m_strDescription = null;
					m_strCategory = null;
					m_objConverterType = null;
					m_objCachedConverter = null;
					m_objDescriptor = null;
					m_objDefaultValue = null;
					m_objPropertyType = null;
					m_objEditors = null;
					this.NameChanging = null;
					this.NameChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion // Dispose

		/// <summary>
		/// Returns a string representation of this property.
		/// </summary>
		public override string ToString()
		{
			// The cast to Object gives the runtime type name, so subclasses report their own name.
			// For example, "DynamicProperty: Town (name: 'City')".
			String strName = ((Object)this).GetType().Name;
			String strDisplayName = DisplayName;
			String strRealName = Name;
			if (!String.IsNullOrEmpty(strDisplayName))
			{
				return strName + ": " + strDisplayName + " (name: '" + strRealName + "')";
			}
			else if (!String.IsNullOrEmpty(strRealName))
			{
				return strName + ": name: '" + strRealName + "'";
			}
			// Without a display name or name, this falls back to the base representation.
			return base.ToString();
		}

		#endregion // Custom
	}

	#endregion // DynamicProperty Class
}
