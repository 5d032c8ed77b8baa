using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Privivan.Reflection
{
    /// <summary>
    /// Creates objects by type, and numbers objects.
    /// </summary>
    public static class ObjectFactory
    {
        private static long s_lngLastUniqueId;
        private static readonly ConditionalWeakTable<object, object> s_objUniqueIds = new ConditionalWeakTable<object, object>();

        /// <summary>
        /// Creates an object of the type through its parameterless constructor, looked up with the
        /// binding flags (so a non-public constructor can be used when the flags ask for it).
        /// </summary>
        public static object CreateInstance(Type objType, BindingFlags intBindingFlags)
        {
            return Activator.CreateInstance(objType, intBindingFlags, null, new object[0], null);
        }

        /// <summary>
        /// An id that no other object gets in this process; the same object always gets the same
        /// id. Ids start at 1.
        /// </summary>
        public static long GetUniqueId(object objItem)
        {
            return (long)s_objUniqueIds.GetValue(objItem, delegate (object objKey) { return Interlocked.Increment(ref s_lngLastUniqueId); });
        }
    }
}
