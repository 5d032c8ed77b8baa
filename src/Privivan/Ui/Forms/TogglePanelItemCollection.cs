/*
 * Item list owned by a TogglePanel that reports every insert and removal to the panel after the
 * base list has changed. Because of this order, the panel already sees the new Count when it
 * adjusts its selection and repaints.
 */
using System;
using Privivan.Collections;



namespace Privivan.Ui.Forms
{
	public sealed class TogglePanelItemCollection : ListBase<TogglePanelItem>
	{
		private TogglePanel m_objOwner;
		
		/// <summary>
		/// A null owner is rejected at once, since every insert and removal calls back into it.
		/// </summary>
		public TogglePanelItemCollection(TogglePanel objOwner)
		{
			if ( objOwner == null )
			{
				throw new ArgumentNullException("objOwner");
			}
			
			m_objOwner = objOwner;
		}

		protected override bool AllowNull
		{
			get
			{
				return false;
			}
		}

		protected override bool DisposeItems
		{
			get
			{
				return true;
			}
		}
		
		public TogglePanel Owner
		{
			get
			{
				return m_objOwner;
			}
		}

		protected override void InsertCore(int intIndex, TogglePanelItem objItem)
		{
			base.InsertCore (intIndex, objItem);
			
			Owner.ItemInserted(intIndex, objItem);
		}

		protected override void RemoveCore(int intIndex, TogglePanelItem objItem, bool bIsDisposing)
		{
			base.RemoveCore (intIndex, objItem, bIsDisposing);
			
			Owner.ItemRemoved(intIndex);
		}

		protected override void Dispose(bool bIsDisposing)
		{	
			if ( !IsDisposed )
			{
				if ( bIsDisposing )
				{
					// Clear runs before the owner reference is dropped, so any removal callbacks
					// it triggers still reach the panel.
					Clear(true);
					
					m_objOwner = null;
				}
			}
			
			base.Dispose(bIsDisposing);
		}
	}
}
