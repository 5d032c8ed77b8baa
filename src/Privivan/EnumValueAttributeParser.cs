/*
 * Maps between the names and values of one enum type and parses strings with that map. The
 * constructor asks EnumUtility for optional default and unknown values, then walks the enum
 * fields, using a non-empty EnumMember Value instead of the field name, and fills a name-to-value
 * and a value-to-name dictionary. TryParse splits comma-separated input for flags enums and ORs
 * the parts, while TryParseSingle substitutes the unknown value for names it cannot find.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Privivan;
using Privivan.Reflection;

namespace Privivan
{
	public class EnumValueAttributeParser
	{
		public const char FlagsSeparator = ',';

		/// <summary>
		/// Name keys compare with OrdinalIgnoreCase, so "read" and "READ" find the same value.
		/// </summary>
		private Dictionary<string, object> m_objNameToValueLookup;
		/// <summary>
		/// Keyed by the boxed enum value using its default equality.
		/// </summary>
		private Dictionary<object, string> m_objValueToNameLookup;

		public EnumValueAttributeParser(Type objEnumType)
		{
			this.EnumType = objEnumType;

			// Default value
			object objDefaultValue;
			if (EnumUtility.TryGetDefaultValue(objEnumType, out objDefaultValue))
			{
				this.DefaultValue = objDefaultValue;
				this.HasDefaultValue = true;
			}


			// Unknown value
			object objUnknownValue;
			if (EnumUtility.TryGetUnknownValue(objEnumType, out objUnknownValue))
			{
				this.UnknownValue = objUnknownValue;
				this.HasUnknownValue = true;
			}

			// A duplicate name or value keeps its first mapping; enum aliases with the same numeric
			// value resolve to the first name.
			foreach (FieldInfo objFieldInfo in EnumUtility.GetFields(objEnumType))
			{
				// Enum name
				string strEnumMemberName = objFieldInfo.Name;

				// Look for an [EnumMember(...)] attribute
				EnumMemberAttribute[] objEnumMembers = (EnumMemberAttribute[])objFieldInfo.GetCustomAttributes(typeof(EnumMemberAttribute), true);
				if (objEnumMembers != null && objEnumMembers.Length > 0)
				{
					EnumMemberAttribute objEnumMember = objEnumMembers[0];
					// An EnumMember attribute that reports itself as the default attribute is
					// ignored and the field name is kept.
					if (objEnumMember != null && !objEnumMember.IsDefaultAttribute())
					{
						string strValue = objEnumMember.Value;
						if (String.IsNullOrEmpty(strValue) == false)
						{
							strEnumMemberName = strValue;
						}
					}
				}

				// Enum value
				object objEnumValue = objFieldInfo.GetValue(objEnumType);

				if (!NameToValueLookup.ContainsKey(strEnumMemberName))
				{
					NameToValueLookup.Add(strEnumMemberName, objEnumValue);
				}
				if (!ValueToNameLookup.ContainsKey(objEnumValue))
				{
					ValueToNameLookup.Add(objEnumValue, strEnumMemberName);
				}

			}
		}

		public Type EnumType
		{
			get;
			private set;
		}

		public object DefaultValue
		{
			get;
			private set;
		}

		public bool HasDefaultValue
		{
			get;
			private set;
		}

		public object UnknownValue
		{
			get;
			private set;
		}

		public bool HasUnknownValue
		{
			get;
			private set;
		}


		/// <summary>
		/// Created on first use, which happens inside the constructor's field loop.
		/// </summary>
		private Dictionary<string, object> NameToValueLookup
		{
			get
			{
				if (m_objNameToValueLookup == null)
				{
					m_objNameToValueLookup = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				}
				return m_objNameToValueLookup;
			}
		}
		private Dictionary<object, string> ValueToNameLookup
		{
			get
			{
				if (m_objValueToNameLookup == null)
				{
					m_objValueToNameLookup = new Dictionary<object, string>();
				}
				return m_objValueToNameLookup;
			}
		}

		public object Parse(string strEnumValue)
		{
			object objResolvedValue;
			if (TryParse(strEnumValue, out objResolvedValue))
			{
				return objResolvedValue;
			}

			// With an unknown value set, TryParseSingle never fails, so this fallback only runs on
			// a bad flags part or when no unknown value exists.
			return EnumUtility.GetDefaultValue(this.EnumType);
		}

		public object Parse(string strEnumValue, object objDefaultValue)
		{
			object objResolvedValue;
			if (TryParse(strEnumValue, out objResolvedValue))
			{
				return objResolvedValue;
			}
			return objDefaultValue;
		}

		/// <summary>
		/// Tries parsing a value and takes care about flags.
		/// </summary>
		public bool TryParse(string strEnumValue, out object objOutEnumValue)
		{
			objOutEnumValue = null;

			// Only flags enums with a comma take this path; a single name, even for a flags enum,
			// goes straight to TryParseSingle.
			if (EnumUtility.IsFlags(this.EnumType) && strEnumValue.IndexOf(FlagsSeparator) >= 0)
			{
				// For example, with Read = 1 and Write = 2, "Read, Write" gives 1 | 2 = 3, and
				// Enum.ToObject turns it back into Read | Write.
				long intFlags = 0;
				// The parts are trimmed, so "A, B" looks up "B" without its leading space.
				string[] strParts = strEnumValue.Split(FlagsSeparator);

				foreach (string strPart in strParts)
				{
					object objPartResult;
					// One unresolved part fails the whole string; with an unknown value
					// configured, the unknown value is ORed in instead.
					if (TryParseSingle(strPart.Trim(), out objPartResult) == false)
					{
						return false;
					}
					intFlags |= Convert.ToInt64(objPartResult);
				}
				objOutEnumValue = Enum.ToObject(this.EnumType, intFlags);
				return true;
			}
			return TryParseSingle(strEnumValue, out objOutEnumValue);
		}

		public bool TryParseSingle(string strEnumValue, out object objOutEnumValue)
		{
			objOutEnumValue = null;
			// On a miss TryGetValue leaves the out value null before the unknown fallback is
			// considered.
			if (this.NameToValueLookup.TryGetValue(strEnumValue, out objOutEnumValue) == false)
			{
				if (this.HasUnknownValue)
				{
					objOutEnumValue = this.UnknownValue;
					return true;
				}
				return false;
			}
			return true;
		}

		public bool TryToString(object objEnumValue, out string strOutResolvedEnumValue)
		{
			// Exact lookup only: a combined flags value such as Read | Write (3) is not a single
			// declared member, so it returns false.
			return ValueToNameLookup.TryGetValue(objEnumValue, out strOutResolvedEnumValue);
		}
	}
}
