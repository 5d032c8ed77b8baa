using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Privivan.Collections
{
    /// <summary>
    /// List of items which implement the <see cref="INamedListBaseItem"/> interface.
    /// </summary>
    [Serializable]
    public abstract class NamedListBase<T> : LookupListBase<T>
        where T : class, IDisposable, INamedListBaseItem
    {
        #region Fields

        /// <summary>
        /// Lazily built index from name key to item. Null means it is rebuilt from the items on the
        /// next indexed lookup. Keys are lower-cased when NameIgnoreCase is true.
        /// </summary>
        private Dictionary<String, T> m_objItemFromName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedListBase{T}"/> class.
        /// </summary>
        public NamedListBase()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Insert an item at a specific index
        /// </summary>
        /// <param name="intIndex">The index.</param>
        /// <param name="objItem">The item.</param>
        protected override void InsertCore(int intIndex, T objItem)
        {
            // The name is registered before the item enters the array. Dictionary.Add throws on a
            // duplicate key, so a clashing name aborts the insert and leaves the list unchanged.
            RegisterName(objItem);
            AddListeners(objItem);
            base.InsertCore(intIndex, objItem);
        }

        /// <summary>
        /// Remove an item at a specific index.
        /// </summary>
        /// <param name="intIndex">The index.</param>
        /// <param name="objItem">The removed item.</param>
        /// <param name="bIsDisposing">
        /// False, if just removed from the list (Item isn't disposed). True, if the item is about to be disposed.
        /// The latter means that the list doesn't have to dispose listeners (listeners are disposed), etc.
        /// </param>
        protected override void RemoveCore(int intIndex, T objItem, bool bIsDisposing)
        {
            // The key is removed using the item's current name. The index is dropped whenever a
            // name is about to change, so any key still indexed matches the current name.
            RemoveListeners(objItem);
            UnregisterName(objItem);
            base.RemoveCore(intIndex, objItem, bIsDisposing);
        }

        /// <summary>
        /// The index is rebuilt on first access after it was dropped. Items with duplicate keys
        /// make the rebuild throw.
        /// </summary>
        private Dictionary<String, T> ItemFromName
        {
            get
            {
                if (m_objItemFromName == null)
                {
                    // The field is assigned before the loop because RegisterName does nothing
                    // while the field is null.
                    m_objItemFromName = new Dictionary<String, T>();
                    try
                    {
                        for (int intIndex = 0; intIndex < this.Count; intIndex++)
                        {
                            T objItem = this[intIndex];
                            RegisterName(objItem);
                        }
                    }
                    catch
                    {
                        m_objItemFromName = null;
                        throw;
                    }
                }
                return m_objItemFromName;
            }
        }

        private String GetKey(T objItem)
        {
            if (objItem != null)
            {
                return GetKey(objItem.Name);
            }
            return null;
        }

        private String GetKey(
            String strName)
        {
            // Null and empty names are never indexed, so unnamed items can't be found through
            // TryGetValue or Find(string).
            if (String.IsNullOrEmpty(strName) == false)
            {
                // ToLower uses the current culture, so the same name can produce different keys
                // under different cultures.
                return (this.NameIgnoreCase == true) ? strName.ToLower() : strName;
            }
            return null; // Unnamed
        }

        private void AddListeners(T objItem)
        {
            if (objItem != null)
            {
                objItem.NameChanging += new EventHandler(this.Item_NameChanging);
            }
        }

        private void RemoveListeners(T objItem)
        {
            if (objItem != null)
            {
                objItem.NameChanging -= new EventHandler(this.Item_NameChanging);
            }
        }

        /// <summary>
        /// The event carries no new name, so the whole index is dropped rather than re-keyed, and
        /// it is rebuilt lazily.
        /// </summary>
        private void Item_NameChanging(object sender, EventArgs e)
        {
            m_objItemFromName = null;
        }

        private void RegisterName(T objItem)
        {
            // While the index is not built there is nothing to update; the next rebuild picks the
            // item up.
            if (m_objItemFromName != null)
            {
                String strKey = GetKey(objItem);
                if (String.IsNullOrEmpty(strKey) == false)
                {
                    // Add throws ArgumentException if another item already has this key.
                    m_objItemFromName.Add(strKey, objItem);
                }
            }
        }

        private void UnregisterName(T objItem)
        {
            if (m_objItemFromName != null)
            {
                String strKey = GetKey(objItem);
                if (String.IsNullOrEmpty(strKey) == false)
                {
                    m_objItemFromName.Remove(strKey);
                }
            }
        }

        /// <summary>
        /// Find stuff by name
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <param name="objResult">The item, or null if not found.</param>
        /// <returns>True, if the item was found.</returns>
        public Boolean TryGetValue(
            String strName,
            out T objResult)
        {
            // A null or empty name returns false without building the index.
            String strKey = GetKey(strName);
            if (strKey == null)
            {
                objResult = null;
                return false;
            }
            // This is an exact key lookup. Unlike the overloads taking a StringComparison, it does
            // not trim and does not scan.
            return (this.ItemFromName.TryGetValue(strKey, out objResult));
        }

        /// <summary>
        /// Find item by name
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <returns>The item, or null if not found.</returns>
        public T Find(String strName)
        {
            // This overload goes through the index, so it honours NameIgnoreCase.
            T objItem = default(T);
            if (this.TryGetValue(strName, out objItem) == true)
            {
                return objItem;
            }
            return null;
        }

        /// <summary>
        /// Find item by name
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <param name="intIndex">The index of the item, or -1 if not found.</param>
        /// <returns>The item, or null if not found.</returns>
        public T Find(
            String strName,
            out Int32 intIndex)
        {
            // This overload ignores NameIgnoreCase and always compares ordinally ignoring case,
            // after trimming.
            return Find(strName, StringComparison.OrdinalIgnoreCase, out intIndex);
        }
       
        /// <summary>
        /// Find item by name
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <param name="intComparison">The string comparison.</param>
        /// <returns>The item, or null if not found.</returns>
        public T Find(
            String strName,
            StringComparison intComparison)
        {
            Int32 intIndex = -1;
            return Find(strName, intComparison, out intIndex);
        }

        /// <summary>
        /// Find item by name
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <param name="intComparison">The string comparison.</param>
        /// <param name="intIndex">The index of the item, or -1 if not found.</param>
        /// <returns>The item, or null if not found.</returns>
        public T Find(
            String strName,
            StringComparison intComparison,
            out Int32 intIndex)
        {
            intIndex = -1;
            // The search name and each item name go through the same trimming before comparison.
            // It is a linear scan that returns the first match.
            strName = Text.StringUtility.Trim(strName);
            for (int intIterator = 0; intIterator < this.Count; intIterator++)
            {
                T objItem = this[intIterator];

                String strItemName = Text.StringUtility.Trim(objItem.Name);
                if (String.Equals(strName, strItemName, intComparison) == true)
                {
                    intIndex = intIterator; // Exit!
                    return objItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether an item with the name exists.
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <returns>True, if the child was found.</returns>
        public Boolean Contains(String strName)
        {
            // Contains(string) uses the index (NameIgnoreCase). Contains(string, StringComparison)
            // scans with the given comparison instead.
            return Find(strName) != null;
        }

        /// <summary>
        /// Determines whether an item with the name exists.
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <param name="intComparison">The string comparison.</param>
        public Boolean Contains(
            String strName,
            StringComparison intComparison)
        {
            Int32 intIndex = -1;
            return Find(strName, intComparison, out intIndex) != null;
        }

        /// <summary>
        /// Gets the index of the item with the name.
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <param name="intComparison">The string comparison.</param>
        /// <returns>The index, or -1 if not found.</returns>
        public int IndexOf(
            String strName,
            StringComparison intComparison)
        {
            Int32 intIndex = -1;
            Find(strName, intComparison, out intIndex);
            return intIndex;
        }

        /// <summary>
        /// Gets the index of the item with the name.
        /// </summary>
        /// <param name="strName">The name of the item.</param>
        /// <returns>The index, or -1 if not found.</returns>
        public int IndexOf(String strName)
        {
            // This is a linear scan with OrdinalIgnoreCase, regardless of NameIgnoreCase.
            return IndexOf(strName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Finds item by name.
        /// <para>
        /// [Throws exception if not found. NEVER returns null!]
        /// </para>
        /// </summary>
        [XmlIgnore]
        public T this[string strName]
        {
            get
            {
                // The lookup goes through the index, so an unnamed or empty name always throws
                // here.
                T objItem = Find(strName);
                if (objItem == null)
                {
                    throw new ArgumentOutOfRangeException(
                        "strName",
                        String.Format("The item '{0}' does not exist in the collection!", strName));
                }
                return objItem;
            }
        }

        /// <summary>
        /// Dispose managed resources
        /// </summary>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing == true)
                {
                    // All handlers are detached first, so no NameChanging raised while items are
                    // being cleared reaches this list. The second detach in RemoveCore then has no
                    // effect.
                    for (int intIndex = 0; intIndex < this.Count; intIndex++)
                    {
                        T objItem = this[intIndex];
                        RemoveListeners(objItem);
                    }

                    Clear(true);

                    // The index is dropped last, after Clear has unregistered each name.
                    m_objItemFromName = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Properties

        /// <summary>Gets whether names are compared case-insensitively.</summary>
        [XmlIgnore]
        protected abstract Boolean NameIgnoreCase { get; }

        #endregion
    }
}
