/*
 * Exposes a property of one of the objects an owner combines, as if it were the owner type's own
 * property. Every value, reset and serialization call resolves the component as an
 * IUIFlattenObject, picks a target object by TargetObjectIndex and forwards the call to the
 * target's PropertyDescriptor. Undo and change tracking are switched off for these descriptors.
 * The ShouldSerialize method lookup is done once and cached.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Privivan.Collections;

namespace Privivan.Ui
{
    public class UIFlattenPropertyDescriptor : UIObject.UIObjectPropertyDescriptor
    {
        /// <summary>
        /// Bit flags recording which lazy lookups have already run.
        /// </summary>
        [Flags]
        private enum EUIFlattenState : byte
        {
            None = 0,

            /// <summary>
            /// Set once the ShouldSerialize method lookup has run, so a null
            /// m_objShouldSerializeMethod afterwards means none was found, not that the lookup is
            /// pending.
            /// </summary>
            ShouldSerialize = 0x01,
        }

        #region Variables
        private EUIFlattenState m_intState;
        /// <summary>
        /// Cached result of the ShouldSerialize method lookup, or null when the target type has no
        /// such method.
        /// </summary>
        private MethodInfo m_objShouldSerializeMethod;
        #endregion

        #region Constructor
        /// <summary>
        /// Copies the target property's attributes so the flattened property carries the same
        /// metadata.
        /// </summary>
        public UIFlattenPropertyDescriptor(Type objOwnerType, int intTargetObjectIndex, PropertyDescriptor objTargetProperty, Type objTargetObjectType)
            : this(objOwnerType, intTargetObjectIndex, objTargetProperty, objTargetObjectType, CollectionUtility.ToArray<Attribute>(objTargetProperty.Attributes))
        { }

        public UIFlattenPropertyDescriptor(Type objOwnerType, int intTargetObjectIndex, PropertyDescriptor objTargetProperty, Type objTargetObjectType, Attribute[] arrAttributes) : base(objTargetProperty, arrAttributes)
        {
            OwnerType = objOwnerType;
            TargetObjectIndex = intTargetObjectIndex;
            TargetProperty = objTargetProperty;
            TargetObjectType = objTargetObjectType;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Reported as ComponentType, so the property appears to belong to the owner rather than to
        /// the target type.
        /// </summary>
        public Type OwnerType { get; private set; }

        public PropertyDescriptor TargetProperty { get; private set; }

        /// <summary>
        /// Position of the target object within the owner's GetTargetObjects result.
        /// </summary>
        public int TargetObjectIndex { get; private set; }

        public Type TargetObjectType { get; private set; }
        #endregion

        #region Overridden Members
        /// <summary>
        /// Sealed, so subclasses cannot turn undo back on for flattened properties.
        /// </summary>
        public sealed override bool AllowUndo
        {
            get
            {
                return false;
            }
        }

        public sealed override bool AllowTrackChanges
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// Every component passed to the value, reset and serialize members must implement
        /// IUIFlattenObject, because GetTargetObject uses the owner without a null check.
        /// </summary>
        protected IUIFlattenObject GetOwner(object objComponent)
        {
            return objComponent as IUIFlattenObject;
        }

        /// <summary>
        /// TargetObjectIndex must lie within the collection the owner returns.
        /// </summary>
        protected IUIObject GetTargetObject(object objComponent)
        {
            return GetOwner(objComponent).GetTargetObjects()[TargetObjectIndex];
        }
        #endregion

        #region Value
        public override object GetValue(object objComponent)
        {
            IUIObject targetObject = GetTargetObject(objComponent);

            return GetTargetObjectValue(targetObject);
        }

        protected object GetTargetObjectValue(IUIObject objTargetObject)
        {
            return GetTargetObjectValueCore(objTargetObject, TargetProperty);
        }

        /// <summary>
        /// Virtual hook for subclasses; the default reads through the target's PropertyDescriptor.
        /// </summary>
        protected virtual object GetTargetObjectValueCore(object objTargetObject, PropertyDescriptor objTargetProperty)
        {
            return objTargetProperty.GetValue(objTargetObject);
        }

		protected override void SetValueCore(object objComponent, object value)
		{
			IUIObject targetObject = GetTargetObject(objComponent);

			SetTargetObjectValue(targetObject, value);
		}

        protected void SetTargetObjectValue(IUIObject objTargetObject, object objValue)
        {
            SetTargetObjectValueCore(objTargetObject, TargetProperty, objValue);
        }

        /// <summary>
        /// Virtual hook for subclasses; the default writes through the target's PropertyDescriptor.
        /// </summary>
        protected virtual void SetTargetObjectValueCore(IUIObject objTargetObject, PropertyDescriptor objTargetProperty, object objValue)
        {
            objTargetProperty.SetValue(objTargetObject, objValue);
        }
		#endregion

		#region Reset
		public override bool CanResetValue(object objComponent)
        {
            IUIObject targetObject = GetTargetObject(objComponent);

            return TargetProperty.CanResetValue(targetObject);
        }

        public override void ResetValue(object objComponent)
        {
            IUIObject targetObject = GetTargetObject(objComponent);

            TargetProperty.ResetValue(targetObject);
        }
		#endregion

		#region ShouldSerialize
		/// <summary>
		/// The first call searches the current target's runtime type for a parameterless bool
		/// method named ShouldSerialize plus the property name, non-public ones included: for a
		/// property Width, ShouldSerializeWidth. The found method, or null, is reused by all later
		/// calls whatever the target's type. Without such a method the decision falls back to the
		/// target property.
		/// </summary>
		public override bool ShouldSerializeValue(object objComponent)
        {
            IUIObject targetObject = GetTargetObject(objComponent);

            if ((m_intState & EUIFlattenState.ShouldSerialize) != EUIFlattenState.ShouldSerialize)
            {
                m_intState |= EUIFlattenState.ShouldSerialize;

                m_objShouldSerializeMethod = FindMethod(targetObject.GetType(), "ShouldSerialize" + Name, new Type[0], typeof(bool), false);
            }

            if (m_objShouldSerializeMethod != null)
            {
                return (bool)m_objShouldSerializeMethod.Invoke(targetObject, null);
            }
            else
            {
                return TargetProperty.ShouldSerializeValue(targetObject);
            }
        }
        #endregion

        #region Public Override Properties
        /// <summary>
        /// Type, read-only state and value all come from the target property; only ComponentType
        /// reflects the owner.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return TargetProperty.PropertyType;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return TargetProperty.IsReadOnly;
            }
        }

        public override Type ComponentType
        {
            get
            {
                return OwnerType;
            }
        }
        #endregion
    }
}
