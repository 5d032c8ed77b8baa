using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Privivan.Collections
{
    /// <summary>
    /// Like <see cref="BindingList{T}"/>, but supports <see cref="ITypedList"/>.
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, Count = {Count}")]
    public class TypedBindingList<T>
        : BindingList<T>, ITypedList
    {
        #region Fields

        /// <summary>
        /// Both fields are fixed at construction; nothing here changes them later.
        /// </summary>
        private String m_strListName;
        private PropertyDescriptorCollection m_objItemProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedBindingList&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="objItemProperties">The obj item properties.</param>
        public TypedBindingList(PropertyDescriptorCollection objItemProperties)
            : this (objItemProperties, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedBindingList&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="objItemProperties">The obj item properties.</param>
        /// <param name="strListName">Name of the list.</param>
        public TypedBindingList(PropertyDescriptorCollection objItemProperties, String strListName)
        {
            // The collection is stored as given and returned for every request.
            m_objItemProperties = objItemProperties;
            m_strListName = strListName;
        }

        #endregion

        #region ITypedList Members

        /// <summary>
        /// Gets the item properties.
        /// </summary>
        /// <param name="listAccessors">The list accessors.</param>
        public virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // listAccessors is ignored, so child-list requests get the same fixed columns as the
            // list itself. The result is null if the list was built with null.
            return (m_objItemProperties);
        }

        /// <summary>
        /// Gets the name of the list.
        /// </summary>
        /// <param name="listAccessors">The list accessors.</param>
        public virtual String GetListName(PropertyDescriptor[] listAccessors)
        {
            // Null when built with the one-argument constructor.
            return (m_strListName);
        }
        #endregion
    }
}
