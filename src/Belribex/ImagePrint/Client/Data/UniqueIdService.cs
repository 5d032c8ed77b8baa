using System;
using System.Collections.Generic;
using Privivan;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data
{
	/// <summary>
	/// The document's unique ID provider: hands out positive ids that no registered object holds,
	/// and ties each registered id to its object until the ids are reset (a new document).
	/// </summary>
	public class UniqueIdService : DisposableObject, IUniqueIdProvider
	{
		private readonly object m_objLock = new object();
		private Dictionary<int, object> m_objInstanceFromId = new Dictionary<int, object>();
		private int m_intLastId = BritetecObjectWithId.InvalidId;

		public UniqueIdService()
		{
		}

		/// <summary>
		/// Returns the next id above every id handed out or registered so far; ids read from a
		/// file (registered with a higher value) are never handed out again.
		/// </summary>
		public int CreateUniqueId()
		{
			lock(m_objLock)
			{
				do
				{
					m_intLastId++;
				}
				while(m_objInstanceFromId.ContainsKey(m_intLastId));

				return m_intLastId;
			}
		}

		/// <summary>
		/// Ties the id to the instance. An id that is not valid, or that another instance already
		/// holds, throws.
		/// </summary>
		public void RegisterUniqueId(int intUniqueId, object objInstance)
		{
			if(BritetecObjectWithId.IsValidId(intUniqueId) == false)
			{
				throw new ArgumentOutOfRangeException(nameof(intUniqueId), intUniqueId, "The unique ID must be positive!");
			}

			lock(m_objLock)
			{
				if(m_objInstanceFromId.TryGetValue(intUniqueId, out object objRegistered) && (ReferenceEquals(objRegistered, objInstance) == false))
				{
					throw new ApplicationException(string.Format("The unique ID {0} has already been registered!", intUniqueId));
				}

				m_objInstanceFromId[intUniqueId] = objInstance;

				if(intUniqueId > m_intLastId)
				{
					m_intLastId = intUniqueId;
				}
			}
		}

		public bool IsRegisteredUniqueId(int intUniqueId)
		{
			lock(m_objLock)
			{
				return m_objInstanceFromId.ContainsKey(intUniqueId);
			}
		}

		/// <summary>
		/// Forgets every registered id and starts handing out ids from 1 again.
		/// </summary>
		public void ResetUniqueId()
		{
			lock(m_objLock)
			{
				m_objInstanceFromId.Clear();
				m_intLastId = BritetecObjectWithId.InvalidId;
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					ResetUniqueId();
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
