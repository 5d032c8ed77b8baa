/*
 * Presents several property descriptors as a single property whose flags, type, converter and
 * attributes are derived from the merged set. Lookups by attribute type go through
 * MergedAttributeCollection, which reports an attribute only when every merged property carries an
 * equal one. The collection's enumerable contents hold just one validation attribute, which
 * forwards validation to the descriptor in the validation context. Flags and type are computed on
 * first read and cached, so the property array should not change afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System;
using Privivan.Collections;
using Privivan.ComponentModel;

namespace Privivan.Ui
{
    public abstract class UIMergablePropertyDescriptor : UIObject.UIObjectPropertyDescriptor
    {
        /// <summary>
        /// Runs the validators of whichever descriptor the validation context names, so a merged
        /// property can be validated against the rules of one of its underlying properties.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
        private sealed class DummyValidationAttribute : Privivan.ComponentModel.ValidationAttribute
        {
            private const string DEFAULT_ERROR_MESSAGE = "Error";
            public static readonly DummyValidationAttribute Default = new DummyValidationAttribute();

            public DummyValidationAttribute() : base(DEFAULT_ERROR_MESSAGE) { }

            /// <summary>
            /// The guard rejects a merged descriptor in the context because its attribute
            /// collection contains this attribute again, and the exception message notes that
            /// validating it would loop.
            /// </summary>
            protected override void ValidateCore(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue)
            {
                if (objContext.PropertyDescriptor is UIMergablePropertyDescriptor)
                {
                    throw new ApplicationException("The property descriptor can not belong to a mergable object, or else we will get a loop!");
                }
                foreach (ValidationAttribute objValidator in ValidationUtility.GetValidators(objContext.PropertyDescriptor))
                {
                    objValidator.Validate(objContext, objCulture, objValue);
                }
            }

            /// <summary>
            /// Returns no parameters, so the fixed "Error" message is used without substitutions.
            /// </summary>
            protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, CultureInfo objCulture)
            {
                return new object[] { };
            }
        }

        /// <summary>
        /// Answers attribute lookups by type by comparing the attribute of that type across all
        /// merged properties, while its base content is only the dummy validation attribute.
        /// </summary>
        private class MergedAttributeCollection : AttributeCollection
        {
            /// <summary>
            /// Attribute collections of the owner's properties, filled in on the first lookup and
            /// kept in the same order as Owner.Properties.
            /// </summary>
            private AttributeCollection[] m_arrAttributeCollections;
            /// <summary>
            /// Cache of lookup results per attribute type, including results that fell back to the
            /// default attribute.
            /// </summary>
            private Dictionary<Type, Attribute> m_objFoundAttributes;
            private UIMergablePropertyDescriptor m_objOwner;

            /// <summary>
            /// The base call runs before the null check, but GetMergedAttributes ignores its
            /// argument, so a null owner still reaches the ArgumentNullException.
            /// </summary>
            public MergedAttributeCollection(UIMergablePropertyDescriptor objOwner) : base(GetMergedAttributes(objOwner))
            {
                if (objOwner == null)
                {
                    throw new ArgumentNullException("objOwner");
                }

                m_objOwner = objOwner;
            }

            protected UIMergablePropertyDescriptor Owner
            {
                get { return m_objOwner; }
            }

            /// <summary>
            /// Example: if three properties carry equal attributes of the requested type, the first
            /// one's attribute is returned. If the third differs or lacks one, the type's default
            /// attribute is returned. If the first property lacks one, null is returned.
            /// </summary>
            private Attribute GetCommonAttribute(Type objAttributeType)
            {
                if (objAttributeType == null)
                {
                    throw new ArgumentNullException("objAttributeType");
                }

                PropertyDescriptor[] arrProperties = Owner.Properties;

                // The properties' attribute collections are read only once, so attributes added to
                // the underlying properties later are not seen.
                if (m_arrAttributeCollections == null)
                {
                    m_arrAttributeCollections = new AttributeCollection[arrProperties.Length];

                    for (int i = 0; i < arrProperties.Length; i++)
                    {
                        m_arrAttributeCollections[i] = arrProperties[i].Attributes;
                    }
                }

                // With no merged properties there is nothing to compare, so the default for the
                // type is returned and nothing is cached.
                if (m_arrAttributeCollections.Length == 0)
                {
                    return GetDefaultAttribute(objAttributeType);
                }

                if (m_objFoundAttributes != null)
                {
                    Attribute objFoundAttribute = null;
                    if (m_objFoundAttributes.TryGetValue(objAttributeType, out objFoundAttribute))
                    {
                        return objFoundAttribute;
                    }
                }

                Attribute objAttribute = m_arrAttributeCollections[0][objAttributeType];

                // A null result is not cached, so this lookup and its early exit repeat on every
                // request for this type.
                if (objAttribute == null)
                {
                    return null;
                }

                for (int i = 1; i < m_arrAttributeCollections.Length; i++)
                {
                    Attribute objOtherAttribute = m_arrAttributeCollections[i][objAttributeType];

                    // A property missing the attribute gives a null here, which never equals the
                    // first attribute, so it also forces the default.
                    if (!objAttribute.Equals(objOtherAttribute))
                    {
                        objAttribute = GetDefaultAttribute(objAttributeType);
                        break;
                    }
                }

                if (m_objFoundAttributes == null)
                {
                    m_objFoundAttributes = new Dictionary<Type, Attribute>();
                }

                // Add cannot meet a duplicate key because a cached type already returned above.
                m_objFoundAttributes.Add(objAttributeType, objAttribute);

                return objAttribute;
            }

            public override Attribute this[Type objAttributeType]
            {
                get
                {
                    return GetCommonAttribute(objAttributeType);
                }
            }

            /// <summary>
            /// The owner is not used: the base collection always holds a single new
            /// DummyValidationAttribute, whatever the merged properties carry.
            /// </summary>
            private static Attribute[] GetMergedAttributes(UIMergablePropertyDescriptor objProperty)
            {
                return new Attribute[]{
                    new DummyValidationAttribute()
                };
            }
        }


        private PropertyDescriptor[] m_arrProperties;
        /// <summary>
        /// Null means not yet computed; the getters below fill these in on first read and never
        /// reset them.
        /// </summary>
        private bool? m_bIsLocalizable;
        private bool? m_bIsReadOnly;
        private bool? m_bIsRequired;
        private Type m_objPropertyType;

        /// <summary>
        /// No attributes go to the base class; attributes come from CreateAttributeCollection
        /// instead.
        /// </summary>
        protected UIMergablePropertyDescriptor(string strName, IList<PropertyDescriptor> objProperties) : base(strName, null)
        {
            m_arrProperties = CollectionUtility.ToArray<PropertyDescriptor>(objProperties);
        }

        protected override AttributeCollection CreateAttributeCollection()
        {
            return new MergedAttributeCollection(this);
        }

        public abstract void ValidateCurrentValue(ValidationAttribute objValidate, ITypeDescriptorContext objContext, CultureInfo objCulture);
        public abstract void Validate(ValidationAttribute objValidate, ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue);

        public abstract override Type ComponentType
        {
            get;
        }

        /// <summary>
        /// Change tracking is always off for a merged property, and sealing keeps subclasses from
        /// enabling it.
        /// </summary>
        public sealed override bool AllowTrackChanges
        {
            get { return false; }
        }

        public PropertyDescriptor[] Properties
        {
            get { return m_arrProperties; }
        }

        public sealed override bool IsLocalizable
        {
            get
            {
                // True only when every merged property is localizable; an empty set yields true.
                if (!m_bIsLocalizable.HasValue)
                {
                    m_bIsLocalizable = true;

                    for (int i = 0; i < Properties.Length; i++)
                    {
                        if (!Properties[i].IsLocalizable)
                        {
                            m_bIsLocalizable = false;
                            break;
                        }
                    }
                }

                return m_bIsLocalizable.Value;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // True as soon as any merged property is read-only; an empty set yields false.
                if (!m_bIsReadOnly.HasValue)
                {
                    m_bIsReadOnly = false;

                    for (int i = 0; i < Properties.Length; i++)
                    {
                        if (Properties[i].IsReadOnly)
                        {
                            m_bIsReadOnly = true;
                            break;
                        }
                    }
                }

                return m_bIsReadOnly.Value;
            }
        }

        public sealed override bool IsRequired
        {
            get
            {
                if (!m_bIsRequired.HasValue)
                {
                    m_bIsRequired = false;

                    for (int i = 0; i < Properties.Length; i++)
                    {
                        // Only descriptors of the UIObject kind carry IsRequired, so other
                        // descriptors never make the merged property required.
                        UIObject.UIObjectPropertyDescriptor objDescriptor = Properties[i] as UIObject.UIObjectPropertyDescriptor;
                        if (objDescriptor != null)
                        {
                            if (objDescriptor.IsRequired)
                            {
                                m_bIsRequired = true;
                                break;
                            }
                        }
                    }
                }

                return m_bIsRequired.Value;
            }
        }

        public sealed override Type PropertyType
        {
            get
            {
                if (m_objPropertyType == null)
                {
                    Type objType = InternalPropertyType;

                    // Exposes only IList or object, so callers see an untyped list or value rather
                    // than the concrete type of the first property.
                    if (typeof(System.Collections.IList).IsAssignableFrom(objType))
                    {
                        m_objPropertyType = typeof(System.Collections.IList);
                    }
                    else
                    {
                        m_objPropertyType = typeof(object);
                    }
                }

                return m_objPropertyType;
            }
        }

        /// <summary>
        /// Requires at least one merged property, as do Converter, DisplayName and GetEditor below,
        /// since each reads element zero.
        /// </summary>
        public Type InternalPropertyType
        {
            get { return Properties[0].PropertyType; }
        }

        public sealed override TypeConverter Converter
        {
            get { return Properties[0].Converter; }
        }

        public sealed override string DisplayName
        {
            get { return Properties[0].DisplayName; }
        }

        public sealed override object GetEditor(Type objEditorBaseType)
        {
            return Properties[0].GetEditor(objEditorBaseType);
        }
    }
}
