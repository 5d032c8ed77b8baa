/*
 * Event data for a list change about to happen, built only by passing its arguments to
 * ListBaseChangedEventArgs constructors, with no members of its own.
 */
namespace Privivan.Collections
{
    public class ListBaseChangingEventArgs : ListBaseChangedEventArgs
    {
        public ListBaseChangingEventArgs(EListBaseChangedType intChangedType, int intNewIndex)
            : base(intChangedType, intNewIndex) { }

        /// <summary>
        /// Chains to the four-argument overload with bIsDisposing set to false.
        /// </summary>
        public ListBaseChangingEventArgs(EListBaseChangedType intChangedType, int intNewIndex, object objItem)
            : this(intChangedType, intNewIndex, objItem, false) { }

        /// <summary>
        /// Hands false to the base constructor as its final argument.
        /// </summary>
        public ListBaseChangingEventArgs(EListBaseChangedType intChangedType, int intOldIndex, int intNewIndex, object objItem)
            : base(intChangedType, intOldIndex, intNewIndex, objItem, false)
        { }

        public ListBaseChangingEventArgs(EListBaseChangedType intChangedType, int intNewIndex, object objItem, bool bIsDisposing)
            : base(intChangedType, intNewIndex, objItem, bIsDisposing) { }
    }
}
