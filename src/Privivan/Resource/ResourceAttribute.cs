/*
 * Base attribute naming a resource key and the type whose ResourceManager holds it. The type is
 * kept both as a Type and as its assembly-qualified name, because the Type field is not serialized
 * and must be resolved again after deserialization. Static helpers read the attributes from an
 * enum value's field first and otherwise from the value's type.
 */
using System;
using System.Reflection;
using System.Resources;
using Privivan;
using Privivan.Collections;

namespace Privivan.Resource
{
    [Serializable]
    [AttributeUsage( AttributeTargets.All, AllowMultiple = true, Inherited = true )]
    public abstract class ResourceAttribute : Attribute
    {
        #region member variables

        /// <summary>
        /// Survives serialization and is what GetResourceType resolves when m_objType is null.
        /// </summary>
        private string m_strTypeAssemblyQualifiedName;
        private string m_strResourceName;

        [NonSerialized]
        private Type m_objType;

        #endregion member variables

        #region constructors

        /// <summary>
        /// A null objType throws here when its AssemblyQualifiedName is read.
        /// </summary>
        protected ResourceAttribute(Type objType, string strResourceName)
        {
            m_objType = objType;
            m_strTypeAssemblyQualifiedName = objType.AssemblyQualifiedName;
            m_strResourceName = strResourceName;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Marks the resource that EnumValueResourceManager uses as the value's default text.
        /// </summary>
        public bool Default
        {
            get;
            set;
        }

        public string ResourceName
        {
            get
            {
                return m_strResourceName;
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Type.GetType with throwOnError false returns null when the type cannot be loaded. A null
        /// result is not kept, so each call tries again.
        /// </summary>
        protected Type GetResourceType()
        {
            if (m_objType == null)
            {
                m_objType = Type.GetType( m_strTypeAssemblyQualifiedName, false );
            }

            return m_objType;
        }

        public ResourceManager GetResourceManager()
        {
            Type objType = GetResourceType();

            return UIResourceManager.Current[objType];
        }

        /// <summary>
        /// An enum value's own attributes win. When it has none, or the value is not an enum, the
        /// attributes of the value's type, including inherited ones, are used.
        /// </summary>
        public static bool TryGetResourceAttributes<T>(Object objValue, out T[] arrOutAttributes) where T : ResourceAttribute
        {
            if (EnumUtility.IsEnumValue( objValue ))
            {
                arrOutAttributes = EnumUtility.GetCustomAttributesOfEnumValue<T>( objValue );

                if (arrOutAttributes != null && arrOutAttributes.Length > 0)
                {
                    return true;
                }
            }

            return TryGetResourceAttributes( objValue.GetType(), out arrOutAttributes );
        }

        public static bool TryGetResourceAttributes<T>(Type objType, out T[] arrOutAttributes) where T : ResourceAttribute
        {
            arrOutAttributes = (T[]) objType.GetCustomAttributes( typeof( T ), inherit: true );

            if (arrOutAttributes != null && arrOutAttributes.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws ApplicationException naming T and the value when neither the value nor its type
        /// carries one.
        /// </summary>
        public static T[] GetResourceAttributes<T>(Object objValue) where T : ResourceAttribute
        {
            if (TryGetResourceAttributes( objValue, out T[] objAttributes ))
            {
                return objAttributes;
            }

            throw new ApplicationException(
                string.Format(
                    "Attribute of type '{0}' not found for value with type '{1}.{2}'!",
                    typeof( T ).FullName,
                    objValue.GetType().FullName,
                    objValue.ToString()
                )
            );
        }

        #endregion methods
    }
}
