/*
 * Gives the debugger a snapshot array of a non-generic collection's items each time Items is read.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace Privivan.Collections
{
    /// <summary>
    /// Shows the items of a collection in the debugger instead of its fields.
    /// </summary>
    internal sealed class CollectionDebuggerView
    {
        private readonly ICollection m_objCollection;

        public CollectionDebuggerView(ICollection objCollection)
        {
            if (objCollection == null)
                throw new ArgumentNullException("objCollection");

            m_objCollection = objCollection;
        }

        /// <summary>
        /// RootHidden lists the array's elements directly under the collection instead of under an
        /// Items node.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public object[] Items
        {
            get
            {
                object[] arrItems = new object[m_objCollection.Count];
                // The array is sized from Count just before the copy.
                m_objCollection.CopyTo(arrItems, 0);
                return arrItems;
            }
        }
    }
}
