/*
 * A PropertyDescriptor typed only as object that works on any component. On every call it looks up
 * the component's own property of the same name through
 * CombinedPropertyDescriptor.GetComponentProperty and forwards to it. The name comes either from a
 * BindingTreeViewProperty's DataPropertyName or from a given string, and the read-only flag is
 * fixed at construction. GetValue, CanResetValue, ResetValue and ShouldSerializeValue fall back to
 * null, false or doing nothing when the lookup returns null.
 */
using System;
using System.ComponentModel;
using Privivan.Reflection;
using static Privivan.Ui.UIObject;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public class BindingTreeViewPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Set once in the constructor and returned by IsReadOnly. It is not read from the
        /// component's real property.
        /// </summary>
        private bool m_bIsReadOnly;

        //--------------------------------------------------------------------------------
        public BindingTreeViewPropertyDescriptor(BindingTreeViewProperty objProperty)
            : base(objProperty.DataPropertyName, null)
        {
            // Only the name and the read-only flag are taken from the BindingTreeViewProperty, so
            // later changes to that object do not reach this descriptor.
            m_bIsReadOnly = objProperty.IsReadOnly;
        }

        //--------------------------------------------------------------------------------
        public BindingTreeViewPropertyDescriptor(string strPropertyName, bool bIsReadOnly)
            : base(strPropertyName, null)
        {
            m_bIsReadOnly = bIsReadOnly;
        }

        //--------------------------------------------------------------------------------
        public override object GetValue(object objComponent)
        {
            // The lookup is repeated on every call, so one descriptor can serve components of
            // different types that share a property name. When the lookup returns null, the value
            // is null.
            PropertyDescriptor objDescriptor = CombinedPropertyDescriptor.GetComponentProperty(objComponent, this.Name);
            if (objDescriptor != null)
            {
                return objDescriptor.GetValue(objComponent);
            }

            return null;
        }

        //--------------------------------------------------------------------------------
        public override void SetValue(object objComponent, object value)
        {
            CombinedPropertyDescriptor.GetComponentProperty(objComponent, this.Name).SetValue(objComponent, value);
        }

        //--------------------------------------------------------------------------------
        public override bool CanResetValue(object objComponent)
        {
            PropertyDescriptor objDescriptor = CombinedPropertyDescriptor.GetComponentProperty(objComponent, this.Name);
            // False when no matching property is found. Otherwise the answer comes from the
            // component's own descriptor.
            return objDescriptor != null && objDescriptor.CanResetValue(objComponent);
        }

        //--------------------------------------------------------------------------------
        public override void ResetValue(object objComponent)
        {
            PropertyDescriptor objDescriptor = CombinedPropertyDescriptor.GetComponentProperty(objComponent, this.Name);
            if (objDescriptor != null)
            {
                objDescriptor.ResetValue(objComponent);
            }
        }

        //--------------------------------------------------------------------------------
        public override bool ShouldSerializeValue(object objComponent)
        {
            PropertyDescriptor objDescriptor = CombinedPropertyDescriptor.GetComponentProperty(objComponent, this.Name);
            return objDescriptor != null && objDescriptor.ShouldSerializeValue(objComponent);
        }

        //--------------------------------------------------------------------------------
        public override Type PropertyType
        {
            // Reported as object whatever the real property's type is, because the component and
            // its property are only known per call.
            get { return typeof(object); }
        }

        public override bool IsReadOnly
        {
            get { return m_bIsReadOnly; }
        }

        public override Type ComponentType
        {
            // Also object, so the descriptor is not tied to one component type.
            get { return typeof(object); }
        }
    }
}
