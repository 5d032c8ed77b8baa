using System.Collections.Generic;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
    {
    /// <summary>
    /// System property for the primary key; it keeps the table's key indexes in step when the key
    /// value changes.
    /// </summary>
    public sealed class EntityPrimaryKeyProperty : EntitySystemProperty
        {
        #region Construction

        public EntityPrimaryKeyProperty()
            {
            }

        #endregion

        /// <summary>
        /// Overriden, so we can handle PK property changes. This is necessary
        /// because we need to re-index the table every time the PK property
        /// changes.
        /// </summary>
        /// <param name="objComponent"></param>
        /// <param name="objValue"></param>
        public override void SetValue(DynamicObject objComponent, object objValue)
            {
            var objEntity = (Entity) objComponent;
            EntityTable objTable = objEntity.EntityTable;

            // Is the entity attached to a table?
            // - only then a PK change needs a firing of the index
            // Attached items are always only being set/unset on the main thread!
            if (objTable != null)
                {
                // Is the table in the disposing process?
                // - then we may not lock any further and change the index!
                // Note: objTable.Lock could be disposed at this point!
                lock (objTable.Lock)
                    {
                    // While the table is disposing, the value is not set at all.
                    if (!objTable.IsDisposing)
                        {
                        EntityPropertyIndex objPrimKeyIndex = objTable.PrimKeyIndex; // Attention: NOT thread safe!
                        EntityPropertyIndex objDeletedPrimKeyIndex = objTable.DeletedPrimKeyIndex; // Attention: NOT thread safe!
                        
                        // Null means, we are either closing the table at the moment
                        // or we are attached but the table has no PK
                        if (objPrimKeyIndex != null && objDeletedPrimKeyIndex != null)
                            {
                            // We only fire indices containing the entity
                            //
                            // Explanation:
                            // If the entity was not yet added to the table (which means,
                            // it is in the process of being attached (in the main thread)
                            // but not added yet to the index (that's done in the list
                            // changed event handler), then we may not fire upon the index
                            //
                            var arrIndex = new EntityPropertyIndex[2] { objPrimKeyIndex, objDeletedPrimKeyIndex };
                            var lstModified = new List<EntityPropertyIndex>(arrIndex.Length);

                            // Fire the indices
                            int nCount = arrIndex.Length;
                            // Only indexes whose list holds the entity are updated, so an entity
                            // still being attached is not registered early.
                            for (int i = 0; i < nCount; i++)
                                {
                                EntityPropertyIndex objIndex = arrIndex[i];
                                if (objIndex.List.Contains(objEntity))
                                    {
                                    // Unregister runs before the change so the old key is removed
                                    // while it can still be read.
                                    objIndex.FirePropertyChanging(objEntity);
                                    // The indexes are recorded so the same ones re-register after
                                    // the change, even if list membership changes meanwhile.
                                    lstModified.Add(objIndex);
                                    }
                                }
                            
                            // Change the value to be set
                            object objOldValue = GetValue(objEntity);
                            base.SetValue(objComponent, objValue);

                            // Fire the indices again
                            nCount = lstModified.Count;
                            try
                                {
                                for (int i = 0; i < nCount; i++)
                                    {
                                    EntityPropertyIndex objIndex = lstModified[i];
                                    // A new key already held by another entity makes the unique index
                                    // throw here, after the value was already changed; the catch below puts
                                    // the old key back.
                                    objIndex.FirePropertyChanged(objEntity);
                                    }
                                }
                            catch (System.ApplicationException)
                                {
                                // The old key is put back and registered again, so the entity keeps
                                // its key and its place in the indexes.
                                for (int i = 0; i < nCount; i++)
                                    lstModified[i].FirePropertyChanging(objEntity);
                                base.SetValue(objComponent, objOldValue);
                                for (int i = 0; i < nCount; i++)
                                    lstModified[i].FirePropertyChanged(objEntity);
                                throw;
                                }
                            }
                        else
                            {
                            // No key index to keep in step - simply set the value
                            base.SetValue(objComponent, objValue);
                            }
                        }
                    }
                }
            else
                {
                // We are not attached, so no indexing change necessary - simply set the value
                base.SetValue(objComponent, objValue);
                }
            }
        public override EEntityPropertyType EntityPropertyType
            {
            get { return EEntityPropertyType.PrimaryKey; }
            }
        }
    }
