/*
 * Keeps the bookmarks of one UndoStack, each mapped to the undo unit it marks, in a dictionary
 * created on first use. TryAdd bookmarks the owner's current undo unit, AddInternal lets the owner
 * insert a bookmark it built itself once both units match, and enumeration yields the bookmarks.
 * Dispose empties the dictionary and drops the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Privivan.Undo
{
	/// <summary>
	/// Used to hold a list of bookmarks with the undo stack.
	/// </summary>
	public class BookmarkCollection: DisposableObject, IEnumerable<Bookmark>
	{
		#region Constructor
		/// <summary>Initializes the class.</summary>
		public BookmarkCollection(UndoStack objOwner)
		{
			m_objOwner = objOwner;
		}
		#endregion

		#region Member Variables
		private UndoStack m_objOwner;
		/// <summary>
		/// Keyed by Bookmark instance; Bookmark does not override equality, so two bookmarks with
		/// the same name and unit are separate keys.
		/// </summary>
		private Dictionary<Bookmark, UndoUnit> m_objItems;
		#endregion

		#region Properties
		/// <summary>Gets the owner.</summary>
		public UndoStack Owner
		{
			get
			{
				return m_objOwner;
			}
		}
		private Dictionary<Bookmark, UndoUnit> Items
		{
			get
			{
				if (m_objItems == null)
					m_objItems = new Dictionary<Bookmark, UndoUnit>();
				return m_objItems;
			}
		}
		#endregion
		
		#region Methods
		internal bool IsBookmarkCurrentUndoUnit(Bookmark objBookmark)
		{
			var objCurrentUndoUnit = this.Owner.CurrentUndoUnit;
			// CurrentUndoUnit is null whenever the owner cannot undo, so this is false then.
			return objCurrentUndoUnit != null &&  objBookmark.UndoUnit == objCurrentUndoUnit;
		}
		#endregion
		
		#region Methods
		/// <summary>Gets the bookmark.</summary>
		public bool TryGetValue(Bookmark objBookmark, out UndoUnit objResult)
		{
			return Items.TryGetValue(objBookmark, out objResult);
		}
		/// <summary>Determines whether contains the bookmark.</summary>
		public bool Contains(Bookmark objBookmark)
		{
			return Items.ContainsKey(objBookmark);
		}
		/// <summary>Adds bookmark for the last undo unit.</summary>
		public bool TryAdd(string strName, out Bookmark objOutBookmark)
		{
			// The owner returns null when undo is disabled, suspended or at an empty position, and
			// then no bookmark is made and false is returned.
			var objCurrentUndoUnit  = this.Owner.CurrentUndoUnit;
			if(objCurrentUndoUnit != null)
			{
				objOutBookmark = new Bookmark(objCurrentUndoUnit, strName);
				AddInternal(objOutBookmark, objCurrentUndoUnit);
				return true;
			}
			else
			{
				objOutBookmark = null;
				return false;
			}
		}
		/// <summary>Removes the bookmark.</summary>
		public void Remove(Bookmark objBookmark)
		{
			Items.Remove(objBookmark);
		}
		/// <summary>Clears all associations.</summary>
		public void Clear()
		{
			Items.Clear();
		}
		#endregion
		
		#region Methods - Overrides
		internal void AddInternal(Bookmark objBookmark, UndoUnit objUndoUnit)
		{
			if(objBookmark.UndoUnit != objUndoUnit)
				throw new ArgumentException("Undo units are not matching!");
			// Dictionary.Add throws ArgumentException if the same bookmark instance is already
			// present.
			Items.Add(objBookmark, objUndoUnit);
		}
		protected override void Dispose(bool bIsDisposing)
		{
			if(!this.IsDisposed)
			{
				if(bIsDisposing)
				{
					// Checks the field rather than Items so disposing does not create an empty
					// dictionary.
					if(m_objItems != null)
					{
						m_objItems.Clear();
						m_objItems = null;
					}
					m_objOwner = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		#endregion
		
		#region Methods - Overrides
		public IEnumerator GetEnumerator()
		{
			return Items.Keys.GetEnumerator();
		}
		IEnumerator<Bookmark> IEnumerable<Bookmark>.GetEnumerator()
		{
			return Items.Keys.GetEnumerator();
		}
		#endregion
	}
}
