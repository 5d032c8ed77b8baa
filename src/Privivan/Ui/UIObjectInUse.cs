/*
 * Records which owner UIObjects are currently using this object, with one UIObjectInUseDescriptor
 * per owner holding the add state and an optional owner property name. The dictionary is created
 * lazily through InUseBy, while the read-only members check the field directly and never allocate
 * it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Privivan.Ui
{
	[Serializable]
	public abstract class UIObjectInUse : UIObject, IUIObjectInUse
	{
		// {{{ Members

		private Dictionary<UIObject,UIObjectInUseDescriptor> m_objInUseBy;

		// }}} Members
		// {{{ Constructors

		protected UIObjectInUse()
			: base()
		{}

		protected UIObjectInUse(System.Runtime.Serialization.SerializationInfo objInfo, System.Runtime.Serialization.StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{}

		// }}} Constructors
		// {{{ Properties

		[System.ComponentModel.Browsable(false)]
		private Dictionary<UIObject,UIObjectInUseDescriptor> InUseBy
		{
			get
			{
				if(m_objInUseBy == null) { m_objInUseBy = new Dictionary<UIObject,UIObjectInUseDescriptor>(); }
				return m_objInUseBy;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsInUseByAny
		{
			get
			{
				return (m_objInUseBy != null) && (m_objInUseBy.Count > 0);
			}
		}

		// }}} Properties
		// {{{ Methods

		public bool IsInUseBy(UIObject objOwner)
		{
			return (m_objInUseBy != null) && m_objInUseBy.ContainsKey(objOwner);
		}

		public int AddInUseBy(UIObject objOwner, EUIObjectInUseAddState intState, string strOwnerPropertyName = null)
		{
			UIObjectInUseDescriptor objOldInUse;
    		// An owner that is already present has its descriptor replaced, so each owner counts
    		// once: adding A, A again, then B returns 1, 1, 2.
    		if(InUseBy.TryGetValue(objOwner, out objOldInUse))
			{
    			InUseBy[objOwner] = new UIObjectInUseDescriptor(objOwner, intState, strOwnerPropertyName);
			}
    		else
			{
    			InUseBy.Add(objOwner,new UIObjectInUseDescriptor(objOwner, intState, strOwnerPropertyName));
			}
			return InUseBy.Count;
		}

		public int RemoveInUseBy(UIObject objOwner, EUIObjectInUseRemoveState intState)
		{
			UIObjectInUseDescriptor objOldInUse;
			// Removing an absent owner changes nothing; the return value is the number of owners
			// left, which is 0 after the last one is removed.
			if(InUseBy.TryGetValue(objOwner, out objOldInUse))
			{
				InUseBy.Remove(objOwner);
			}
			return InUseBy.Count;
		}

		public void ClearInUseBy()
		{
			// Drops the whole map, so IsInUseByAny then reports false and the next AddInUseBy
			// builds a new one.
			m_objInUseBy = null;
		}

		public UIObjectInUseDescriptor[] GetInUseBy()
		{
			if(m_objInUseBy != null)
			{
				return DictionaryUtility.ToArray(m_objInUseBy.Values);
			}
			// Returns EmptyArray rather than null when no owner has been recorded.
			return UIObjectInUseDescriptor.EmptyArray;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if(!IsDisposed)
			{
				// Only the first Dispose with bIsDisposing true drops the map, while base.Dispose
				// runs on every call.
				if(bIsDisposing && (m_objInUseBy != null))
				{
					m_objInUseBy = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		// }}} Methods
	}
}
