using System;

namespace Privivan.Collections
{
    /// <summary>
    /// Event args describing a change of a list.
    /// </summary>
    public class ListBaseChangedEventArgs
        : EventArgs
    {
        /// <summary>
        /// Create a new ListBaseEventArgs object.
        /// </summary>
        /// <param name="intChangedType">The change type.</param>
        /// <param name="intNewIndex">The new index.</param>
        public ListBaseChangedEventArgs(
            EListBaseChangedType intChangedType,
            Int32 intNewIndex)
        {
            this.ListChangedType = intChangedType;
            // This constructor leaves Item null and IsDisposing false.
            this.NewIndex = intNewIndex;
            // An OldIndex of -1 means the change has no source position.
            this.OldIndex = -1;
        }

        /// <summary>
        /// Create a new ListBaseEventArgs object.
        /// </summary>
        /// <param name="intChangedType">The change type.</param>
        /// <param name="intNewIndex">The new index.</param>
        /// <param name="objItem">The item.</param>
        /// <param name="bIsDisposing">
        /// False, if just removed from the list (Item isn't disposed). True, if the item is about to be disposed.
        /// The latter means that the list doesn't have to dispose listeners (listeners are disposed), etc.
        /// </param>
        public ListBaseChangedEventArgs(
            EListBaseChangedType intChangedType,
            Int32 intNewIndex,
            Object objItem,
            Boolean bIsDisposing) :
            this(intChangedType, intNewIndex)
        {
            this.Item = objItem;
            this.IsDisposing = bIsDisposing;
        }

        /// <summary>
        /// Create a new ListBaseEventArgs object.
        /// </summary>
        /// <param name="intChangedType">The change type.</param>
        /// <param name="intOldIndex">The old index.</param>
        /// <param name="intNewIndex">The new index.</param>
        /// <param name="objItem">The item.</param>
        /// <param name="bIsDisposing">
        /// False, if just removed from the list (Item isn't disposed). True, if the item is about to be disposed.
        /// The latter means that the list doesn't have to dispose listeners (listeners are disposed), etc.
        /// </param>
        public ListBaseChangedEventArgs(
            EListBaseChangedType intChangedType,
            Int32 intOldIndex,
            Int32 intNewIndex,
            Object objItem,
            Boolean bIsDisposing)
        {
            this.ListChangedType = intChangedType;
            // Sets both indices, for changes that have a source and a target position.
            this.OldIndex = intOldIndex;
            this.NewIndex = intNewIndex;
            this.Item = objItem;
            this.IsDisposing = bIsDisposing;
        }

        /// <summary>Gets the changed type of the list.</summary>
        /// <value>The type of the list changed.</value>
        public EListBaseChangedType ListChangedType
        {
            // The setters are private, so values are fixed after construction and every handler of
            // one event sees the same values.
            get;
            private set;
        }

        /// <summary>Gets the index of the new.</summary>
        /// <value>The index of the new.</value>
        public Int32 NewIndex
        {
            get;
            private set;
        }

        /// <summary>Gets the index of the old.</summary>
        /// <value>The index of the old.</value>
        public Int32 OldIndex
        {
            get;
            private set;
        }

        /// <summary>Gets the item.</summary>
        /// <value>The item.</value>
        public Object Item
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the item is about to be disposed.
        /// <para>
        /// False, if just removed from the list (Item isn't disposed). True, if the item is about to be disposed.
        /// The latter means that the list doesn't have to dispose listeners (listeners are disposed), etc.
        /// </para>
        /// </summary>
        /// <value>If the item is about to be disposed.</value>
        public Boolean IsDisposing
        {
            get;
            private set;
        }
    }
}
