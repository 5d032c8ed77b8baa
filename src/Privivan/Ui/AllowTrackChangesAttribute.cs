/*
 * Marks a property as taking part in change tracking or not, and decides for a component and
 * member whether tracking applies. Two instances are equal when their flags match, so Yes and No
 * act as the shared values. SupportsTrackChanges checks in order: a component that is an IUIObject
 * with tracking off vetoes everything, a UIObject property descriptor answers with its own flag,
 * and any other member is tested for the attribute. A null member yields true.
 */
using System;
using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Ui
{
    [Serializable()]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class AllowTrackChangesAttribute : Attribute
    {
        public AllowTrackChangesAttribute(bool bAllowTrackChanges)
        {
            AllowTrackChanges = bAllowTrackChanges;
        }

        public bool AllowTrackChanges { get; private set; }

        public static readonly AllowTrackChangesAttribute Yes = new AllowTrackChangesAttribute(true);
        public static readonly AllowTrackChangesAttribute No = new AllowTrackChangesAttribute(false);
        public static readonly AllowTrackChangesAttribute Default = Yes;
        public override bool IsDefaultAttribute()
        {
            return (this == Default);
        }

        public override int GetHashCode()
        {
            return AllowTrackChanges.GetHashCode();
        }

        public override bool Equals(object other)
        {
            AllowTrackChangesAttribute objOther = other as AllowTrackChangesAttribute;
            return (objOther != null) && (objOther.AllowTrackChanges == AllowTrackChanges);
        }
        public static bool HasAllowTrackChangesAttribute(MemberDescriptor objMember)
        {
            // Contains finds the attribute of this type and compares it with Equals. When the
            // member has none, the collection substitutes the static Default field, which is Yes,
            // so an unmarked member also counts as allowed.
            return objMember.Attributes.Contains(Yes);
        }
        public static bool SupportsTrackChanges(object objComponent, MemberDescriptor objMember)
        {
            IUIObject objUIObject = objComponent as IUIObject;
            if (objUIObject != null && !objUIObject.AllowTrackChanges)
            {
                return false;
            }

            if (objMember != null)
            {
                UIObject.UIObjectPropertyDescriptor objUIPropertyDescriptor = objMember as UIObject.UIObjectPropertyDescriptor;
                if (objUIPropertyDescriptor != null)
                {
                    return objUIPropertyDescriptor.AllowTrackChanges;
                }
                return HasAllowTrackChangesAttribute(objMember);
            }
            return true;
        }
    }
}
