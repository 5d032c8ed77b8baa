/*
 * Marks a property as undoable or not and answers whether undo applies to a component and member.
 * Equality rests only on the flag, so any instance built with true matches Yes. SupportsUndo
 * tests, in order, an IUIObject component's own switch, a UIObject property descriptor's flag, and
 * the attribute on any other member, returning true for a null member. The overload adds the saved
 * state on top of that answer.
 */
using System;
using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Ui
{
    [Serializable()]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class AllowUndoAttribute : Attribute
    {
        public AllowUndoAttribute(bool bAllowUndo)
        {
            AllowUndo = bAllowUndo;
        }

        public bool AllowUndo { get; private set; }

        public static readonly AllowUndoAttribute Yes = new AllowUndoAttribute(true);
        public static readonly AllowUndoAttribute No = new AllowUndoAttribute(false);
        public static readonly AllowUndoAttribute Default = Yes;
        public override bool IsDefaultAttribute()
        {
            return (this == Default);
        }

        public override int GetHashCode()
        {
            return AllowUndo.GetHashCode();
        }

        public override bool Equals(object other)
        {
            AllowUndoAttribute objOther = other as AllowUndoAttribute;
            return (objOther != null) && (objOther.AllowUndo == AllowUndo);
        }

        public static bool HasAllowUndoAttribute(MemberDescriptor objMember)
        {
            // Without the attribute on the member, the collection falls back to the static Default
            // field (Yes), so an unmarked member counts as undoable.
            return objMember.Attributes.Contains(Yes);
        }
        public static bool SupportsUndo(object objComponent, MemberDescriptor objMember)
        {
            IUIObject objUIObject = objComponent as IUIObject;
            if (objUIObject != null && !objUIObject.AllowUndo)
            {
                return false;
            }

            if (objMember != null)
            {
                UIObject.UIObjectPropertyDescriptor objUIPropertyDescriptor = objMember as UIObject.UIObjectPropertyDescriptor;
                if (objUIPropertyDescriptor != null)
                {
                    return objUIPropertyDescriptor.AllowUndo;
                }
                return HasAllowUndoAttribute(objMember);
            }
            return true;
        }

        public static bool SupportsUndo(object objComponent, MemberDescriptor objMember, EUndoSavedState intSavedState)
        {
            // Undo is refused only when the member is unsupported and the state is Saved. For
            // example, an unsupported member in any other saved state still yields true.
            if (!(SupportsUndo(objComponent, objMember)) && intSavedState == EUndoSavedState.Saved)
            {
                return false;
            }
            return true;
        }
    }
}
