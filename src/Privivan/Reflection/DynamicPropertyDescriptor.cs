/*
 * Describes one property of a DynamicObject by its numeric id, so that a TypeDescriptor consumer
 * such as a property grid can read, write and reset values held in the object's
 * DynamicPropertyCollection. Each value operation first resolves the matching DynamicProperty from
 * the component and then hands the get or set to it. The component may be a DynamicObject or the
 * property collection itself. Writes go through SetValueCore, which raises the value-changed
 * notification only after the property has accepted the value. Read-only state and property type
 * are fixed at construction, and the text metadata comes from the base descriptor.
 */
using System;

using System.ComponentModel;
using System.Drawing.Design;

namespace Privivan.Reflection
{
    /// <summary>
    /// This class extend the def property descriptor class, allowing it to update a value
    /// </summary>
    public class DynamicPropertyDescriptor 
        : Ui.UIObject.UIObjectPropertyDescriptor
    {
        
        /// <summary>
        /// Reported through IsReadOnly. It is set only by the constructor, so a descriptor never
        /// switches between read-only and editable.
        /// </summary>
        private bool m_bReadOnly;
        /// <summary>
        /// Reported as PropertyType. ShouldSerializeValue does not use it; it uses the resolved
        /// DynamicProperty's own PropertyType.
        /// </summary>
        private Type m_objPropertyType;
       
        public DynamicPropertyDescriptor(string strName, long lngPropertyId, bool bReadOnly,
            Type objPropertyType, Attribute[] arrAttributes)
            : base(strName, arrAttributes)
        {
            // The id is the primary key for finding the property in a DynamicPropertyCollection,
            // and it is the only thing Equals compares.
            this.PropertyId = lngPropertyId;
            this.m_objPropertyType = objPropertyType;
            this.m_bReadOnly = bReadOnly;
        }
        public long PropertyId
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Always true, because ResetValue can always fall back on the resolved property's
        /// DefaultValue.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return true;
        }
        public override Type ComponentType
        {
            get { return typeof(DynamicObject); }
        }

        public override bool IsReadOnly
        {
            get { return this.m_bReadOnly; }
        }
        public override Type PropertyType
        {
            get { return this.m_objPropertyType; }
        }
        public override string Category
        {
            get
            {
                return base.Category;
            }
        }

        public override System.ComponentModel.TypeConverter Converter
        {
            get
            {
                return base.Converter;
            }
        }
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
        }
        public override string Description
        {
            get
            {
                return base.Description;
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
        }
        public override bool IsBrowsable
        {
            get
            {
                return base.IsBrowsable;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                return base.IsLocalizable;
            }
        }

        /// <summary>
        /// Writes the default through SetValueCore rather than directly, so a reset raises the same
        /// value-changed notification as an ordinary edit.
        /// </summary>
        public override void ResetValue(object component)
        {
            object objOldValue = this.GetDynamicProperty(component).DefaultValue;
            this.SetValueCore(component, objOldValue);
        }

        /// <summary>
        /// For a DynamicObject its Properties collection is searched; a DynamicPropertyCollection
        /// is searched directly. Any other component, including null, throws ArgumentException.
        /// Both paths pass false, so a match by name alone is not accepted.
        /// </summary>
        public virtual DynamicProperty GetDynamicProperty(object objComponent)
        {
            if (objComponent is DynamicObject)
            {
                DynamicPropertyCollection objProperties = ((DynamicObject)objComponent).Properties;
                return GetDynamicProperty(objProperties, false);
            }
            else if (objComponent is DynamicPropertyCollection)
            {
                DynamicPropertyCollection objProperties = (DynamicPropertyCollection)objComponent;
                return this.GetDynamicProperty(objProperties, false);
            }
            throw new ArgumentException("Invalid component type!", "objComponent");
        }
        /// <summary>
        /// Looks up by PropertyId first. A property found only by name is returned just when
        /// bFindByName is true; with false it falls through to the exception, exactly as when
        /// nothing matches.
        /// </summary>
        protected virtual DynamicProperty GetDynamicProperty(DynamicPropertyCollection objProperties, bool bFindByName)
        {
            DynamicProperty objProperty = null;
            if (objProperties.TryGetValue(this.PropertyId, out objProperty) == true)
            {
                return objProperty;
            }
            else if (objProperties.TryGetValue(this.Name, out objProperty) == true)
            {
                if (bFindByName == true)
                {
                    return objProperty;
                }
            }
            throw new ArgumentException("The property '" + Convert.ToString(this.Name)
                + "' (" + Convert.ToString(this.DisplayName) + ") does not exists in the specified collection!", "objProperties");
        }


        /// <summary>
        /// Passes the original component, not the resolved collection, to DynamicProperty.GetValue.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.GetDynamicProperty(component).GetValue(component);
        }

        protected override void SetValueCore(object component, object value)
        {
            // The current value is read before the write. If SetValue throws, the exception is
            // rethrown through ExceptionUtility.PreserveStackTrace and OnValueChanged is not
            // raised.
            object objOldValue = this.GetValue(component);
            DynamicProperty objProperty = this.GetDynamicProperty(component);
            try
            {
                objProperty.SetValue(component, value);
                //Forward property changed to property owner
                this.OnValueChanged(component, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                value = objOldValue;
                throw ExceptionUtility.PreserveStackTrace(ex);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Serialization depends only on whether the resolved property's type is marked
            // serializable, not on whether the value differs from its default.
            return this.GetDynamicProperty(component).PropertyType.IsSerializable;
        }


        public override bool Equals(object obj)
        {
            DynamicPropertyDescriptor objPropDescriptor = obj as DynamicPropertyDescriptor;
            if (objPropDescriptor == null)
            {
                return false;
            }
            // Descriptors are equal when their PropertyIds match, whatever their names, types or
            // read-only flags. A null argument or one that is not a DynamicPropertyDescriptor
            // gives false.
            return Object.Equals(this.PropertyId, objPropDescriptor.PropertyId);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Two nulls, or the same instance, are equal. A null first argument with a non-null second
        /// is not. Otherwise the instance Equals compares the PropertyIds.
        /// </summary>
        public static bool Equals(DynamicPropertyDescriptor objDescr1, DynamicPropertyDescriptor objDescr2)
        {
            if (object.ReferenceEquals(objDescr1, objDescr2) == true)
            {
                return true;
            }
            else if (objDescr1 == null)
            {
                return false;
            }
            return objDescr1.Equals(objDescr2);
        }
    }
}
