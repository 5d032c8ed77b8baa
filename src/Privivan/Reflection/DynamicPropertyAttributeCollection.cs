/*
 * A list of Attribute objects that reports AllowNull and DisposeItems as false, adding lookup and
 * removal by attribute type. Both paths first require the type to be Attribute or a subclass, then
 * test items with IsInstanceOfType; lookup returns the first match in list order or null, while
 * removal deletes every match.
 */
using System;

using Privivan.Collections;

namespace Privivan.Reflection
{
	public class DynamicPropertyAttributeCollection : ListBase<Attribute>
	{
		#region Constructor

		public DynamicPropertyAttributeCollection()
		{
		}

		#endregion

		#region Overridden Properties

		protected override bool AllowNull
		{
			get { return false; }
		}

		protected override bool DisposeItems
		{
			get { return false; }
		}

		#endregion

		public bool Contains(Type objAttributeType)
		{
			return GetAttributeFromType(objAttributeType) != null;
		}

		public Attribute this[Type objAttributeType]
		{
			get { return GetAttributeFromType(objAttributeType); }
		}

		private Attribute GetAttributeFromType(Type objAttributeType)
		{
			if (objAttributeType == null)
				throw new ArgumentNullException(nameof(objAttributeType));
			if (typeof
				    (Attribute)
				    .IsAssignableFrom(objAttributeType) == false)
			{
				throw new ArgumentException("Specified type is not a Attribute!");
			}

			for (int i = 0; i < this.Count; i++)
			{
				var attribute = this[i];
				// IsInstanceOfType also matches subclasses, so asking for typeof(Attribute)
				// returns the first non-null item.
				if (attribute != null && objAttributeType.IsInstanceOfType(attribute))
					return attribute;
			}
			return null;
		}

		public bool Remove(Type objAttributeType)
		{
			if (objAttributeType == null)
				throw new ArgumentNullException(nameof(objAttributeType));
			if (typeof
				    (Attribute)
				    .IsAssignableFrom(objAttributeType) == false)
			{
				throw new ArgumentException("Specified type is not a Attribute!");
			}

			bool blnResult = false;
			// Walking backwards means RemoveAt(i) only shifts items already checked; matches at 1
			// and 3 are removed as 3, then 1.
			for (int i = this.Count - 1; i >= 0; i--)
			{
				var attribute = this[i];
				if (attribute != null && objAttributeType.IsInstanceOfType(attribute))
				{
					blnResult = true;
					this.RemoveAt(i);
				}
			}
			// True when at least one item was removed, false when none matched.
			return blnResult;
		}
	}
}
