using System;
using System.ComponentModel;
using Privivan.Collections;

namespace Privivan.Undo
{
	#region ModifiedMemberCollection
	/// <summary>
	/// Used to hold a list of modified members for an object.
	/// </summary>
	public class ModifiedMemberCollection: System.Collections.Generic.List<MemberDescriptor>
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ModifiedMemberCollection class.
		/// </summary>
		public ModifiedMemberCollection()
		{
		}
		#endregion
		#region Methods
		/// <summary>
		/// Membership uses the list's equality check on MemberDescriptor; the cost is linear.
		/// </summary>
		public void AddIfNotExists(MemberDescriptor objMember)
		{
			if(!Contains(objMember))
				Add(objMember);
		}
		#endregion
	}
	#endregion
	#region ModifiedObject
	/// <summary>
	/// Used to hold information about a modified object.
	/// </summary>
	public sealed class ModifiedObject
	{
		/// <summary>
		/// Created on first access so objects with no changed members allocate no list.
		/// </summary>
		private ModifiedMemberCollection m_Members = null;
		/// <summary>
		/// Initializes a new instance of the ModifiedObject class.
		/// </summary>
		public ModifiedObject(object objObject, EModifiedState intModifiedState, DateTime dtLastChange)
		{
			this.Object = objObject;
			this.ModifiedState = intModifiedState;
			this.LastChange = dtLastChange;
		}
		#region Properties
		/// <summary>
		/// Gets or sets the object.
		/// </summary>
		public object Object{get; private set;}
		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		public EModifiedState ModifiedState{get; internal set;}
		/// <summary>
		/// Gets the last change dt.
		/// </summary>
		public DateTime LastChange{get; internal set;}
		/// <summary>
		/// Gets the members.
		/// </summary>
		public ModifiedMemberCollection Members
		{
			get
			{
				if(m_Members == null)
				{
					m_Members = new ModifiedMemberCollection();
				}
				return m_Members;
			}
		}
		#endregion
	}
	#endregion
	#region ModifiedObjectCollection
	/// <summary>
	/// Used to hold a list of modified objects.
	/// </summary>
	public class ModifiedObjectCollection: System.Collections.Generic.List<ModifiedObject>
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ModifiedObjectCollection class.
		/// </summary>
		public ModifiedObjectCollection()
		{
		}
		#endregion
		#region Methods
		/// <summary>
		/// Gets the item by object.
		/// </summary>
		public ModifiedObject GetItemByObject(object objItem)
		{
			// Objects match by reference; a missing object throws, so check ContainsObject first.
			if(objItem == null)
				throw new ArgumentNullException("objItem");
			for(int intLoopIndex = 0; intLoopIndex < Count; intLoopIndex++)
			{
				var objModifiedObject = this[intLoopIndex];
				if(objItem == objModifiedObject.Object)
					return objModifiedObject;
			}
			throw new ApplicationException("Item not found!");
		}
		/// <summary>
		/// Determines whether contains the object.
		/// </summary>
		public bool ContainsObject(object objItem)
		{
			// Reference comparison, linear in the count; a null argument matches only an entry
			// whose object is null.
			for(int intLoopIndex = 0; intLoopIndex < Count; intLoopIndex++)
			{
				var objModifiedObject = this[intLoopIndex];
				if(objItem == objModifiedObject.Object)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Filters the state.
		/// </summary>
		public ModifiedObjectCollection Filter(EModifiedState intState)
		{
			// Returns a new list holding the same ModifiedObject instances, so edits to them show
			// in both lists.
			var objModifiedObjects = new ModifiedObjectCollection();
			for(int intLoopIndex = 0; intLoopIndex < Count; intLoopIndex++)
			{
				var objModifiedObject = this[intLoopIndex];
				if(objModifiedObject.ModifiedState == intState)
					objModifiedObjects.Add(objModifiedObject);
			}
			return objModifiedObjects;
		}
		#endregion
	}
	#endregion
}
