/*
 * Exposes a TabControlBase's pages as an IList<IWizardProgressItem> by casting between the two
 * types on each access, which lets the wizard progress code index, search and enumerate them.
 * Lookups through the interface return -1 or false for items that are not TabPageBase. Add, Insert
 * and the indexer setter cast directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
	public class WizardTabPageCollection : TabPageBaseCollection, IList<IWizardProgressItem>
	{
		public WizardTabPageCollection(TabControlBase objOwner) : base(objOwner)
		{
		}

		public new IWizardProgressItem this[int index]
		{
			get
			{
				return (IWizardProgressItem)base[index];
			}
			set
			{
				base[index] = (TabPageBase)value;
			}
		}

		#region IList<IWizardProgressItem> Members

		int IList<IWizardProgressItem>.IndexOf(IWizardProgressItem item)
		{
			TabPageBase objTabPage = item as TabPageBase;
			return objTabPage != null ? this.IndexOf(objTabPage) : -1;
		}

		void IList<IWizardProgressItem>.Insert(int index, IWizardProgressItem item)
		{
			this.Insert(index, (TabPageBase)item);
		}

		#endregion

		#region ICollection<IWizardProgressItem> Members

		void ICollection<IWizardProgressItem>.Add(IWizardProgressItem item)
		{
			this.Add((TabPageBase)item);
		}

		bool ICollection<IWizardProgressItem>.Contains(IWizardProgressItem item)
		{
			TabPageBase objTabPage = item as TabPageBase;
			return objTabPage != null && this.Contains(objTabPage);
		}

		/// <summary>
		/// Writes Count items starting at arrayIndex with no size check of its own; array indexing
		/// raises if the array is too short.
		/// </summary>
		void ICollection<IWizardProgressItem>.CopyTo(IWizardProgressItem[] array, int arrayIndex)
		{
			for (int intIndex = 0; intIndex < this.Count; intIndex++)
			{
				array[arrayIndex + intIndex] = this[intIndex];
			}
		}

		bool ICollection<IWizardProgressItem>.Remove(IWizardProgressItem item)
		{
			// Removal reuses the interface IndexOf, so an item that is not a TabPageBase returns
			// false rather than throwing.
			int intIndex = ((IList<IWizardProgressItem>)this).IndexOf(item);
			if (intIndex < 0)
			{
				return false;
			}
			this.RemoveAt(intIndex);
			return true;
		}

		#endregion

		#region IEnumerable<IWizardProgressItem> Members

		IEnumerator<IWizardProgressItem> IEnumerable<IWizardProgressItem>.GetEnumerator()
		{
			// Count is read again on each step, so items added or removed during enumeration
			// change what is yielded.
			for (int intIndex = 0; intIndex < this.Count; intIndex++)
			{
				yield return this[intIndex];
			}
		}

		#endregion
	}
}
