/*
 * Holds a snapshot of TWAIN data sources that the manager built by enumerating, and offers
 * indexed, counted and enumerable read access over an internal list that is created on first use.
 * Items are matched by their identity Id rather than by reference, so two separate wrappers for
 * the same source count as equal. Default does not search the list: it asks the manager for the
 * default identity and wraps it in a new object. A small event-argument class carries a single
 * data source.
 */
using System;
using System.Collections;
using Privivan.Collections;
using Privivan.Windows.Win32;
using Privivan.Ui.Forms.Twain.Api;
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Represents a collection of TWAIN data sources.
	/// </summary>
	public class TwainDataSourceCollection: DisposableObject
		, ICollection
	{
		#region Fields

		/// <summary>
		/// Manager used by Default to read the default identity and to own the new wrapper; it is
		/// dropped on dispose.
		/// </summary>
		private TwainDataSourceManager m_objDataSourceManager;
		private ListBase<TwainDataSource> m_objItems;

		#endregion

		#region Constructors

		internal TwainDataSourceCollection(TwainDataSourceManager objDataSourceManager, TwainDataSource[] arrDataSources)
		{
			if(objDataSourceManager == null)
			{
				throw new ArgumentNullException("objDataSourceManager");
			}

			if(arrDataSources == null)
			{
				throw new ArgumentNullException("arrDataSources");
			}

			m_objDataSourceManager	= objDataSourceManager;

			// Sources are appended in array order, so an index here matches the manager's
			// enumeration order.
			Items.AddRange(arrDataSources);
		}

		#endregion
		#region Internal methods

		private ListBase<TwainDataSource> Items
		{
			get
			{ 
				return GetItems(); 
			}
		}

		/// <summary>
		/// Creates the list lazily, so the indexer, Count and the enumerator never see null; after
		/// Dispose clears the field, the next access yields a new empty list.
		/// </summary>
		private ListBase<TwainDataSource> GetItems()
		{
			if (m_objItems == null)
			{
				m_objItems	= new ListBase<TwainDataSource>();
			}

			return m_objItems;
		}

		#endregion

		public TwainDataSource this[int i]
		{
			get { return Items[i]; }
		}

		private TwainDataSource GetItemById(TW_IDENTITY objIdentity)
		{
			if(objIdentity == null)
			{
				throw new ArgumentNullException("objIdentity");
			}

			// Run through every twain datasource...
			foreach (TwainDataSource objDataSource in this)
			{
				// Matching by Id lets a wrapper created elsewhere, such as one from Default, find
				// its counterpart in this collection.
				if(objDataSource.Identity.Id.Equals(objIdentity.Id))
				{
					return objDataSource;
				}
			}

			throw new ArgumentException("Identity not found!");
		}

		public int IndexOf(TwainDataSource objDataSource)
		{
			if(objDataSource == null)
			{
				throw new ArgumentNullException("objDataSource");
			}
			
			// A linear scan that returns the first matching index, or -1 when nothing matches,
			// including on an empty collection.
			for(int intItemNo = 0; intItemNo < Count; intItemNo++)
			{
				TwainDataSource objItem	= this[intItemNo];

				if (objDataSource.Identity.Id.Equals(objItem.Identity.Id))
				{
					return intItemNo;
				}
			}

			return -1;
		}

		public TwainDataSource Default
		{
			get 
			{ 
				return GetDefaultDataSource(); 
			}
		}

		private TwainDataSource GetDefaultDataSource()
		{
			TW_IDENTITY objSourceId	= m_objDataSourceManager.GetDefaultDataSourceId();

			if(objSourceId == null)
			{
				return null;
			}

			// Each call builds a fresh wrapper, so it is not the same object as any list item; use
			// IndexOf to find its position.
			return new TwainDataSource(m_objDataSourceManager, objSourceId);
		}

		#region DisposableObject members

		/// <summary>
		/// Releases the underlying resources.
		/// </summary>
		/// <param name="bIsDisposing">Flags disposing state.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					if(m_objItems != null)
					{
						m_objItems.Dispose();	
						m_objItems	= null;
					}

					m_objDataSourceManager	= null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion    

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			// Only a TwainDataSource array is accepted; an object array is rejected here, even
			// though ICollection would allow it.
			if(array as TwainDataSource[] == null)
			{
				throw new ArgumentException("Invalid objType of arrComponents!");
			}

			Items.CopyTo((TwainDataSource[])array, index);
		}

		public int Count
		{
			get { return Items.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return null; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Provides data for the events raised for a data source.
	/// </summary>
	public class TwainDataSourceEventArgs : EventArgs
	{
		private TwainDataSource m_objDataSource;

		public TwainDataSourceEventArgs(TwainDataSource objDataSource)
		{
			if(objDataSource == null)
			{
				throw new ArgumentNullException("objDataSource");
			}

			m_objDataSource	= objDataSource;
		}

		public TwainDataSource DataSource
		{
			get { return m_objDataSource; }
		}
	}
}
