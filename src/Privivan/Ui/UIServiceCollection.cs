/*
 * Maps service types to UI services. Each type is registered either with a fixed instance or with
 * a callback. The dictionary is created on the first Add, and lookups read the field directly, so
 * querying an empty collection allocates nothing. A callback runs again on every lookup, and its
 * result is not stored.
 */
using System;
using System.Collections.Generic;

namespace Privivan.Ui
{
	public class UIServiceCollection
	{
		#region Variables
		private Dictionary<Type, ServiceEntry> m_objItems;
		#endregion

		#region Constructor
		public UIServiceCollection() : base()
		{ }
		#endregion

		#region Private Properties
		/// <summary>
		/// Creates the dictionary on first use; only the Add methods go through here.
		/// </summary>
		private Dictionary<Type, ServiceEntry> Items
		{
			get
			{
				if (m_objItems == null)
				{
					m_objItems = new Dictionary<Type, ServiceEntry>();
				}

				return m_objItems;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Dictionary.Add throws ArgumentException when the type is already registered, so each
		/// type can be registered once.
		/// </summary>
		public void Add(Type objServiceType, IUIService objServiceHandler)
		{
			Items.Add(objServiceType, new ValueServiceEntry(objServiceHandler));
		}

		/// <summary>
		/// The key is the static type TService, not the handler's runtime type.
		/// </summary>
		public void Add<TService>(TService objServiceHandler)
			where TService : class, IUIService
		{
			Add(typeof(TService), objServiceHandler);
		}

		public void Add(Type objServiceType, UIServiceCallback objCallback)
		{
			Items.Add(objServiceType, new CallbackServiceEntry(objCallback));
		}

		public void Add<TService>(UIServiceCallback objCallback)
			where TService : class, IUIService
		{
			Add(typeof(TService), objCallback);
		}

		/// <summary>
		/// A registered type returns true even if its callback yields null.
		/// </summary>
		public bool TryGetValue(Type objServiceType, out IUIService objOutService)
		{
			if(m_objItems!=null && m_objItems.TryGetValue(objServiceType, out ServiceEntry objServiceEntry))
			{
				objOutService = objServiceEntry.GetValue();
				return true;
			}
			else
			{
				objOutService = null;
				return false;
			}
		}
		#endregion

		#region Private Class
		/// <summary>
		/// Invokes the callback on every GetValue call.
		/// </summary>
		private sealed class CallbackServiceEntry : ServiceEntry
		{
			private readonly UIServiceCallback m_objCallback;

			public CallbackServiceEntry(UIServiceCallback objCallback)
			{
				m_objCallback = objCallback;
			}

			public override IUIService GetValue()
			{
				return m_objCallback.Invoke();
			}
		}

		private sealed class ValueServiceEntry : ServiceEntry
		{
			private readonly IUIService m_objService;

			public ValueServiceEntry(IUIService objService)
			{
				m_objService = objService;
			}

			public override IUIService GetValue()
			{
				return m_objService;
			}
		}

		/// <summary>
		/// Common base that lets a dictionary entry hold either a fixed service or a callback.
		/// </summary>
		private abstract class ServiceEntry
		{
			public abstract IUIService GetValue();
		}
		#endregion
	}
}
