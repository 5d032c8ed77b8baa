/*
 * Keeps the tab pages of a TabControlBase in a list that follows the owner's Controls collection.
 * A public insert goes through the owner: InsertCore adds the page as a child control at the
 * requested child index, then puts it at the same position in this list. A non-disposing removal
 * only takes the page out of the owner's controls. InsertInternal and RemoveInternal change the
 * list directly without touching controls, and the key methods find pages by their Name.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Privivan.Collections;



namespace Privivan.Ui.Forms
{
	public class TabPageBaseCollection : LookupListBase<TabPageBase>
	{
		private TabControlBase m_objOwner;

		/// <summary>
		/// The owner is stored without a null check, and InsertCore and RemoveCore dereference it.
		/// </summary>
		public TabPageBaseCollection(TabControlBase objOwner)
		{
			m_objOwner = objOwner;
		}



		protected override bool DisposeItems
		{
			get
			{
				return false;
			}
		}
	
		protected override bool AllowNull
		{
			get
			{
				return false;
			}
		}

		protected TabControlBase Owner
		{
			get
			{
				return m_objOwner;
			}
		}

		public void Add(string strText)
		{
			TabPageBase objItem = new TabPageBase();
			objItem.Text = strText;
			
			Add(objItem);
		}

		public void Add(string strKey, string strText)
		{
			TabPageBase objItem = new TabPageBase();
			objItem.Name = strKey;
			objItem.Text = strText;
			
			Add(objItem);
		}

		public virtual bool ContainsKey(string strKey)
		{
			return (IndexOfKey(strKey) >= 0);
		}
		
		/// <summary>
		/// Returns the first page whose Name equals the key under the ordinal, case-sensitive
		/// comparison of string.Equals. A null or empty key, or no match, gives -1. When two pages
		/// share a name, the later one is never found by key.
		/// </summary>
		public virtual int IndexOfKey(string strKey)
		{
			if ( !string.IsNullOrEmpty(strKey) )
			{
				for ( int i = 0; i < Count; ++i )
				{
					if ( string.Equals(this[i].Name, strKey) )
					{
						return i;
					}
				}
			}
			
			return -1;
		}

		public void Insert(int intIndex, string strText)
		{
			TabPageBase objItem = new TabPageBase();
			objItem.Text = strText;
			
			Insert(intIndex, objItem);
		}

		public void Insert(int intIndex, string strKey, string strText)
		{
			TabPageBase objItem = new TabPageBase();
			objItem.Text = strText;
			objItem.Name = strKey;
			
			Insert(intIndex, objItem);
		}

		/// <summary>
		/// After the page is added as a control, it is looked up again and removed from this list
		/// without disposal, so that base.InsertCore leaves it at intIndex in both the list and the
		/// child order.
		/// </summary>
		protected override void InsertCore(int intIndex, TabPageBase objItem)
		{
			Owner.Controls.Add(objItem);
			Owner.Controls.SetChildIndex(objItem, intIndex);
			
			int intItemIndex = IndexOf(objItem);
			
			base.RemoveCore(intItemIndex, objItem, false);
			
			base.InsertCore(intIndex, objItem);
		}

		internal void InsertInternal(int intIndex, TabPageBase objItem)
		{
			base.InsertCore(intIndex, objItem);
		}

		internal void RemoveInternal(int intIndex, TabPageBase objItem)
		{
			base.RemoveCore(intIndex, objItem, false);
		}

		/// <summary>
		/// Outside disposal only the control is removed; the list itself is changed through
		/// RemoveInternal.
		/// </summary>
		protected override void RemoveCore(int intIndex, TabPageBase objItem, bool bIsDisposing)
		{
			if ( !bIsDisposing )
			{
				Owner.Controls.Remove(objItem);
				return;
			}
			
			base.RemoveCore(intIndex, objItem, bIsDisposing);
		}

		public virtual void RemoveByKey(string strKey)
		{
			int intIndex = IndexOfKey(strKey);
			
			if ( intIndex >= 0 )
			{
				RemoveAt(intIndex);
			}
		}

		/// <summary>
		/// Returns null rather than throwing for an empty or unknown key.
		/// </summary>
		public virtual TabPageBase this[string strKey]
		{
			get
			{
				if ( !string.IsNullOrEmpty(strKey) )
				{
					int intIndex = IndexOfKey(strKey);
					if ( intIndex >= 0 )
					{
						return this[intIndex];
					}
				}
				
				return null;
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{	
			if ( !IsDisposed )
			{
				if ( bIsDisposing )
				{
					Clear(true);
					
					// The owner reference is dropped only after the pages are cleared.
					m_objOwner = null;
				}
			}
			
			base.Dispose(bIsDisposing);
		}
	}
}
