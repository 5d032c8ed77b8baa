using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace Privivan.Globalization
{
	/// <summary>
	/// General globalized string.
	/// </summary>
	public interface IGlobalizedString
	{
		/// <summary>
		/// A list of globalized text strings.
		/// </summary>
		IGlobalizedStringValueCollection Values { get; }
	}

	/// <summary>
	/// Globalized string value.
	/// </summary>
	public interface IGlobalizedStringValue
	{
		/// <summary>
		/// The text content.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Locale-ID number.
		/// </summary>
		int LocaleId { get; set; }
	}

	/// <summary>
	/// Collection of globalized string values.
	/// </summary>
	public interface IGlobalizedStringValueCollection : IEnumerable<IGlobalizedStringValue>
	{
		/// <summary>
		/// Adds a text for a locale.
		/// </summary>
		/// <param name="intLocaleId">Locale-ID number.</param>
		/// <param name="strText">The text content.</param>
		void Add(int intLocaleId, string strText);
	}

	/// <summary>
	/// A text held in several languages, one value a locale. It is read and written for the
	/// current culture of a culture manager; reading falls back to the text of the neutral
	/// culture when the current culture has none.
	/// </summary>
	[Serializable]
	[TypeConverter("Privivan.Globalization.Design.GlobalizedStringConverter")]
	[Editor("Privivan.Globalization.Design.GlobalizedStringEditor", typeof(UITypeEditor))]
	public class GlobalizedString : IGlobalizedString, ICloneable
	{
		private GlobalizedStringValueCollection m_objValues;

		public GlobalizedString()
		{
		}

		/// <summary>
		/// The texts, one a locale. Created on first access.
		/// </summary>
		public GlobalizedStringValueCollection Values
		{
			get
			{
				if (m_objValues == null)
				{
					m_objValues = new GlobalizedStringValueCollection();
				}

				return m_objValues;
			}
		}

		IGlobalizedStringValueCollection IGlobalizedString.Values
		{
			get { return Values; }
		}

		/// <summary>
		/// The text for the current culture of the manager, else for its neutral culture, else an
		/// empty string.
		/// </summary>
		public string GetValue(ICultureManager objCultureManager)
		{
			if (objCultureManager == null)
			{
				throw new ArgumentNullException("objCultureManager");
			}

			return GetValue(objCultureManager.CurrentCulture, objCultureManager.NeutralCulture);
		}

		/// <summary>
		/// The text for the current culture, else for the neutral culture, else an empty string.
		/// A null culture has no text.
		/// </summary>
		public string GetValue(CultureInfo objCurrentCulture, CultureInfo objNeutralCulture)
		{
			return GetValue(objCurrentCulture, objNeutralCulture, EGlobalizedStringGetValueOptions.UseDefaultIfNotExists);
		}

		/// <summary>
		/// The text for the current culture; the options say whether the neutral culture's text
		/// stands in for a missing one, and whether a missing text is null or an empty string.
		/// </summary>
		public string GetValue(CultureInfo objCurrentCulture, CultureInfo objNeutralCulture, EGlobalizedStringGetValueOptions intOptions)
		{
			return GetValueCore(ToLocale(objCurrentCulture), ToLocale(objNeutralCulture), intOptions);
		}

		/// <summary>
		/// Sets the text for the current culture of the manager, adding a value for it if needed.
		/// </summary>
		public void SetValue(ICultureManager objCultureManager, string strValue)
		{
			if (objCultureManager == null)
			{
				throw new ArgumentNullException("objCultureManager");
			}

			SetValue(objCultureManager.CurrentCulture, strValue);
		}

		/// <summary>
		/// Sets the text for a culture, adding a value for it if needed.
		/// </summary>
		public void SetValue(CultureInfo objCulture, string strValue)
		{
			if (objCulture == null)
			{
				throw new ArgumentNullException("objCulture");
			}

			SetValueCore(ToLocale(objCulture), EGlobalizedStringSetValueOptions.CreateValueIfNotExists, strValue);
		}

		protected virtual string GetValueCore(ELocale intCurrentLocale, ELocale intNeutralLocale, EGlobalizedStringGetValueOptions intOptions)
		{
			GlobalizedStringValue objValue;
			if (Values.TryGetValue(intCurrentLocale, out objValue))
			{
				return objValue.Text;
			}

			if ((intOptions & EGlobalizedStringGetValueOptions.UseDefaultIfNotExists) == EGlobalizedStringGetValueOptions.UseDefaultIfNotExists &&
				Values.TryGetValue(intNeutralLocale, out objValue))
			{
				return objValue.Text;
			}

			if ((intOptions & EGlobalizedStringGetValueOptions.ReturnNullIfNotExists) == EGlobalizedStringGetValueOptions.ReturnNullIfNotExists)
			{
				return null;
			}

			return string.Empty;
		}

		protected virtual void SetValueCore(ELocale intLocale, EGlobalizedStringSetValueOptions intOptions, string strValue)
		{
			GlobalizedStringValue objValue;
			if (Values.TryGetValue(intLocale, out objValue))
			{
				objValue.Text = strValue;
			}
			else if ((intOptions & EGlobalizedStringSetValueOptions.CreateValueIfNotExists) == EGlobalizedStringSetValueOptions.CreateValueIfNotExists)
			{
				Values.Add(new GlobalizedStringValue(intLocale, strValue));
			}
		}

		/// <summary>
		/// A copy of the same type whose texts can be changed without touching this one.
		/// </summary>
		public GlobalizedString Clone()
		{
			var objCopy = (GlobalizedString)MemberwiseClone();
			objCopy.m_objValues = null;
			if (m_objValues != null)
			{
				foreach (GlobalizedStringValue objValue in m_objValues)
				{
					objCopy.Values.Add(objValue.Clone());
				}
			}

			return objCopy;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		private static ELocale ToLocale(CultureInfo objCulture)
		{
			return (objCulture == null) ? ELocale.None : (ELocale)objCulture.LCID;
		}
	}
}
