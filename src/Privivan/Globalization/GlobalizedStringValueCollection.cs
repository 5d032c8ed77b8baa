using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Privivan.Globalization
{
	/// <summary>
	/// The texts of a <see cref="GlobalizedString"/>, at most one for each locale.
	/// </summary>
	[Serializable]
	public class GlobalizedStringValueCollection : Collection<GlobalizedStringValue>, IGlobalizedStringValueCollection
	{
		#region Construction

		public GlobalizedStringValueCollection()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// The value of a locale.
		/// </summary>
		/// <exception cref="KeyNotFoundException">Thrown if the collection holds no value for the locale.</exception>
		public GlobalizedStringValue this[ELocale intLocale]
		{
			get
			{
				GlobalizedStringValue objValue;
				if (!TryGetValue(intLocale, out objValue))
				{
					throw new KeyNotFoundException("No value for the locale '" + intLocale + "'!");
				}

				return objValue;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Finds the value of a locale.
		/// </summary>
		public bool TryGetValue(ELocale intLocale, out GlobalizedStringValue objOutValue)
		{
			int intIndex = IndexOf(intLocale);
			objOutValue = (intIndex >= 0) ? this[intIndex] : null;
			return intIndex >= 0;
		}

		/// <summary>
		/// True if the collection holds a value for the locale.
		/// </summary>
		public bool Contains(ELocale intLocale)
		{
			return IndexOf(intLocale) >= 0;
		}

		/// <summary>
		/// Removes the value of a locale; false if there was none.
		/// </summary>
		public bool Remove(ELocale intLocale)
		{
			int intIndex = IndexOf(intLocale);
			if (intIndex < 0)
			{
				return false;
			}

			RemoveAt(intIndex);
			return true;
		}

		/// <summary>
		/// Sets the text of a locale; a value is added for a locale that has none yet.
		/// </summary>
		public void Add(int intLocaleId, string strText)
		{
			GlobalizedStringValue objValue;
			if (TryGetValue((ELocale)intLocaleId, out objValue))
			{
				objValue.Text = strText;
			}
			else
			{
				Add(new GlobalizedStringValue((ELocale)intLocaleId, strText));
			}
		}

		/// <summary>
		/// The position of the value of a locale, or -1.
		/// </summary>
		public int IndexOf(ELocale intLocale)
		{
			for (int iIndex = 0; iIndex < Count; iIndex++)
			{
				if (this[iIndex].Locale == intLocale)
				{
					return iIndex;
				}
			}

			return -1;
		}

		/// <summary>
		/// A null value, or a second value for a locale, is refused.
		/// </summary>
		protected override void InsertItem(int intIndex, GlobalizedStringValue objItem)
		{
			if (objItem == null)
			{
				throw new ArgumentNullException("objItem");
			}

			if (Contains(objItem.Locale))
			{
				throw new ArgumentException("The collection holds a value for the locale '" + objItem.Locale + "' already!", "objItem");
			}

			base.InsertItem(intIndex, objItem);
		}

		/// <summary>
		/// A null value, or a value whose locale another position holds, is refused.
		/// </summary>
		protected override void SetItem(int intIndex, GlobalizedStringValue objItem)
		{
			if (objItem == null)
			{
				throw new ArgumentNullException("objItem");
			}

			int intExisting = IndexOf(objItem.Locale);
			if (intExisting >= 0 && intExisting != intIndex)
			{
				throw new ArgumentException("The collection holds a value for the locale '" + objItem.Locale + "' already!", "objItem");
			}

			base.SetItem(intIndex, objItem);
		}

		IEnumerator<IGlobalizedStringValue> IEnumerable<IGlobalizedStringValue>.GetEnumerator()
		{
			foreach (GlobalizedStringValue objValue in this)
			{
				yield return objValue;
			}
		}
		#endregion
	}
}
