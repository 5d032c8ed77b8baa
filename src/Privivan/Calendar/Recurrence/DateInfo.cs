/*
 * Pairs an enum value with a display name and offers lookup by value in an array of such pairs.
 * Find returns the first entry whose value matches, or null when none does. Get does the same
 * lookup but throws when nothing matches.
 */
using System;

namespace Privivan.Calendar.Recurrence
{
	public abstract class DateInfo<T> where T: struct
	{
		protected DateInfo(T objValue, string strDisplayName)
		{
			this.Value = objValue;
			this.DisplayName = strDisplayName;
		}

        public T Value { get; private set; }
        public string DisplayName { get; private set; }

		/// <summary>
		/// A null or empty display name falls back to the default object text, which is the type
		/// name.
		/// </summary>
		public override string ToString()
		{
			string strDisplayName = this.DisplayName;
			if (!String.IsNullOrEmpty(strDisplayName))
				return strDisplayName;
			return base.ToString();
		}

		public static DateInfo<T> Find(T objValue, DateInfo<T>[] arrItems)
		{
			for (int ni = 0; ni < arrItems.Length; ni ++)
			{
				DateInfo<T> objItem = arrItems[ni];
				// The values are compared with object.Equals, so matching is by enum value and not
				// by reference.
				if (object.Equals(objItem.Value, objValue))
					return objItem;
			}
            return null;
		}

		public static DateInfo<T> Get(T objValue, DateInfo<T>[] arrItems)
		{
			DateInfo<T> objItem = Find(objValue, arrItems);
			if (objItem == null)
				throw new ArgumentException("Item not found!", "objValue");
			return objItem;
		}
	}
}
