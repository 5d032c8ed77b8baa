/*
 * Base deriving from MarshalByRefObject, with paired read-lock and write-lock hooks that do
 * nothing until overridden.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Privivan
{
	[Serializable]
	[ComVisible(false)]
	[XmlType(IncludeInSchema = false)]
	public abstract class SynchronizableObject : MarshalByRefObject
	{
		protected SynchronizableObject()
		{
		}

		protected SynchronizableObject(SerializationInfo objInfo, StreamingContext objStreamingContext) :
			this()
		{
		}

		/// <summary>
		/// Overrides supply the actual locking; with the base versions every Enter and Leave is a
		/// no-op.
		/// </summary>
		protected virtual void EnterReadLock()
		{
		}

		protected virtual void LeaveReadLock()
		{
		}

		protected virtual void EnterWriteLock()
		{
		}

		protected virtual void LeaveWriteLock()
		{
		}
	}
}
