/*
 * Converts lists of live document objects to file objects and back, choosing the type to create
 * from a fixed table of type pairs. Each direction builds its lookup dictionary lazily under its
 * own lock. It then instantiates the mapped type through ObjectFactory and lets that instance's
 * ApplyFrom or ApplyTo copy the state. The new object is appended to the target list, so existing
 * entries are kept and input order is preserved.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Privivan;
using Privivan.Reflection;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data.File
{
    public static class BritetecFileObjectCollectionUtility
    {
        /// <summary>
        /// The single source of truth for both lookups; each pair is live type first and file type
        /// second. Adding a shape type here requires both sides to have public parameterless
        /// constructors.
        /// </summary>
        private static readonly KeyValuePair<Type,Type>[] s_arrItemTypeToFileItemType = new KeyValuePair<Type,Type>[]
        {
            new KeyValuePair<Type, Type>(typeof(BritetecDocument), typeof(BritetecFileDocument)),
            new KeyValuePair<Type, Type>(typeof(BritetecImageShape), typeof(BritetecFileImageShape)),
            new KeyValuePair<Type, Type>(typeof(BritetecGroupShape), typeof(BritetecFileGroupShape)),
            new KeyValuePair<Type, Type>(typeof(BritetecTilesShape), typeof(BritetecFileTilesShape)),
        };

        private static Dictionary<Type, Type> s_objFileItemTypeFromItemType = null;
        private static object s_objFileItemTypeFromItemTypeLock = new object();
        /// <summary>
        /// The dictionary is built on the first call while the lock is held, so concurrent first
        /// calls cannot build it twice. A duplicate key in the table would make Add throw.
        /// </summary>
        private static Type GetFileItemTypeFromItemTypeInternal(Type objItemType)
        {
            lock (s_objFileItemTypeFromItemTypeLock)
            {
                if (s_objFileItemTypeFromItemType == null)
                {
                    s_objFileItemTypeFromItemType = new Dictionary<Type, Type>(s_arrItemTypeToFileItemType.Length);
                    for (int i=0;i<s_arrItemTypeToFileItemType.Length;i++)
                    {
                        KeyValuePair<Type, Type> objTypeLink = s_arrItemTypeToFileItemType[i];
                        s_objFileItemTypeFromItemType.Add(objTypeLink.Key, objTypeLink.Value);
                    }
                }
                // Lookup uses the exact runtime type, so a subclass not listed in the table throws
                // ArgumentException rather than falling back to a base entry.
                if (!s_objFileItemTypeFromItemType.TryGetValue(objItemType, out Type objFileItemType))
                {
                    throw new ArgumentException($"Unable to get file item type from '{objItemType.Name}'!");
                }
                return objFileItemType;
            }
        }
        
        private static Dictionary<Type, Type> s_objItemTypeFromFileItemType = null;
        private static object s_objItemTypeFromFileItemTypeLock = new object();
        private static Type GetItemTypeFromFileItemTypeInternal(Type objFileItemType)
        {
            lock (s_objItemTypeFromFileItemTypeLock)
            {
                if (s_objItemTypeFromFileItemType == null)
                {
                    s_objItemTypeFromFileItemType = new Dictionary<Type, Type>(s_arrItemTypeToFileItemType.Length);
                    for (int i=0;i<s_arrItemTypeToFileItemType.Length;i++)
                    {
                        KeyValuePair<Type, Type> objTypeLink = s_arrItemTypeToFileItemType[i];
                        s_objItemTypeFromFileItemType.Add(objTypeLink.Value, objTypeLink.Key);
                    }
                }
                if (!s_objItemTypeFromFileItemType.TryGetValue(objFileItemType, out Type objItemType))
                {
                    throw new ArgumentException($"Unable to get item type from '{objFileItemType.Name}'!");
                }
                return objItemType;
            }
            
        }
        
        /// <summary>
        /// Creates one file object per live item and appends it to objFileItemList. For example, a
        /// list holding a BritetecImageShape and a BritetecGroupShape yields a
        /// BritetecFileImageShape and a BritetecFileGroupShape, in that order.
        /// </summary>
        public static void ApplyFrom<TFileItem, TItem>(this BritetecFileObjectCollection<TFileItem> objFileItemList, IBritetecFileDataSourceContext objContext, IList<TItem> objItemList)
            where TFileItem : class, IBritetecFileObject
            where TItem : class, IBritetecObject
        {
            if (objItemList.Count > 0)
            {
                for (int i=0;i<objItemList.Count;i++)
                {
                    TItem objItem = objItemList[i];
                    // ReSharper disable once UseMethodIsInstanceOfType
                    TFileItem objFileItem = (TFileItem) ObjectFactory.CreateInstance(GetFileItemTypeFromItemTypeInternal(objItem.GetType()), BindingFlags.Instance | BindingFlags.Public);
                    objFileItem.ApplyFrom(objContext, objItem);
                    objFileItemList.Add(objFileItem);
                }
            }
        }
        
        /// <summary>
        /// The reverse of ApplyFrom: each file item becomes a new live item appended to
        /// objItemList, created from the mapped live type.
        /// </summary>
        public static void ApplyTo<TFileItem, TItem>(this BritetecFileObjectCollection<TFileItem> objFileItemList, IBritetecFileDataSourceContext objContext, IList<TItem> objItemList)
            where TFileItem : class, IBritetecFileObject
            where TItem : class, IBritetecObject
        {
            if (objFileItemList.Count > 0)
            {
                IUISiteManager objUiSiteManager = objContext.UIManager;
                for (int i=0;i<objFileItemList.Count;i++)
                {
                    TFileItem objFileItem = objFileItemList[i];
                    // ReSharper disable once UseMethodIsInstanceOfType
                    TItem objItem = (TItem) ObjectFactory.CreateInstance(GetItemTypeFromFileItemTypeInternal(objFileItem.GetType()), BindingFlags.Instance | BindingFlags.Public);
                    // The new live object is initialized with the UI site manager before the file
                    // data is applied, so ApplyTo works on an object that is already attached to
                    // the UI.
                    UISiteManagerUtility.InitializeObject(objUiSiteManager, objItem);
                    objFileItem.ApplyTo(objContext, objItem);
                    objItemList.Add(objItem);
                }
            }
        }
    }
}
